using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	static T m_Instance;

	public static T I
	{
		get
		{
			return Singleton<T>.GetInstance();
		}
	}

	// 継承先のクラスで初期化処理を行うメソッド（抽象メソッドなので必ず記述する必要があります）
	protected abstract void Initialize();

	/// <summary>
	/// Looks the instance up lazily on first access, so it can return null when no object of type T
	/// exists in the scene.
	/// </summary>
	static public T GetInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = (T)FindObjectOfType(typeof(T));
		}
		return m_Instance;
	}

	/// <summary>
	/// A second copy destroys its whole GameObject, not just this component, so keep singletons on
	/// their own objects.
	/// </summary>
	void Awake()
	{
		// すでにインスタンスがある場合はそれを破棄する
		if (m_Instance != null && m_Instance != this as T)
		{
			Destroy(gameObject);
		}
		else
		{
			// 子クラスで宣言された初期化処理を呼ぶ
			Initialize();
			m_Instance = this as T;
		}
	}
}

/*
 * Draws a ring gauge under a parent object that shows a normalized HP value by writing it to the
 * ring material's "_HPRatio" float. Create instantiates the prefab, attaches it to the parent and
 * starts it empty. Sync subscribes to an ILived's HP and MaxHP events so that every change calls
 * SetHP. SetHP either writes the value at once or animates it over ANIMATION_TIME. Each frame,
 * LateUpdate turns the ring to face the camera's heading, keeps it at the parent's position and
 * sizes it to the parent's sphere collider.
 */
using System.Collections;
using UnityEngine;

public class HPRing : MonoBehaviour
{
	private const string PREFAB_PATH = "Prefabs/Battle/UI/HpRing";
	public static HPRing Create(Transform parent, Vector3 position, float scale, Color color)
	{
		// The HPRing component may sit on a child of the prefab root, hence
		// GetComponentInChildren.
		GameObject ringObject = ((GameObject)GameObject.Instantiate(Resources.Load(PREFAB_PATH)));

		var inst = ringObject.GetComponentInChildren<HPRing>();
		// m_CacheTrans is assigned in Awake, so this relies on Awake having run during
		// Instantiate.
		inst.m_CacheTrans.parent = parent;
		inst.m_CacheTrans.localPosition = position;
		inst.m_CacheTrans.localScale = Vector3.one * scale;
		inst._parentCollider = parent.GetComponent<SphereCollider>();

		// The stored value is reset before SetHP so that the first animation starts from an empty
		// ring.
		inst._prevHP = 0f;
		inst.SetHP (0f);
		inst.SetColor(color);
		inst.gameObject.SetLayer(LayerMaskDef.Player);

		return inst;
	}
	
	public const float ANIMATION_TIME = 0.8f;
	
	[SerializeField]
	private GameObject m_RingObject;
	[SerializeField]
	private exSprite frameSprite;
	
	private Material m_RingMaterial;
    private Transform m_CacheTrans;

	private ILived _syncedObj = null;
	private SphereCollider _parentCollider = null;
	public bool FitForCollider = true;

	private float _prevHP;
	private float m_nextHP;
	private bool m_isUpdateGauge = false;

		void Awake()
	{
		// Reading renderer.material gives this ring its own material instance, so colour and ratio
		// changes do not spread to other rings.
		m_RingMaterial = m_RingObject.renderer.material;
        m_CacheTrans = transform;
	}

	void OnDisable()
	{
		//HPバー更新中に無効になっても、HP値はコルーチン完了時に設定されるので
		//このタイミングで設定する
		if (m_isUpdateGauge)
		{
			m_isUpdateGauge = false;
			SetHPImmediate(m_nextHP);
		}
	}
	
	public void SetColor(Color color)
	{
		m_RingMaterial.color = color;
		frameSprite.color = color;
		frameSprite.Commit ();
	}
	
	public void Sync(ILived syncedObj)
	{
		// The previous source is unsubscribed first, otherwise two objects would drive one ring; a
		// null argument throws at the subscription below.
		if (_syncedObj != null)
		{
			_syncedObj.MaxHPChanged -= HPChanged;
			_syncedObj.HPChanged -= HPChanged;
		}
		_syncedObj = syncedObj;
		_syncedObj.MaxHPChanged += HPChanged;
		_syncedObj.HPChanged += HPChanged;
	}
	
	private void HPChanged(object sender, System.EventArgs e)
	{
		var _syncedObj = (ILived)sender;
		// Both events recompute the ratio from current values, so a MaxHP change rescales the ring
		// as well.
		SetHP(_syncedObj.GetNormalizedHP());
	}

	void LateUpdate()
	{
		// Only the horizontal direction to the camera is used, turned 90° about up, and only the
		// yaw is applied.
		Vector3 heading = Vector3Utils.ProjectOnPlane(Singleton<BattleManager>.I.BattleCamera.CachedTransform.position - m_CacheTrans.position, Vector3.up);
		var cameraToObjectVec = heading.normalized;
		var cameraRotation = Quaternion.LookRotation(cameraToObjectVec) * Quaternion.AngleAxis(90f, Vector3.up);
		m_CacheTrans.rotation = Quaternion.Euler(0f, cameraRotation.eulerAngles.y, 0f);

		m_CacheTrans.position = m_CacheTrans.parent.position.YReplacedBy(0.01f);
        
        if (FitForCollider)
        {
            if (_parentCollider)
            {
                // The scale is the collider diameter, e.g. radius 0.5 gives x and z scale 1; it is
                // local, so the parent's own scale multiplies it.
                m_CacheTrans.localScale = new Vector3(_parentCollider.radius * 2f, 1, _parentCollider.radius * 2f);
            }
            else
            {
				Debug.LogWarning("Parent's sphere collider not found.", this);
                m_CacheTrans.localScale = m_CacheTrans.localScale.YReplacedBy(1f);
            }
        }
        else
            m_CacheTrans.localScale = m_CacheTrans.localScale.YReplacedBy(1f);
	}

	///<summary>HPバーをアニメーション設定する</summary>
	public void SetHP(float hp)
	{
		if (hp == 0f)
		{
			hp = -0.01f;
		}

		// Coroutines cannot run on an inactive object, so the value is written directly and
		// becomes the start point of the next animation.
		if (!gameObject.activeInHierarchy)
		{
			_prevHP = hp;
			m_RingMaterial.SetFloat("_HPRatio", _prevHP);
		}
		else
		{
			// Cancelling a running animation is safe because it has already left _prevHP at the
			// current displayed value, so the new one continues from there.
			StopAllCoroutines();
			StartCoroutine("UpdateHPRing", hp);
		}
	}
	
	private IEnumerator UpdateHPRing(float to)
	{
		float elapsed = 0.0f;
		float baseHP = _prevHP;
		// Rate per second; e.g. from 1.0 to 0.5 gives -0.625 per second, so after 0.4 s the ring
		// shows 0.75.
		float dhp = (to - _prevHP) / ANIMATION_TIME;
		m_isUpdateGauge = true;
		m_nextHP = to;

		while(elapsed < ANIMATION_TIME)
		{
			_prevHP = baseHP + dhp * elapsed;
			m_RingMaterial.SetFloat("_HPRatio", _prevHP);
			elapsed += Time.deltaTime;
			yield return null;
		}
		// The last frame can stop short of the target, so the exact value is written after the
		// loop.
		_prevHP = to;
		m_RingMaterial.SetFloat("_HPRatio", _prevHP);
		m_isUpdateGauge = false;
	}

	///<summary>
	///HPバー表示を即時更新する
	///</summary>
	public void SetHPImmediate(float hp)
	{
		if (hp == 0f)
		{
			hp = -0.01f;
		}

		StopAllCoroutines();
		m_RingMaterial.SetFloat("_HPRatio", _prevHP = hp);
	}
}

public static class LivedExtensions
{
	public static float GetNormalizedHP(this ILived lived)
	{
		// Float division; e.g. 30 of 120 gives 0.25, and a MaxHP of 0 yields infinity or NaN
		// rather than an exception.
		return (float)lived.HP / (float)lived.MaxHP;
	}
}

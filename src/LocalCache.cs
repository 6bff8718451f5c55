/// <summary>
/// One cached API answer of LocalCacheManager. get hands a copy of the cached model to the
/// callback, or asks the server for it (HTTPRequest2 then stores the answer here) when nothing is
/// cached.
/// </summary>
public class LocalCache<T> where T : BaseModel<T>, new()
{
	private readonly string m_Api;
	private T m_Value;

	public LocalCache(string api)
	{
		m_Api = api;
	}

	public void get(LocalCacheOneCallback<T> callback)
	{
		if (m_Value != null || m_Api == null)
			callback(GetClone());
		else
			Singleton<HTTPRequest2>.I.RequestAPI<T>(m_Api, (T model) => callback(model));
	}

	public void Get(LocalCacheOneCallback<T> callback)
	{
		get(callback);
	}

	public void Update(T model)
	{
		m_Value = model;
	}

	public void Clear()
	{
		m_Value = null;
	}

	public T GetClone()
	{
		return CommonExtension.Clone<T>(m_Value);
	}
}

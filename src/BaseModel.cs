using System;
using System.Collections.Generic;

/// <summary>
/// Common part of every API answer: the error pair [code, message] that the server (or
/// HTTPRequest2 for a failed connection) fills, the user key, the caches the server asks to drop,
/// the server's clock and the help page a screen may link to.
/// </summary>
[Serializable]
public partial class BaseModel<T> where T : BaseModel<T>
{
	public List<string> error = new List<string>();
	public string uhkey;
	public List<string> clearCache;
	public int serverTime;
	public string tipsURL;
	public string tipsTitle;

	public bool IsError()
	{
		return error != null && error.Count > 0;
	}

	public ErrorCode GetErrorCode()
	{
		if (!IsError()) return ErrorCode.NON_ERROR;
		int code;
		return int.TryParse(error[0], out code) ? (ErrorCode)code : ErrorCode.ERR_UNKNOWN;
	}

	public string GetErrorNumber()
	{
		return IsError() ? error[0] : string.Empty;
	}

	public string GetErrorMessage()
	{
		return error != null && error.Count > 1 ? error[1] : string.Empty;
	}

	/// <summary>
	/// Keeps the server's clock from this answer, which the recovery timers count from.
	/// </summary>
	public void UpdateCache()
	{
		LocalCacheManager cache = Singleton<LocalCacheManager>.I;
		if (serverTime <= 0 || cache == null) return;
		cache.ServerDate = new ServerDateModel(serverTime);
		cache.ServerDate.Updated();
	}


	/// <summary>
	/// Drops the entry with this id from a list model; a model that holds no list has none.
	/// </summary>
	public virtual void Remove(int id)
	{
	}
}

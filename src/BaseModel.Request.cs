using System;
using System.Collections.Generic;

/// <summary>
/// The request helper of the models, apart from BaseModel.cs because it opens the error dialog.
/// </summary>
public partial class BaseModel<T>
{
	/// <summary>
	/// Sends the API request and hands the answer to onSucceeded, or on an error to onFailed,
	/// after the error dialog when needShowError is set.
	/// </summary>
	protected static void Request<S>(string apiString, Dictionary<string, string> parameters, Action<S> onSucceeded, Action<S> onFailed, bool needShowError = true) where S : BaseModel<S>, new()
	{
		Singleton<HTTPRequest2>.I.RequestAPI<S>(apiString, parameters, (S result) => {
			Action<S> next = result.IsError() ? onFailed : onSucceeded;
			if (result.IsError() && needShowError)
				Dialog.ErrorDialog(result, (ErrorCode code) => { if (next != null) next(result); });
			else if (next != null)
				next(result);
		});
	}
}

using System;
using System.Collections.Generic;

/// <summary>
/// The models' side of the game's error handling (the error dialog and which errors are harmless),
/// apart from BaseModel.cs so that the answers' data stands without the dialog.
/// </summary>
public partial class BaseModel<T> : IErrorResponseModel
{
	public bool IsErrorHarmless()
	{
		return APIModelErrorDefinition.IsHarmlessError(GetErrorCode());
	}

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

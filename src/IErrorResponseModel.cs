/// <summary>
/// Reads an error code, number and message, and whether the error is harmless.
/// </summary>
public interface IErrorResponseModel
{
	ErrorCode GetErrorCode();
	string GetErrorNumber();
	string GetErrorMessage();
	bool IsError();
	bool IsErrorHarmless();
}

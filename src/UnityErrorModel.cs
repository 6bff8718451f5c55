/// <summary>
/// Unity例外エラー
/// </summary>
public class UnityErrorModel : BaseModel<UnityErrorModel>
{
}

/// <summary>
/// Pairs an error condition message with its stack trace. The constructor stores both through the
/// properties, which keep the strings unchanged.
/// </summary>
public class ErrorCatchModel
{
	private string m_condition;
	private string m_StackTrace;

	public ErrorCatchModel(string condition, string stackTrace)
	{
		Condition = condition;
		StackTrace = stackTrace;
	}

	public string Condition
	{
		get { return m_condition; }
		set { m_condition = value; }
	}
	public string StackTrace
	{
		get { return m_StackTrace; }
		set { m_StackTrace = value; }
	}
}

/// <summary>
/// Adds nothing to BaseModel beyond a public parameterless constructor.
/// </summary>
public class SendLogToServerModel : BaseModel<SendLogToServerModel>
{
    public SendLogToServerModel()
    {
    }
}

/// <summary>
/// Carries a single result string on top of the BaseModel base.
/// </summary>
public class ResultOnlyModel : BaseModel<ResultOnlyModel>
{
    public string result;
}

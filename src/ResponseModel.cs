/// <summary>
/// Carries only a MyExtModel on top of the BaseModel base.
/// </summary>
public class ResponseModel : BaseModel<ResponseModel>
{
    public MyExtModel myExt;
}

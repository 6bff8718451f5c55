/// <summary>
/// Model type of a request whose answer is no JSON model (an image).
/// </summary>
public class DummyModel : BaseModel<DummyModel>
{
}

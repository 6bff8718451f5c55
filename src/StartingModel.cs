/// <summary>
/// Response model with public invite and serial flags, also exposed through properties that read
/// and write the same fields.
/// </summary>
public class StartingModel : BaseModel<StartingModel>
{
	public bool inviteFlag;
	public bool serialFlag;

    public StartingModel(){
	}

	public bool InviteFlag {
		get {
			return inviteFlag;
		}
		set {
			inviteFlag = value;
		}
	}

	public bool SerialFlag {
		get {
			return serialFlag;
		}
		set {
			serialFlag = value;
		}
	}
}

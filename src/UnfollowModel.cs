/*
 * Response model with a result string and a MyModel payload.
 */
using System;

[Serializable]
public class UnfollowModel : BaseModel<UnfollowModel>
{
	public string result;
	public MyModel my;
}

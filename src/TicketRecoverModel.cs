/*
 * Response model with a success flag and a MyModel payload.
 */
using System;

[Serializable]
public class TicketRecoverModel : BaseModel<TicketRecoverModel>
{
	public bool success;
	public MyModel my;
}

/*
 * Declares a BaseModel type with no fields and an empty public constructor.
 */
using UnityEngine;
using LitJson;

public class NotificationDeviceModel : BaseModel<NotificationDeviceModel>
{
	
	public NotificationDeviceModel(){
	}
}

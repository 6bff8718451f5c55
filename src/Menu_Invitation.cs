using UnityEngine;

/// <summary>
/// The invitation screen opened from the pub: shows the player's invite code and how many more
/// people may be invited today.
/// </summary>
public class Menu_Invitation : EX2D_GUIController
{
	public TextMesh inviteCodeText;
	public TextMesh leftCountText;

	public string InviteCode
	{
		get { return inviteCodeText.text; }
		set { inviteCodeText.text = value; }
	}

	public int LeftInviteCount
	{
		set { leftCountText.text = value.ToString(); }
	}
}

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

	/// The player's invite code: the custom one when set.
	protected override void LoadAPIData()
	{
		m_ConnectCount++;
		RequestMyExt(ext => {
			InviteCode = string.IsNullOrEmpty(ext.myExt.customInviteCode) ? ext.myExt.inviteCode : ext.myExt.customInviteCode;
			m_LoadSuccessCount++;
		});
	}

	public override void OnEscape()
	{
		ClosePanel("DownOut");
	}

	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}

	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation(animationName);
		EX2D_GUITransition.ExecAnimation(gameObject, animationName);
	}
}

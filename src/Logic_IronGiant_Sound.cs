/// <summary>
/// Gives the IronGiant named sound calls. Each Play method passes one IronGiant path from SEParam
/// to PlaySE, and the monster base resolves it to a clip.
/// </summary>
public class Logic_IronGiant_Sound : Logic_Monster_Sound
{
	private IronGiant m_owner;

	public override void Init( CharacterParameter parameter )
	{
		base.Init( parameter );
		// Cached after base setup; every Play method dereferences it, so Init must run first.
		this.m_owner = (IronGiant)Owner;
	}

	public void PlayWalk()
	{
		PlaySE( this.m_owner.SEParam.IronGiant_Walk );
	}

	public void PlaySlash()
	{
		PlaySE( this.m_owner.SEParam.IronGiant_Slash );
	}

	public void PlayMagic()
	{
		PlaySE( this.m_owner.SEParam.IronGiant_Magic );
	}

	public void PlayBeamCharge()
	{
		PlaySE( this.m_owner.SEParam.IronGiant_BeamCharge );
	}

	public void PlayBeamShot()
	{
		PlaySE( this.m_owner.SEParam.IronGiant_BeamShot );
	}

	public void PlayDie()
	{
		PlaySE( this.m_owner.SEParam.IronGiant_Die );
	}

	public void PlayCharged()
	{
		PlaySE( this.m_owner.SEParam.IronGiant_Charged );
	}
}

/// <summary>
/// Resolves a sound path to a clip through the owning Monster's SEParam; owners that are not a
/// Monster stay silent.
/// </summary>
public class Logic_Monster_Sound : Logic_Character_Sound
{
	public override void PlaySE( string path )
	{
		Monster monster = Owner as Monster;
		if ( monster != null )
		{
			Singleton<Sounds>.I.PlaySE( monster.SEParam.GetClip( path ), 1f, 1f, false, null );
		}
	}
}

/*
 * Player damage state. On top of the shared character damage handling, it plays the damage voice,
 * but only for FRIEND-type players.
 */
using UnityEngine;

public class State_Player_Damage : CharacterDamageState
{
	public Player Owner
	{
		get { return (Player)base.Owner; }
	}

    public override void OnEnter()
    {
        base.OnEnter();

        // ダメージボイス再生
        if (Owner.PlayerType == PLAYER_TYPE.FRIEND)
        {
            Owner.Sound.PlayVoice(Singleton<Sounds>.I.VoiceParameter.damage);
        }
    }
}

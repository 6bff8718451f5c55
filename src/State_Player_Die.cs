/// <summary>
/// Player専用の死亡Character状態
/// </summary>
[StationaryState]
public class State_Player_Die : State_Character_Die
{
	public Player Owner
	{
		get { return (Player)base.Owner; }
	}

    /// <summary>
    /// Runs the shared character death handling first, then plays the dead voice for every player.
    /// </summary>
    public override void OnEnter()
    {
        // 共通処理
        base.OnEnter();

        // ボイス
        Owner.Sound.PlayVoice(Singleton<Sounds>.I.VoiceParameter.dead);
    }
}

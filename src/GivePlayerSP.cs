using UnityEngine;

public class GivePlayerSP : MonoBehaviour, ICharacterDeathHandler
{
    float rate = 1.0f;
    bool rateSet = false;

    /// <summary>
    /// Only a Player dying shares SP; other characters are ignored.
    /// </summary>
    public void OnCharacterDie(CharacterBase target)
    {
        Player player = target as Player;
        if (player == null) return;

        // With the default rate of 1 all of the fallen player's SP is copied to each surviving
        // ally rather than split among them.
        int value = Mathf.RoundToInt(player.Status.SkillPoint * rate);

        foreach (var chara in StageObjectUtils.Alive<Player>(StageObjectManager.I.Players))
        {
            if (chara != player)
            {
                chara.Operator.ExecuteOperations(new PlayerAddSkillPointsOperation { SkillPoints = value });
            }
        }
    }

    public void SetRate(float _rate)
    {
        // The first call sets the rate; later calls only raise it, up to 1. A lower value or one above 1 is ignored.
        if ((!rateSet || _rate > rate) && _rate <= 1)
        {
            rate = _rate;
            rateSet = true;
        }
    }

}

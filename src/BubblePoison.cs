/// <summary>
/// A bubble variant that uses the owner's poison bubble effect and, when popped, poisons the
/// character that popped it through that character's Operator with a percent-type poison of 14
/// lasting 2 turns. A timed pop with no attacker poisons nobody, and a Player attacker is spared
/// while in a skill state; any other attacker is poisoned.
/// </summary>
public class BubblePoison : Bubble
{
    const float POISON_PERCENT_DAMAGE = 14f;
    const int POISON_TURN_COUNT = 2;

    private string _bombEffectPath;

    protected override string bombEffectPath { get { return this._bombEffectPath; } }
    
    public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
    {
        this._bombEffectPath = owner.Effect.Parameter.Frog_Poison_Bubble;
        base.Init(owner, type, resource);
    }


    protected override void BubbleTypeActionOnKill(CharacterBase attacker)
    {
        
        if (attacker != null)
        {
            // プレイヤーがリンクスキル中でないなら
            Player player = attacker as Player;
            if (player != null)
            {
                if (!player.State.IsSkillState)
                {
                    ToBePoison(attacker);    
                }
            }
            else
            {
                ToBePoison(attacker);
            }
        }
    }

    private void ToBePoison(CharacterBase target)
    {
        Operator ope = target.Operator;
        ope.ExecuteOperations
        (
            new Operation[]
            {
                new ToBePosionStatusOperation()
                {
                    type = (int)POISON_DAMAGE_TYPE.PERCENT,
                    damage = BubblePoison.POISON_PERCENT_DAMAGE,
                    turn_count = BubblePoison.POISON_TURN_COUNT
                },
            }
        );
    }
}

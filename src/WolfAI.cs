/*
 * Turn decision for wolves other than the gray type. It rolls for a charge attack whose chance
 * grows with the number of carried souls, and charges only if there is at least one soul.
 * Otherwise it bites the nearest enemy in the bite fan, or howls when the fan is empty. Each
 * choice is carried out by queuing one operation on the wolf's operator.
 */
using System.Linq;
using UnityEngine;

public class WolfAI : MonoBehaviour, ICharacterAI
{
	Wolf Owner;

	void Awake()
	{
		Owner = UnityUtils.GetComponent<Wolf>(this, true);
	}

	public void Play()
	{
		var random = new UnityRandomLottery();
        // •×Ž‚‚Ü‚Å¬Œ÷‚·‚é‚ÌŠm—¦c‹Ê‚ªŠÜ‚Ü‚ê‚é‚È‚ç
        const int baseRate = 50;
        const int increaseRateByOneSoul = 5;
        // The chance is 50 plus 5 per soul, capped at 100: 3 souls give 65, and 10 or more give
        // 100. The roll happens before the Souls.Any check, so with zero souls the roll can
        // succeed and the wolf still does not charge.
        var chargeAttackRate = Mathf.Clamp(baseRate + Owner.Souls.Count * increaseRateByOneSoul, 0, 100);

        // ƒ`ƒƒ[ƒWUŒ‚
        if (random.TrueOrNot(chargeAttackRate) && Owner.Souls.Any())
        {
            Debug.Log("WolfAI ChargeAttack");
            ChargeAttackWithCollectSoul();
        }
        else
        {
            // •×Ž‚‚Ü‚Å•sŽ¸”s‚â‹zŽûŽ¸”s‚µ‚½ê‡AƒJƒ€ƒtƒ‰[ƒWƒƒƒ“‚Ì‰f‚èž‚Ý‚Ü‚Å‰ñ”ðAE0-----
            var target = Owner.GetBiteAttackTargets().FirstOrDefault();
            // GetBiteAttackTargets is sorted nearest first, so FirstOrDefault is the closest enemy
            // in the fan, or null.
            if (target != null)
            {
                // ‹ß‚­‚ÉUŒ‚‚Å‚«‚éƒLƒƒƒ‰‚ª‚¢‚½ê‡‚É‚àƒ`ƒƒ[ƒW‚ÆŽÎß¸ÑUŒ‚‚Ì—¼•ûŽÀsŒn’Ç‰Á
                Debug.Log("WolfAI BiteAttack");
                BiteAttack(target);
            }
            else
            {
                HowlAttack();
            }
        }
    }

    void ChargeAttackWithCollectSoul()
    {
        // The charge path visits each soul position in list order and then one final point.
        var targets = Owner.Souls.Select(s => s.CacheTrans.position).ToList();
        // EÅŒã‚Ì–Ú•W(¬«)
        var points = AIUtil.GridPointsSpherePlacable(Singleton<Stage>.I, 0.5f, Owner.Radius, 0f).ToList();
        Vector3 p = Vector3.zero;
        if (points.Any())
        {
            // The final point is the last placeable grid point within the wolf's radius; when
            // there are no such points, the wolf's current position is used.
            p = points[points.Count - 1];
        }
        else
        {
            p = Owner.CacheTrans.position;
            // ¬«‚ª‚È‚¢‚Æ¶‚«”‚¯‚È‚½‚ß‚É‚ ‚´‚̈¬Ø
        }
        targets.Add(p);

        Owner.Operator.ExecuteOperations(
            new WolfChargeOperation() { TargetPoints = targets.ToArray() }
        );
    }

    void BiteAttack(CharacterBase target)
    {
        Owner.Operator.ExecuteOperations(
            new WolfBiteWaitOperation { Target = target }
        );
    }

    void HowlAttack()
    {
        Owner.Operator.ExecuteOperations(
            new CharacterStateOperation()
            {
                State = Logic_Character_State.STATE.WOLF_HOWL
            }
        );
    }
}

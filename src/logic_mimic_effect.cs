/*
 * Sets up the mimic's effects from the slime effect paths. Init starts an idle effect session that
 * OnDisable ends. Runs reuse the slime run effect, and hit effects are built as operations on the
 * slime hit path with the mimic as attacker.
 */
using System.Collections.Generic;
public class Logic_Mimic_Effect : Logic_Character_Effect
{
	public EffectSession IdleEffect { get; private set; }

	public override string RunEffect { get { return Parameter.Slime_Run; } }

	protected override IEnumerable<string> UniqueEffects
	{
		get
		{
			yield return Parameter.Slime_Idle;
			yield return Parameter.Slime_Idle_Poison;
			yield return Parameter.Slime_Hit;
			yield return Parameter.Slime_Run;
			// IdleEffectPath returns Slime_Idle, so that path appears twice in this list.
			yield return IdleEffectPath;
		}
	}

	public string IdleEffectPath { get { return Parameter.Slime_Idle; } }

	public override void Init( CharacterParameter parameter )
	{
		base.Init( parameter );
		IdleEffect = new EffectSession( this, IdleEffectPath );
		IdleEffect.Begin();
	}

	public override HitEffectOperation CreateHitEffectParameter()
	{
		var hitEffectOperation = new HitEffectOperation();
		hitEffectOperation.Attacker = this.Owner;
		hitEffectOperation.EffectPath = Parameter.Slime_Hit;
		return hitEffectOperation;
	}

	private void OnDisable()
	{
		// IdleEffect stays null if Init never ran, so the check avoids ending a session that was
		// never begun.
		if ( IdleEffect != null )
			IdleEffect.End();
	}
}

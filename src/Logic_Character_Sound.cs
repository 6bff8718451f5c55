/*
 * Plays battle sound effects for a character, using clip paths that subclasses supply by
 * overriding the virtual properties; a null path means no sound. The idle sound plays at turn
 * start, while damage and death sounds are scheduled through the owner to play DAMAGE_SE_DELAY
 * seconds later.
 */
using System.Collections;

public class Logic_Character_Sound : Logic_Character_Base, ITurnChangeHandler, ICharacterStatusObserver, IComponentInterface {
	private const float DAMAGE_SE_DELAY = .3f;

	// 戦闘用効果音パラメタ取得
	public BattleSEParameter Parameter { get { return Singleton<Sounds>.I.BattleSE; } }
	/// <summary>
	/// Default null plays nothing; subclasses override to supply a path.
	/// </summary>
	protected virtual string IdleSE { get { return null; } }
	protected virtual string DamageSE { get { return null; } }
	protected virtual string DieSE { get { return null; } }

	public override void Init(CharacterParameter parameter){}

	// 戦闘SEを汎用的に呼ぶ
	public virtual  void PlaySE (string path)
	{
		Singleton<Sounds>.I.PlayBattleSE (path);
	}
	// 対象に当たったときのSE
	public void CollideSE()
	{
		PlaySE (Parameter.Common_Collide);
	}

	// ターン開始時のSE
	public IEnumerator OnTurnStart()
	{
		if (IdleSE != null) {
			PlaySE (IdleSE);
		}
		yield break;
	}

	public IEnumerator OnTurnEnd()
	{
		yield break;
	}

	public void OnCharacterAttacked(CharacterBase attacker, int attackNumber)
	{
	}

	// 他のキャラクターがダメージを受けたとき
	public void OnCharacterDamage (CharacterBase target, int damage)
	{
		// An inactive character schedules no delayed sound at all.
		if (!gameObject.activeInHierarchy) {
			return;
		}

		AIUtil.InvokeAfterSeconds (Owner, () => {
			// The null check runs inside the callback, when the delay ends.
			if (DamageSE != null) PlaySE (DamageSE);
		}, DAMAGE_SE_DELAY);
	}

	// 死亡時
	public void OnCharacterDie (CharacterBase target)
	{
		if (!gameObject.activeInHierarchy) {
			return;
		}
		
		AIUtil.InvokeAfterSeconds (Owner, () => {
			if (DieSE != null) PlaySE (DieSE);
		}, DAMAGE_SE_DELAY);
	}
}

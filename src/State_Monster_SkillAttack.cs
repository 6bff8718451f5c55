/*
 * Shared base state for enemy skill attacks. CheckCoopMode only calls MainLogic, which is empty
 * here, so subclasses put the attack itself in a MainLogic override.
 */
using UnityEngine;


/*
 * 敵用スキル攻撃の実装の中で共有されるコード。
 */
public class State_Monster_SkillAttack : State<CharacterBase> {
	/* ------------------------------------------------------------- *
	 * プロパティ
	 * ------------------------------------------------------------- */
	#region Properties
	
	public Monster Owner
	{
		// Casts the state owner to Monster, giving subclasses monster-only members such as
		// Parameter and GetParameter.
		get { return (Monster)base.Owner; }
	}

	#endregion

	/* ------------------------------------------------------------- *
	 * 公開メソッド
	 * ------------------------------------------------------------- */
	#region Public Methods
	/// <summary>
	/// 協力プレイを無視して攻撃する
	/// </summary>
	public void CheckCoopMode()
	{ MainLogic(); }
	#endregion


	/* ------------------------------------------------------------- *
	 * 内部メソッド
	 * ------------------------------------------------------------- */
	#region Internal Methods

	/// <summary>
	/// 攻撃処理そのもの。使いやすいように用意したメソッド。
	/// </summary>
	public virtual void MainLogic()
	{
		
		
	}
	
	#endregion
}

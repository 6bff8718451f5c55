
/// <summary>
/// シールド機能
/// </summary>
[RestorableClass]
public class Logic_Player_Shield :  Logic_Character_Shield
{
	/// <summary>
	/// シールド半径リングの大きさ
	/// </summary>
	protected override float HPRingScale { get { return 2.5f; } }
	
	protected override bool UseHPRing { get { return false; } }
	
	/// <summary>
	/// プレイヤーキャラ固有
	/// </summary>
	public Player  Owner { get { return (Player)base.Owner; } }
	
	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		// Set after base.Init so it replaces whatever the base assigned; the shield holds a single
		// hit point.
		MaxHP = 1;
	}
	
	/// <summary>
	/// シールド展開アニメーションを再生
	/// </summary>
	protected override void UnfoldImpl ()
	{
		// The base behavior runs first, then the sphere shield effect starts; FoldImpl mirrors
		// this and ends the effect.
		base.UnfoldImpl ();
		
		this.Owner.Effect.BeginSphereShield();
	}
	
	/// <summary>
	/// シールド格納アニメーションを再生
	/// </summary>
	protected override void FoldImpl ()
	{
		base.FoldImpl ();
		
		this.Owner.Effect.EndSphereShield();
	}
	
	/// <summary>
	/// シールドを展開中の性能を返す
	/// </summary>
	public override BattleCharacterStats GetStats ()
	{
		BattleCharacterStats stats = BattleCharacterStats.Default;
		// While the shield is up, Defense is the only field changed from the default stats.
		stats.Defense = 1f;
		return stats;
	}
	
	/// <summary>
	/// シールドが攻撃をくらったらダメージ演出を再生
	/// </summary>
	/// <param name="attacker">攻撃者の情報</param>
	public override void OnCharacterAttacked (CharacterBase attacker, int attackNumber)
	{
			// Base handling of the hit runs before the shield damage effect plays.
			base.OnCharacterAttacked (attacker, attackNumber);
			this.Owner.Effect.DamageSphereShield();
	}
}

/*
 * A throwable mushroom with 1 HP, owned by a Mushroom character, that can be knocked back,
 * destroyed and exploded. Init sets HP and defense to 1 and creates a hidden red circle area of
 * radius 5 parented just above the mushroom. It shows that circle when a Throwable finishes its
 * throw. Explode plays the ignition animation, waits for it, then calls onHit for each character
 * within 5 units that passes the Alive and Friends filters. Kill runs only once: it deflates the
 * model, fades the circle, schedules destruction and removes the object from the stage manager.
 */
using UnityEngine;
using System.Linq;

#region SHARED
/// <summary>
/// 破壊可能なオブジェクトで、ヒットしたタイミングで敵キャラクターを攻撃する物体です。
/// </summary>
#endregion
public class SmallMushroom : StageGimmickBase, IRestorationHandler
{

	public void OnRestored()
	{
		// Restoring shows the circle area, the same way a finished throw does.
		_circleArea.Show(false);
	
		base.OnRestored();
	}

	#region SHARED
	/// <summary>
	/// 判定に使用する球の半径を表します。
	/// </summary>
	#endregion
	public const float RADIUS = 0.8f;

	#region SHARED
	/// <summary>
	/// 爆発の半径を表します。
	/// </summary>
	#endregion
	public const float EXPLOSION_RADIUS = 5.0f;

	/// <summary>
	/// This value is restorable, and GetStats reports it in place of the base defense.
	/// </summary>
	[RestoreFieldAttribute("defence")]
	private float _defense;

	/// <summary>
	/// Guards Kill so its effects run only once.
	/// </summary>
	private bool _killed = false;

	private CircleArea _circleArea;

	private bool _rotation = true;

	#region SHARED
	/// <summary>
	/// 防御力を表す実数を取得または設定します。
	/// </summary>
	#endregion
	public float Defence
	{
		get { return _defense; }
		set { _defense = value; }
	}

	#region SHARED
	/// <summary>
	/// 使用するアニメーターを取得します。
	/// </summary>
	#endregion
	public SmallMushroomAnimator Animator { get; private set; }

	protected override string modelParentPath
	{
		get { return "Transform"; }
	}

	#region SHARED
	/// <summary>
	/// 親となるキャラクターを取得します。
	/// </summary>
	#endregion
	public Mushroom Owner { get { return (Mushroom)base.Owner; } }

	#region SHARED
	/// <summary>
	/// 親となるキャラクターからステータスを取得して、防御力を反映したステータスを返します。
	/// </summary>
	#endregion
	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats stats = base.GetStats();
		// Only defense is replaced; every other stat comes from base.GetStats.
		stats.Defense = _defense;

		return stats;
	}

	#region SHARED
	/// <summary>
	/// HP表示タイプを取得します。
	/// </summary>
	#endregion
	protected override bool ShowHPRing
	{
		get { return true; }
	}

	#region SHARED
	/// <summary>
	/// ノックバック可能かを取得します。
	/// </summary>
	#endregion
	protected override bool CanKnockBack
	{
		get { return true; }
	}

	protected override bool IsDestroyable
	{
		get { return true; }
	}

	#region SHARED
	/// <summary>
	/// 初期化します。
	/// </summary>
	#endregion
	public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
	{
		MaxHP = 1;
		HP = 1;
		_defense = 1.0f;
		
		_circleArea = CircleArea.Create();
		_circleArea.transform.parent = this.transform;
		_circleArea.transform.localPosition = Vector3.up * 0.01f;

		// This literal matches EXPLOSION_RADIUS and the sphere radius used in Explode.
		_circleArea.Radius = 5.0f;
		_circleArea.Color = new Color(1.0f, 0, 0, 0.5f);
		_circleArea.ShowingTweenDuration = 0.5f;
		_circleArea.FadeTweenDuration = 0.5f;
		_circleArea.Hide();

		Throwable throwable = GetComponent<Throwable>();
		if (throwable)
		{
			throwable.ThrowingCompleted += (sender, e) =>
				{
					_circleArea.Show(false);
				};
		}

		InitOperator(true);

		// 共通処理
		base.Init(owner, type, resource);
	}

	#region SHARED
	/// <summary>
	/// キャラクターを倒します。
	/// </summary>
	#endregion
	public override void Kill(CharacterBase attacker)
	{
		if (_killed)
		{
			return;
		}
		_killed = true;

		_rotation = false;
		Animator.Deflate();      

        _circleArea.FadeOut(false);

        // Destruction waits 3 s, which covers the 0.6 s deflate tween, but the object leaves the
        // stage manager's list at once.
        Destroy(this.gameObject, 3.0f);

        // ステージ上のオブジェクトから削除
		StageObjectManager.I.RemoveStageObject( this ) ;
	}

	public YieldInstruction Explode(System.Action<CharacterBase> onHit)
	{
		var yieldInstruction = Animator.Ignition();
		
		// The callback runs after the 0.5 s ignition wait, deals its hits, then returns the
		// animator to idle breathing.
		this.InvokeAfterCoroutine(() =>
		{
			// 爆発エフェクト
			Owner.Effect.SmallMushroomExlode(CacheTrans.position);
			
			// 周囲にいるキャラクターに当てる
			var circle = new Sphere(this.CacheTrans.position, 5.0f);
			// Targets are collected into an array before the loop, so the onHit calls run over a
			// fixed list.
			var characters = StageObjectUtils
                            .StageObjectsIntersectsWith(circle)
                            .GameObjects<StageObjectBase>()
                            .Components<CharacterBase>()
                            .Alive()
                            .Friends()
                            .ToArray();
			foreach (var character in characters)
			{
				onHit(character);
			}

			// 待機に戻す
			Animator.Idle();
		}, yieldInstruction);

		// Callers get the same 0.5 s wait, and the hits happen in the delayed callback rather than
		// before this returns.
		return yieldInstruction;
	}


	#region SHARED
	/// <summary>
	/// アニメーターを取得します。
	/// </summary>
	#endregion
	void Awake()
	{
		Animator = GetComponentInChildren<SmallMushroomAnimator>();
	}
}

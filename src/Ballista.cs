/*
 * Ballista is a Monster whose model asset depends on its character type, and whose parts (arrow,
 * barrel, grenade, broken pieces, the figure inside) are fetched from its resource on each
 * property read. For BALLISTA_GUARDS it takes link skill resist and a skill damage multiplier from
 * its own parameter slots. On initialization it attaches a BallistaAnimationEventReceiver to the
 * model so others can subscribe to animation events, and it plays a damage sound whenever it is
 * hit. Several getters switch a shared material to the "Unlit/Texture" shader, which affects every
 * renderer using that material.
 */
using System;
using UnityEngine;

/// <summary>
/// バリスタのモンスター。
/// </summary>
public class Ballista : Monster, ICharacterDamageHandler
{
	/// <summary>バリスタモデルのパス。</summary>
	const string BALLISTA_MODEL_PATH = "monster_Ballista";
	/// <summary>レッド状態のバリスタ。</summary>
	const string BALLISTA_RED_MODEL_PATH = "monster_Ballista_red";
	/// <summary>バリスタの矢。</summary>
	const string ARROW_PREFAB_PATH = "SubAssets_Ballista_Arrow";
	/// <summary>バリスタの砲台。</summary>
	const string BARREL_PREFAB_PATH = "SubAssets_Ballista_Barrel";
	/// <summary>飛んでいく砲台模型。</summary>
	const string BARREL_PROJECTILE_PREFAB_PATH = "SubAssets_Ballista_BarrelProjectile";
	/// <summary>壊れたバリスタ模型のパス。</summary>
	const string BROKEN_BALLISTA_PREFAB_PATH = "SubAssets_Ballista_BrokenBallista";
	/// <summary>壊れた台座。</summary>
	const string BROKEN_BARREL_PREFAB_PATH = "SubAssets_Ballista_BrokenBarrel";
	/// <summary>爆弾のパス。</summary>
	const string GRENADE_PREFAB_PATH = "SubAssets_Ballista_Grenade";
	/// <summary>中の人形。撃たれる人。</summary>
	const string NAKANOHITO_PREFAB_PATH = "SubAssets_Ballista_NakaNoHito";

	/// <summary>アニメーションイベント受信者。</summary>
	BallistaAnimationEventReceiver _animationEventReceiver;

	/// <summary>初期化処理のためのメソッド。</summary>
	protected override void Init(CharacterParameter param){
		
		base.Init(param);
		SetScale(param.CharaType);
	}

	/// <summary>
	/// NOTICE: 初期状態で、矢は鏃（やじり）の付け根となる Capsule Collider が有効で、鏃と棹が無効化されているので、
	///			使用する際は avtive 状態に必ずすること。（たまに鏃が残像のように出るときがあるので、バグっぽいが…）
	/// </summary>
	public GameObject Arrow {
		// Each read calls GetSubModel and then sets the shader on the first child Renderer's
		// sharedMaterial, so the change is repeated on every read.
		get { var arrow = this.resource.GetSubModel(ARROW_PREFAB_PATH);
			arrow.GetComponentInChildren<Renderer>().sharedMaterial.shader = Shader.Find("Unlit/Texture");
			return arrow;
		}
	}
	/// <summary>砲台。</summary>
	public GameObject Barrel { get { return this.resource.GetSubModel(BARREL_PREFAB_PATH); } }
	/// <summary>
	/// アセットに格納されているプレハブインスタンスを渡すため、プレハブ配置をスクリプトで行う。
	/// コントロールも不可視にしなければならない。
	/// </summary>
	public GameObject BarrelPrefab {
		get {
			// Unlike Barrel, this reads the asset straight from the resource for the current
			// type's model path; the as-cast yields null if the asset is not a GameObject.
			return Singleton<ResourceManager>.I.GetResource(this.GetModelPath(CharacterType))
				.GetAssetByName(BARREL_PREFAB_PATH) as GameObject;
		}
	}
	/// <summary>
	/// 飛んでいく砲台モデル。
	/// </summary>
	public GameObject BarrelProjectile { get { return this.resource.GetSubModel(BARREL_PROJECTILE_PREFAB_PATH); } }
	/// <summary>
	/// 壊れたバリスタ。
	/// </summary>
	public GameObject BrokenBallista { get { return this.resource.GetSubModel(BROKEN_BALLISTA_PREFAB_PATH); } }
	/// <summary>
	/// 壊れた台座。
	/// </summary>
	public GameObject BrokenBarrel { get { return this.resource.GetSubModel(BROKEN_BARREL_PREFAB_PATH); } }
	/// <summary>爆弾のリソース</summary>
	public GameObject Grenade { get { return this.resource.GetSubModel(GRENADE_PREFAB_PATH); } }
	/// <summary>中の人。</summary>
	public GameObject Nakanohito { get {
			// Same unlit shader swap as Arrow, repeated on every read.
			var shown = this.resource.GetSubModel(NAKANOHITO_PREFAB_PATH);
			shown.GetComponentInChildren<Renderer>().sharedMaterial.shader = Shader.Find("Unlit/Texture");
			return shown;
		}
	}

	/// <summary>アニメーションイベント受信者。</summary>
	public BallistaAnimationEventReceiver AnimationEventReceiver { get { return this._animationEventReceiver; } }

	/// <summary>
	/// Fixed slot numbers; SkillResist and BraveSkillRate are read through GetParameter below, only
	/// for BALLISTA_GUARDS.
	/// </summary>
	public static class AttackNumbers {

		public const int Bump         = 0;
		public const int StrongShot   = 1;
		public const int Grenade      = 2;
		public const int SkillResist  = 3;
		public const int BraveSkillRate = 4;
	}

	public override int LinkSkillResist {
		get {
			// Only BALLISTA_GUARDS read slot 4, passing 0 as the second argument; every other type
			// keeps the base value.
			if (this.CharacterType == CHARA_TYPE.BALLISTA_GUARDS) {
				return GetParameter(AttackNumbers.BraveSkillRate, 0);
			}
			return base.LinkSkillResist;
		}
	}

	#region オーバーライドするプロパティおよびメソッド。

	/// <summary>
	/// ノックバックのときここの値が使われる。する予定。
	/// </summary>
	public override float KnockBackWeight {
		get { return 2.0f; }
	}
	
	/// <summary>
	/// カメラの高さ
	/// </summary>
	public override float CameraDistance {
		get { return 12f; }
	}

	/// <summary>
	/// このモンスターが使うアニメーター。
	/// </summary>
	public override string AnimatorControllerPath {
		get { return null; }
	}

	/// <summary>
	/// モデルのパスを取得するメソッド
	/// </summary>
	/// <returns>The model path.</returns>
	public override string GetModelPath(CHARA_TYPE char_type) {
		// BALLISTA_BERSERK gets the red model; every other type, BALLISTA_GUARDS included, gets
		// the normal one.
		switch(char_type) {
		case CHARA_TYPE.BALLISTA_BERSERK:
			return BALLISTA_RED_MODEL_PATH;
		default:
			return BALLISTA_MODEL_PATH;
		}
	}

	/// <summary>大きさ変更メソッド。</summary>
	private void SetScale(CHARA_TYPE charaType){
	}

	/// <summary>
	/// ステータスを取得するメソッド。
	/// </summary>
	/// <returns>The stats.</returns>
	public override BattleCharacterStats GetStats() {

		var stats = base.GetStats();
		// Integer subtraction, then float division: a SkillResist of 30 gives (100 - 30) / 100 =
		// 0.7, and 100 gives 0.
		if (this.CharacterType == CHARA_TYPE.BALLISTA_GUARDS) {
			// 命の樹防衛（自爆型バリスタ）は削り追加特製値が補正される
			stats.SkillDmgMultiplier = (100 - GetParameter(AttackNumbers.SkillResist, 99)) / 100f;
		}
		return stats;
	}

	/// <summary>
	/// AIを追加する。
	/// </summary>
	/// <returns>AIの参照。</returns>
	public override ICharacterAI AddAI() {

		// Returns an existing BallistaAI, so repeated calls don't add a second component.
		BallistaAI ballistaAi = GetComponent<BallistaAI>();

		if (ballistaAi != null) {
			return ballistaAi;
		}

		return gameObject.AddComponent<BallistaAI>();
	}
	
	public BallistaSEParameter SEParam {
		get {
			// A direct cast, so it throws InvalidCastException if monster_separameter holds some
			// other type.
			return (BallistaSEParameter) this.monster_separameter;
		}
	}
	#endregion

	#region メソッド

	/// <summary>
	/// ギミックからリソースを取ってくるときに使う。
	/// </summary>
	public GimmickResource GetBarrelResource() {
		
		// The barrel's resource is gimmick resource 0.
		return this.resource.GetGimmickResource(0);
	}

	/// <summary>
	/// Plays the Damage clip on every call; the target, amount and flags don't change which clip
	/// plays.
	/// </summary>
	public void OnCharacterDamage(CharacterBase target, int damage, AttackAttributes attackAttributes, CharacterBase attacker = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE) {

		Singleton<Sounds>.I.PlaySE(SEParam.GetClip(SEParam.Damage));
	}

	#endregion
	
	protected override void OnInitialized(EventArgs e) {
		// Added to the model's GameObject so animation events raised there reach it;
		// AnimationEventReceiver returns null until this has run.
		_animationEventReceiver = Model.gameObject.AddComponent<BallistaAnimationEventReceiver>();
		base.OnInitialized(e);
		// Expects a child named "slime" under CacheTrans and switches its shared material to the
		// unlit shader.
		var slime = CacheTrans.FindChildByName("slime");
		slime.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Unlit/Texture");
	}
}

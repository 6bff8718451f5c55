/*
 * Implements a golem boss whose body breaks apart in stages and which drops stones on players.
 * SetDestructionLevel is the central switch: it flings or restores four detachable parts, changes
 * speed, defence and effects, then raises DestructionLevelChanged. Update keeps the core floating
 * while the head is gone. The stone attack runs in order: GetStonePos picks drop points,
 * AppearAttackRange shows a marker at each one, and StartAttack drops stones there and damages
 * players. OnRestored rebuilds the smash-wait state after a restore.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Golem :
	Monster,
	ICharacterStatusObserver,
	IRestorationHandler,
	IComponentInterface
{
	/// <summary>
	/// Saved and restored under the given key, and read by OnRestored to resume a pending smash.
	/// </summary>
	[RestoreField("golem_smash_wait")]
	public bool _isSmashWait;
	/// <summary>
	/// Upper bound on the points GetStonePos returns; it may return fewer if the stage grid has
	/// fewer free points.
	/// </summary>
	const int GOLEM_STONE_COUNT = 8;

	public bool IsCameraStop;

	/// <summary>
	/// Push direction for the next flung part, set by OnCharacterAttacked. When it is null,
	/// SeparatePart falls back to the golem's backward direction.
	/// </summary>
	Vector3? _partsFlyingDirection;
	/// <summary>
	/// Flung part objects; a non-null reference means that part is currently detached or still
	/// tweening back into place.
	/// </summary>
	GameObject _separatedHead;
	GameObject _separatedHip;
	GameObject _separatedLeftShoulder;
	GameObject _separatedRightSholder;
	GameObject m_AttackCircle;
	/// <summary>
	/// Stone drop points from the last AppearAttackRange call, read by StartAttack and
	/// OnDrawGizmos.
	/// </summary>
	Vector3[] _targetPositions;
	List<GolemAttackRange> m_AttackRanges = new List<GolemAttackRange>();

	#region Attack server-side constants.

	/// <summary>
	/// Indices into the golem's per-attack parameter lists, passed to GetParameter,
	/// GetElementAttackPower and AttackPowers.
	/// </summary>
	public static class ATTACK_NUMBERS
	{
		public const int CHARGE = 0;
		public const int STONE_ATTACK = 1;
		public const int ELEMENT_RATE = 2;
		public const int SKILL_RESIST = 4;
		public const int BRAVE_SKILL_RATE = 5;
	}

	#endregion

	#region Destruction.

	/// <summary>
	/// Occurs if a destruction level of the golem has changed.
	/// </summary>
	public event EventHandler DestructionLevelChanged;

	/// <summary>
	/// Runs after a restore. When a smash was pending, it replays the animation and wait effects
	/// and queues a new smash-wait operation. That operation gets freshly picked stone positions,
	/// not the saved ones.
	/// </summary>
	public void OnRestored()
	{
		if (_isSmashWait)
		{
			CacheAnimator.SetBool(AnimatorHashes.GetHash("SmashStart"), true);
			CacheAnimator.Play(AnimatorHashes.GetHash("stone_attack_start"));

			Effect.StoneAttackWaitEffect.Begin();
			Effect.StoneAttackWaitMojiEffect.Begin();

			var op = new GolemSmashWaitOperation();

			op.StonePositions = GetStonePos();

			Operator.ExecuteOperations(op);
		}
	}

	public enum DESTRUCTION_LEVEL
	{
		ZERO,
		ONE,
		TWO,
	}

	#endregion

	public GolemSEParameter SEParam { get { return (GolemSEParameter)monster_separameter; } }

	/// <summary>
	/// FIRE_GOLEM uses its own part prefabs; every other type uses the plain golem prefab. The
	/// other three part paths pick the same way.
	/// </summary>
	private string HEAD_PREFAB { 
		get {
			switch (CharacterType)
			{
				case CHARA_TYPE.FIRE_GOLEM:
					return "Prefabs/Battle/Monster/FireGolem/FireGolemHeadPart";
			}

			return "Prefabs/Battle/Monster/Golem/GolemHeadPart";
		}
	}
	private string HIP_PREFAB {
		get {
			switch (CharacterType)
			{
				case CHARA_TYPE.FIRE_GOLEM:
					return "Prefabs/Battle/Monster/FireGolem/FireGolemHipPart";
			}

			return "Prefabs/Battle/Monster/Golem/GolemHipPart";
		}
	}
	private string LEFT_SHOULDER_PREFAB {
		get {
			switch (CharacterType)
			{
				case CHARA_TYPE.FIRE_GOLEM:
					return "Prefabs/Battle/Monster/FireGolem/FireGolemLeftArmPart";
			}

			return "Prefabs/Battle/Monster/Golem/GolemLeftArmPart";
		}
	}
	private string RIGHT_SHOULDER_PREFAB {
		get
		{
			switch (CharacterType)
			{
				case CHARA_TYPE.FIRE_GOLEM:
					return "Prefabs/Battle/Monster/FireGolem/FireGolemRightArmPart";
			}
			
			return "Prefabs/Battle/Monster/Golem/GolemRightArmPart";
		}
	}

	/// <summary>
	/// Raised after DestructionLevel is updated, so handlers read the new level.
	/// </summary>
	protected void OnDestructionLevelChanged(EventArgs e)
	{
		if (DestructionLevelChanged != null)
			DestructionLevelChanged(this, e);
	}

	public new GolemParameter Parameter
	{
		get { return (GolemParameter)base.Parameter; }
	}

	public new Logic_Golem_Effect Effect { get { return (Logic_Golem_Effect)base.Effect; } }
	public new Logic_Golem_Sound Sound { get { return (Logic_Golem_Sound)base.Sound; } }

	public Logic_Character_CameraController CameraController
	{
		get { return ComponentCache.GetComponent<Logic_Character_CameraController>(true); }
	}

	public PlayerSeeker PlayerSeeker
	{
		get { return ComponentCache.GetComponent<PlayerSeeker>(true); }
	}

	/// <summary>
	/// Gets the destruction level of the golem.
	/// </summary>
	public DESTRUCTION_LEVEL DestructionLevel
	{
		get;
		private set;
	}

	/// <summary>Gets the transform of the head.</summary>
	public Transform Head { get { return this.GetBone("head"); } }

	/// <summary>Gets the transform of the hip.</summary>
	public Transform Hip { get { return this.GetBone("hip"); } }

	/// <summary>Gets the transform of the left shoulder.</summary>
	public Transform LeftShoulder { get { return this.GetBone("left_shoulder"); } }

	/// <summary>Gets the transform of the right shoulder.</summary>
	public Transform RightShoulder { get { return this.GetBone("right_shoulder"); } }

	/// <summary>Gets the transform of the left arm.</summary>
	public Transform LeftArm { get { return this.GetBone("left_arm"); } }

	/// <summary>Gets the transform of the right arm.</summary>
	public Transform RightArm { get { return this.GetBone("right_arm"); } }

	/// <summary>Gets the transform of the head mesh.</summary>
	public Transform HeadMesh { get { return this.GetBone("head_mesh"); } }

	/// <summary>Gets the transform of the hip mesh.</summary>
	public Transform HipMesh { get { return this.GetBone("hip_mesh"); } }

	/// <summary>Gets the transform of the left shoulder mesh.</summary>
	public Transform LeftShoulderMesh { get { return this.GetBone("left_shoulder_mesh"); } }

	/// <summary>Gets the transform of the right shoulder mesh.</summary>
	public Transform RightShoulderMesh { get { return this.GetBone("right_shoulder_mesh"); } }

	/// <summary>Gets the transform of the core.</summary>
	public Transform CoreMesh { get { return this.GetBone("core_mesh"); } }

	/// <summary>Gets the transform of the eye.</summary>
	public Transform EyeMesh { get { return this.GetBone("eye_mesh"); } }

	public override string AnimatorControllerPath { get { return null; } }
	protected override Dictionary<string, string> BoneNamesForAliases { get { return BONE_NAMES_FOR_ALIASES; } }
	protected override IEnumerable<KeyValuePair<string, string>> PrefabPathsForBoneNames { get { return PREFAB_PATHS_FOR_BONE_NAMES; } }
	/// <summary>
	/// Maps the aliases used by the bone properties above to hierarchy paths or object names in the
	/// model.
	/// </summary>
	static Dictionary<string, string> BONE_NAMES_FOR_ALIASES = new Dictionary<string, string>
	{
		{ "head", "chr_null/root/Spine/Spine2" },
		{ "hip", "chr_null/root/Hips" },
		{ "left_shoulder", "chr_null/root/Spine/Spine2/LeftArm" },
		{ "right_shoulder", "chr_null/root/Spine/Spine2/RightArm" },
		{ "left_arm", "chr_null/root/Spine/Spine2/LeftArm/LeftForeArm" },
		{ "right_arm", "chr_null/root/Spine/Spine2/RightArm/RightForeArm" },
		{ "head_mesh", "Parts_A_2" },
		{ "hip_mesh", "PartsB1" },
		{ "left_shoulder_mesh", "Parts_A_1" },
		{ "right_shoulder_mesh", "PartsB2" },
		{ "core_mesh", "core" },
		{ "eye_mesh", "eye" }
	};
	/// <summary>
	/// Pairs a bone alias with a collider prefab name. It is a list of pairs, not a dictionary, so
	/// entries keep their order.
	/// </summary>
	static List<KeyValuePair<string, string>> PREFAB_PATHS_FOR_BONE_NAMES = new List<KeyValuePair<string, string>>
	{
		new KeyValuePair<string, string>("hip", "GolemBodyCollider"),
		new KeyValuePair<string, string>("left_shoulder", "GolemLeftShoulderCollider"),
		new KeyValuePair<string, string>("right_shoulder", "GolemRightShoulderCollider"),
		new KeyValuePair<string, string>("left_arm", "GolemLeftArmCollider"),
		new KeyValuePair<string, string>("right_arm", "GolemRightArmCollider"),
	};
	/// <summary>
	/// Full marker size. Y is zero, so markers grow only in the ground plane.
	/// </summary>
	static readonly Vector3 ATTACK_RANGE_MAX_SCALE = new Vector3(3.0f, 0.0f, 3.0f);

	/// <summary>
	/// Prefers a sub-model from the character resource. It instantiates the prefab at resourcePath
	/// only when none exists.
	/// </summary>
	GameObject GetPart(string partName, string resourcePath)
	{
		// -animation_1でサブモデルリソースが作られるのでまずそれを探す
		GameObject go = resource.GetSubModel(partName);
		if (go == null)
		{
			// もしなかったら仕方ないのでそこに含まれない特殊ゴーレム用のパーツを使う
            go = (GameObject)GameObject.Instantiate(Resources.Load(resourcePath, typeof(GameObject)));
		}

		// シェーダの差し替え
		MeshRenderer[] renderers = go.GetComponentsInChildren<MeshRenderer>();
		if (renderers != null)
		{
			foreach (var renderer in renderers)
			{
				foreach (var material in renderer.sharedMaterials)
				{
					// Reassigns each shader with the one Shader.Find returns for the same name.
					// The change is made on shared materials, so every renderer using them sees
					// it.
					material.shader = Shader.Find(material.shader.name);
				}
			}
		}

		return go;
	}

	GameObject GetHeadPart()
	{
		return GetPart("HeadPart", HEAD_PREFAB);
	}

	GameObject GetHipPart()
	{
		return GetPart("HipPart", HIP_PREFAB);
	}

	GameObject GetLeftArmPart()
	{
		return GetPart("LeftArmPart", LEFT_SHOULDER_PREFAB);
	}

	GameObject GetRightArmPart()
	{
		return GetPart("RightArmPart", RIGHT_SHOULDER_PREFAB);
	}

	public override int LinkSkillResist
	{
		get {
			// Only GOLEM_GUARDS reads a resist from parameter index 5, with 0 as the default;
			// other types keep the base value.
			if (CharacterType == CHARA_TYPE.GOLEM_GUARDS)
				return this.GetParameter(ATTACK_NUMBERS.BRAVE_SKILL_RATE, 0);
			else
				return base.LinkSkillResist;
		}
	}

	public override BattleCharacterStats GetStats()
	{
		BattleCharacterStats ret = base.GetStats();

		// Broken parts lower defence: with a base of 100, level ONE gives 30 and level TWO gives
		// 15.
		switch (DestructionLevel)
		{
			case DESTRUCTION_LEVEL.ZERO:
				ret.Defense = ret.Defense * 1.0f;
				break;

			case DESTRUCTION_LEVEL.ONE:
				ret.Defense = ret.Defense * 0.3f;
				break;

			case DESTRUCTION_LEVEL.TWO:
				ret.Defense = ret.Defense * 0.15f;
				break;
		}

		// For guards the skill multiplier is (100 - resist) / 100, so a resist of 80 gives 0.2.
		// When the parameter is missing, the default of 99 gives 0.01.
		if (CharacterType == CHARA_TYPE.GOLEM_GUARDS)
			ret.SkillDmgMultiplier = (100 - this.GetParameter(ATTACK_NUMBERS.SKILL_RESIST, 99)) / 100.0f;

		return ret;
	}

	/// <summary>
	/// Sets the destruction level of the golem.
	/// </summary>
	/// <param name="level">The new destruction level.</param>
	public void SetDestructionLevel(DESTRUCTION_LEVEL level)
	{
		// Setting the same level again does nothing and raises no event.
		if (DestructionLevel == level)
			return;

		switch (level)
		{
			case DESTRUCTION_LEVEL.ZERO:

				// Level ZERO restores all four parts. The eye comes back after 2 seconds, the same
				// length as the restore tween.
				SpeedCounter.InitDeltaSpeed();

				RestorePart(Head, HeadMesh, _separatedHead);
				RestorePart(LeftShoulder, LeftShoulderMesh, _separatedLeftShoulder);
				RestorePart(Hip, HipMesh, _separatedHip);
				RestorePart(RightShoulder, RightShoulderMesh, _separatedRightSholder);

				AIUtil.InvokeAfterSeconds(this, () => { EyeMesh.gameObject.SetActive(true); }, 2.0f);

				Effect.IdleMojiEffect.End();
				Effect.IdleEffect.Begin();
				break;

			case DESTRUCTION_LEVEL.ONE:

				// Level ONE doubles the delta speed from Atb. It flings the head and left shoulder
				// and pulls the hip and right shoulder back.
				SpeedCounter.ChangeDeltaSpeed(Parameter.GetAtb() * 2);

				SeparatePart(Head, HeadMesh, ref _separatedHead, GetHeadPart());
				SeparatePart(LeftShoulder, LeftShoulderMesh, ref _separatedLeftShoulder, GetLeftArmPart());
				RestorePart(Hip, HipMesh, _separatedHip);
				RestorePart(RightShoulder, RightShoulderMesh, _separatedRightSholder);

				EyeMesh.gameObject.SetActive(false);
				
				Sound.DestroySound();

				Effect.IdleMojiEffect.Begin();
				Effect.IdleEffect.Begin();
				break;

			case DESTRUCTION_LEVEL.TWO:

				SpeedCounter.InitDeltaSpeed();

				// SeparatePart also skips parts already out; these checks also avoid creating a
				// new part object for nothing.
				if (!_separatedHead)
					SeparatePart(Head, HeadMesh, ref _separatedHead, GetHeadPart());
				if (!_separatedLeftShoulder)
					SeparatePart(LeftShoulder, LeftShoulderMesh, ref _separatedLeftShoulder, GetLeftArmPart());
				SeparatePart(Hip, HipMesh, ref _separatedHip, GetHipPart());
				SeparatePart(RightShoulder, RightShoulderMesh, ref _separatedRightSholder, GetRightArmPart());

				EyeMesh.gameObject.SetActive(false);

				Sound.DestroySound();

				Effect.IdleMojiEffect.End();
				Effect.IdleEffect.End();
				break;
		}

		// Cleared so that a later separation needs a new hit direction and does not reuse an old
		// one.
		_partsFlyingDirection = null;
		DestructionLevel = level;
		OnDestructionLevelChanged(EventArgs.Empty);
	}

	/// <summary>
	/// StageObjectUtils computes the direction between attacker and golem, and SeparatePart later
	/// uses it as the push direction.
	/// </summary>
	public void OnCharacterAttacked(CharacterBase attacker, int attackNumber)
	{
		_partsFlyingDirection = StageObjectUtils.DirectionForTarget(attacker, this);
	}

	public void OnCharacterDamage(CharacterBase target, int damage)
	{
	}

	/// <summary>
	/// On death, removes the pending stone markers and ends the core and wait effects.
	/// </summary>
	public void OnCharacterDie(CharacterBase target)
	{
		AbortStoneAttack();

		Effect.CoreEffect.End();
		Effect.StoneAttackWaitEffect.End();
	}

	#region AI

	/// <summary>
	/// Reuses a GolemAI already on the object instead of adding a second one.
	/// </summary>
	public override ICharacterAI AddAI()
	{
		var ai = GetComponent<GolemAI>();
		if (ai != null)
			return ai;

		return gameObject.AddComponent<GolemAI>();
	}

	#endregion

	#region GolemPart

	/// <summary>
	/// Flung parts are separate objects, so they are destroyed here along with the golem.
	/// </summary>
	void OnDestroy()
	{
		if (_separatedHead)
			Destroy(_separatedHead.gameObject);
		if (_separatedHip)
			Destroy(_separatedHip.gameObject);
		if (_separatedLeftShoulder)
			Destroy(_separatedLeftShoulder.gameObject);
		if (_separatedRightSholder)
			Destroy(_separatedRightSholder.gameObject);
	}

	/// <summary>
	/// While the head is off, the core bobs along Head.up by 0.2 ± 0.05 once a second and never
	/// drops below y = 1. It also spins 720 degrees a second around Y.
	/// </summary>
	void Update()
	{
		Vector3 pos = Vector3.zero;

		if (_separatedHead)
		{
			pos = Head.position;
			pos += Head.up * (0.2f + Mathf.Sin(Time.time * 2.0f * Mathf.PI) * 0.05f);
			if (pos.y <= 1.0f)
				pos.y = 1.0f;

			CoreMesh.localRotation = Quaternion.Euler(0.0f, Time.time * 360.0f * 2.0f, 0.0f);

			Effect.CoreEffect.Begin();
			Effect.CoreEffect.EffectInstance.GetComponent<Chaser>().ChangeTarget(CoreMesh);
		}
		else
		{
			if (Head != null)
				pos = Head.position;

			if (Effect != null)
				Effect.CoreEffect.End();
		}

		// Moves a quarter of the remaining distance each frame, so the core eases toward its
		// target instead of jumping.
		if (CoreMesh != null)
			CoreMesh.position = Vector3.Lerp(CoreMesh.position, pos, 0.25f);
	}

	/// <summary>
	/// Places the part at the bone's pose, hides the attached mesh and throws the part.
	/// ForceMode.Acceleration ignores mass: 300 up, 200 along the direction, plus 50 random.
	/// </summary>
	void SeparatePart(Transform bone, Transform originalPart, ref GameObject separatedPart, GameObject part)
	{
		// 既に飛んでいるので再度飛ばさない
		if (separatedPart)
			return;

		// 飛ばす方向＆力を算出
		Vector3 direction;
		if (_partsFlyingDirection != null)
			direction = _partsFlyingDirection ?? Vector3.zero;
		else
			direction = -CacheTrans.forward;

		Vector3 force = Vector3.up * 300.0f + direction * 200.0f + UnityEngine.Random.onUnitSphere * 50.0f;

		Debug.Log(part.name);
		separatedPart = part;
		separatedPart.transform.position = bone.position;
		separatedPart.transform.rotation = bone.rotation;
		separatedPart.rigidbody.AddForce(force, ForceMode.Acceleration);
		separatedPart.rigidbody.AddTorque(UnityEngine.Random.onUnitSphere * 2000.0f, ForceMode.Acceleration);
		originalPart.gameObject.SetActive(false);
	}

	/// <summary>
	/// Removes the rigidbody so physics stops moving the part. Over 2 seconds it then blends from
	/// where the part landed to the bone's current pose, which is read on every update. Finally it
	/// destroys the part and shows the mesh again. The field keeps its reference until that
	/// Destroy.
	/// </summary>
	void RestorePart(Transform bone, Transform originalPart, GameObject separatedPart)
	{
		// 飛ばしていなかったら復元処理は行わない
		if (separatedPart == null)
			return;

		// もとに戻すので飛ばしたパーツのrigidbodyを削除して位置の補正を始める
		Destroy(separatedPart.rigidbody);
		var startPosition = separatedPart.transform.position;
		var startRotation = separatedPart.transform.rotation;

		Hashtable parameter = new Hashtable();
		parameter["from"] = 0.0f;
		parameter["to"] = 1.0f;
		parameter["onupdate"] = (Action<float>)((t) =>
		{
			separatedPart.transform.position = Vector3.Lerp(startPosition, bone.transform.position, t);
			separatedPart.transform.rotation = Quaternion.Slerp(startRotation, bone.transform.rotation, t);
		});
		parameter["time"] = 2.0f;
		parameter["easetype"] = iTween.EaseType.easeInOutQuad;
		parameter["oncomplete"] = (Action)(() =>
		{
			Destroy(separatedPart);
			originalPart.gameObject.SetActive(true);
		});

		iTween.ValueTo(separatedPart, parameter);
	}

	#endregion

	#region Stone

	/// <summary>
	/// Loads the marker prefab once; AppearAttackRange instantiates it for each drop point.
	/// </summary>
	void Awake()
	{
		m_AttackCircle = Resources.Load("Prefabs/Battle/Monster/Golem/GolemAttackRange") as GameObject;		
	}

	public void SetActiveStoneCollisions(bool active)
	{
		foreach (var stone in GetAliveStones())
		{
			if(stone)
				stone.SetActiveCollision(active);
		}
	}

	/// <summary>
	/// Filters the stage's gimmicks to living GolemStone objects.
	/// </summary>
	public IEnumerable<GolemStone> GetAliveStones()
	{
		return StageObjectManager.I.Gimmicks.Where((g) => {
			return g is GolemStone;
		}).Alive().Cast<GolemStone>();
	}

	void OnDrawGizmos()
	{
		if (_targetPositions != null)
		{
			Gizmos.color = Color.red;
			// A Y scale of zero flattens each sphere, and its centre, onto the ground plane,
			// drawing the hit radius as a circle.
			Gizmos.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1.0f, 0.0f, 1.0f));
			foreach(var pos in _targetPositions)
			{
				Gizmos.DrawWireSphere(pos, Parameter.StoneHitRadius);
			}
		}
	}

	/// <summary>
	/// Spawns one marker per point at zero scale, then tweens every marker in m_AttackRanges to
	/// full size over 0.5 seconds. Markers left over from an earlier call that was not aborted grow
	/// too.
	/// </summary>
	public void AppearAttackRange(Vector3[] stonePos, Action onComplete = null)
	{
		_targetPositions = stonePos;

		for (int i = 0; i < _targetPositions.Length; ++i)
		{
			GameObject go = Instantiate(m_AttackCircle) as GameObject;
			var attackRange = go.GetComponent<GolemAttackRange>();
			attackRange.Init();
			var trans = attackRange.CacheTrans;
			trans.position = _targetPositions[i];
			trans.localScale = Vector3.zero;
			trans.gameObject.SetActive(true);
			m_AttackRanges.Add(attackRange);
		}

		// Grows the markers to full size over 0.5 seconds, then calls onComplete.
		Hashtable parameter = new Hashtable();
		parameter["from"] = 0.0f;
		parameter["to"] = 1.0f;
		parameter["time"] = 0.5f;
		parameter["onupdate"] = (Action<float>)((t) =>
		{
			foreach (var attackRange in m_AttackRanges)
			{
				Transform trans = attackRange.CacheTrans;
				trans.localScale = Vector3.Lerp(Vector3.zero, ATTACK_RANGE_MAX_SCALE, t);
			}
		});
		parameter["oncomplete"] = (Action)(() =>
		{
			if (onComplete != null)
				onComplete();
		});

		iTween.ValueTo(gameObject, parameter);
	}

	/// <summary>
	/// Clearing the list makes the next AppearAttackRange start with no markers.
	/// </summary>
	public void AbortStoneAttack()
	{
		Effect.StoneAttackWaitEffect.End();
		Effect.StoneAttackWaitMojiEffect.End();

		foreach (var attackRange in m_AttackRanges)
			attackRange.Remove();

		m_AttackRanges.Clear();
	}

	/// <summary>
	/// 石を処理するサーバ側から石の座標を取得すできるようにするメソッドを追加
	/// </summary>
	/// <returns>石の座標</returns>
	public Vector3[] GetStonePos()
	{
		// Drops grid points whose 0.8 radius sphere would touch the golem's own sphere, then
		// shuffles the rest and keeps the first eight.
		var points = AIUtil.GridPoints(Singleton<Stage>.I, 3.0f, 0.8f, 1.0f);
		points = points.Where((pos) =>
		{
			Sphere areaToGuard = new Sphere(pos, 0.8f);
			return !areaToGuard.Intersects(GetSphere());
		});
		points = points.Shuffle(null);
		points = points.Take(GOLEM_STONE_COUNT); //ロジック側が落とす数が の石と同じであるべきなのでその時のみアクティブになる json のゴーレムのstoneCount の値を入れること。
		return points.ToArray();
	}

	/// <summary>
	/// Needs _targetPositions from AppearAttackRange. It first removes any stones still standing,
	/// then drops a new stone from 10 units above each point over 0.5 seconds. The returned wait
	/// covers that fall.
	/// </summary>
	public YieldInstruction StartAttack()
	{
		Sound.StoneAttackSound();


		ClearStones();
		foreach (var pos in _targetPositions)
		{
			var stone = GimmickCreator.Create(GetGolemStoneResource(), pos + Vector3.up * 10.0f, this).
				GetComponent<GolemStone>();
			stone._defense = Parameter.StoneDefense;

			Sphere attackArea = new Sphere(pos, Parameter.StoneHitRadius);
			// Hits are fixed when the drop starts, so only friendly players alive at that moment
			// take damage on landing.
			var hitPlayers = attackArea.StageObjectsIntersectsWith().GameObjects().Components<CharacterBase>().ToArray();
			CharacterBase[] hits = hitPlayers.GameObjects().Components<CharacterBase>().Where((player) => player.PlayerType == PLAYER_TYPE.FRIEND).Where((player) => !player.Status.IsDie).ToArray();

			Hashtable parameter = new Hashtable() ;
			parameter["position"] = pos;
			parameter["time"] = 0.5f;
			parameter["easetype"] = iTween.EaseType.easeInCubic;
			parameter["oncompleteparams"] = new object[] { stone, hits };

			parameter["oncomplete"] = (Action<object>)((a)=>
				{
					GolemStone s = (GolemStone)((object[])a)[0];
					CharacterBase[] h = (CharacterBase[])((object[])a)[1];
					Vector3 stonePos = s.CacheTrans.position.ProjectOnPlane(Vector3.up);

					Effect.StoneDropEffect(stonePos);
		
					// When a stone hits at least one player, it deals the element attack plus a
					// Crush attack to each of them, then breaks. A stone that hits no one stays on
					// the stage.
					if (h.Any())
					{
						List<AttackInfo> i = new List<AttackInfo>();
		
						{
							i.Add(new AttackInfo()
							{
								Attack = GetElementAttackPower(ATTACK_NUMBERS.STONE_ATTACK),
								Attributes = attributes[0],
							});
							var infiniteAttackInfo = new AttackInfo()
							{
								Attack = Parameter.AttackPowers.ElementAtOrDefault(ATTACK_NUMBERS.STONE_ATTACK),
								Attributes = AttackAttributes.Crush,
							};
						    foreach (CharacterBase player in h)
						    {
								DirectDamageOperation dmgOp = CreateDamageOperation(player, infiniteAttackInfo, 
									DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 
									0.0f, 0.0f, i.ToArray());
								HitEffectOperation hitOp = Effect.CreateHitEffectParameter();
								PlayAttrEffect(i, player);
								player.Operator.ExecuteOperations(dmgOp, hitOp);
						    }

							UnityEngine.Object.Destroy(s.gameObject);
							Effect.ActivateEffect(Effect.Parameter.Golem_Stone_Disappear, stonePos, false);
						}
					}
				}
				);
			
			iTween.MoveTo(stone.gameObject, parameter);
		}
		return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Plays the disappear effect at each living stone before destroying it.
	/// </summary>
	public void ClearStones()
	{
		foreach (var stone in GetAliveStones())
		{
			if (stone)
			{
				Effect.ActivateEffect(Effect.Parameter.Golem_Stone_Disappear, stone.CacheTrans.position, false);
				GameObject.Destroy(stone.gameObject);
			}
		}
	}

	public GimmickResource GetGolemStoneResource()
	{
		return resource.GetGimmickResource(0);
	}

	#endregion

	protected override int ElementRateIndex
	{
		get {
			return ATTACK_NUMBERS.ELEMENT_RATE;
		}
	}
}

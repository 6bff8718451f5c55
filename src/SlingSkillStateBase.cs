/*
 * Runs a player's sling-skill phase as a state built on rubber-pulling input. On entry it locks
 * face input, adds the skill component named by the weapon's first skill, loads its asset map,
 * builds the skill world, swaps the BGM and notifies every character's global sling-skill
 * handlers; on exit it undoes these steps and destroys the component. The pull, release and cancel
 * callbacks drive the trajectory preview, the animator flags and the shoot operations. The first
 * pull starts a coroutine that ticks the subclass timer until it expires or no enemy is alive,
 * then waits until the skill allows finishing and retries TryFinish each frame.
 */
using System.Linq;
using UnityEngine;

public abstract class SlingSkillStateBase : State_Player_RubberPulling
{
    /// <summary>
    /// Fetched from the same GameObject on first entry; its Curve holds the skill curve while
    /// pulling and is null otherwise, which hides the preview.
    /// </summary>
    private TrajectoryDrawer _trajectory;
    private SlingSkillBase _slingSkill;
    /// <summary>
    /// Set once the finish timer has been started, so only the first pull of a phase starts the
    /// coroutine; OnEnter clears it.
    /// </summary>
    private bool _firstPulling;
    /// <summary>
    /// True while the rubber is held; Update refreshes the preview only then, and FinishTimer
    /// releases it when time runs out.
    /// </summary>
    private bool _pulling;
    /// <summary>
    /// Set in OnExit and cleared in OnEnter; while set, pulls are ignored and releases are handled
    /// as cancels.
    /// </summary>
    private bool _finished;
    /// <summary>
    /// Time.time of the last successful shot; Update uses it to hold off bowstring drawing for
    /// RubberPullingTime seconds.
    /// </summary>
    private float _lastReleaseTime;
    /// <summary>
    /// BGM to restore on exit; ERROR means no BGM was swapped, as for a non-host player in
    /// all-sling mode.
    /// </summary>
    private BGMClips _oldBgm;
    protected abstract bool IsExpired { get; }
    protected abstract bool ContinueWhilePulling { get; }
    protected abstract void TickTimer();
    protected abstract bool TryFinish();

    public new Player Owner
    {
        get { return (Player) base.Owner; }
    }

    protected bool IsDestroyedCompletely
    {
        // True when filtering the stage characters to enemies and then to living ones leaves none.
        get { return !StageObjectUtils.Alive<CharacterBase>(StageObjectUtils.Enemies<CharacterBase>(StageObjectManager.I.Characters)).Any(); }
    }

    /// <summary>
    /// Delay in seconds after a shot before the bowstring is drawn again: 0.8 for glove, 0.7 for
    /// hammer, 1 for any other weapon.
    /// </summary>
    private float RubberPullingTime
    {
        get
        {
            if (Owner.Parameter.WeaponParam.GetWeaponType() == WeaponParameter.TYPE.GLOVE)
            {
                return 0.8f;
            }
            if (Owner.Parameter.WeaponParam.GetWeaponType() == WeaponParameter.TYPE.HAMMER)
            {
                return 0.7f;
            }
            return 1f;
        }
    }

    /// <summary>
    /// Stops any running instance first, so at most one FinishTimer coroutine is running at a time.
    /// </summary>
    public void StartFinishTimer()
    {
        _firstPulling = true;
        StopFinishTimer();
        StartCoroutine("FinishTimer");
    }

    public void StopFinishTimer()
    {
        StopCoroutine("FinishTimer");
    }

    /// <summary>
    /// Calls TryFinish once and ignores its result, whereas the coroutine keeps retrying until it
    /// returns true.
    /// </summary>
    public void FinishImmidiately()
    {
        StopFinishTimer();
        TryFinish();
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Locked with this state as the key; OnExit unlocks with the same key.
        GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Lock(this);

        // Skills[0] is read below, so an empty or null skill list is treated as a setup error.
        if (Owner.Parameter.WeaponParam.Skills == null || !Owner.Parameter.WeaponParam.Skills.Any())
        {
            throw new System.InvalidOperationException(string.Format("The player `{0}' has no sling skill!", Owner));
        }

        _firstPulling = false;
        GUIManager.GetMenu<Menu_TurnList>(false).CloseTurnList(null);

        if (!_trajectory)
        {
            _trajectory = GetComponent<TrajectoryDrawer>();
        }
        // 15 points spaced 1 unit apart give a preview about 14 units long.
        _trajectory.MaxPointCount = 15;
        _trajectory.DistanceBetweenPoints = 1f;
        _trajectory.SetColor(Color.white, Color.white);

        Owner.Status.ConvertSkillPointToTime();
        GUIManager.GetMenu<Menu_FaceInGame>(false).EnableSlingMode(Owner);
        GUIManager.GetMenu<Menu_DestructGauge>(false).Hide(false);
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingWait"), true);

        // With a right primary hand the weapon moves to the left weapon null and its local
        // transform is reset (a lance is also flipped 180 degrees about X); OnExit moves it back
        // to the right null.
        if (Owner.PrimaryHand == Owner.RightHand)
        {
            Owner.WeaponControl.Weapon.transform.parent = Owner.CharacterGenerator.LeftWeaponNull;
            Owner.WeaponControl.Weapon.transform.ClearLocal();
            if (Owner.Parameter.WeaponParam.GetWeaponType() == WeaponParameter.TYPE.LANCE)
            {
                Owner.WeaponControl.Weapon.transform.localRotation = Quaternion.Euler(180f, 0f, 0f);
            }
        }

        string sling_skill_class = Owner.Parameter.WeaponParam.Skills[0].classname;
        var type = TypeHelper.GetType(sling_skill_class, false);
        // An unknown class is logged and an end operation is queued instead of entering the skill,
        // skipping all setup below.
        if (type == null)
        {
            Debug.LogError(string.Format("The sling skill class `{0}' not found!", sling_skill_class), this);
            Owner.Operator.ExecuteOperations(new PlayerSlingSkillEndOperation());
            return;
        }

        _oldBgm = BGMClips.ERROR;

        // Added to the player's GameObject; OnExit destroys it.
        _slingSkill = (SlingSkillBase) Owner.gameObject.AddComponent(type);
        _slingSkill.User = Owner;

        string sling_skill_asset = Owner.Parameter.WeaponParam.Skills[0].path;
        // The asset map is assigned only when a path is given and the loaded resource is an
        // AssetMap.
        if (!string.IsNullOrEmpty(sling_skill_asset))
        {
            var res = Singleton<BattleManager>.I.LoadedResources[sling_skill_asset];
            if (res != null && res.Resource is AssetMap)
            {
                _slingSkill.AssetMap = res.Resource as AssetMap;
            }
        }

        if (!_slingSkill.PrepareAssets())
        {
            Debug.LogError("Failed _slingSkill.PrepareAssets(). Check AssetBundle : " + sling_skill_asset, this);
            Owner.Operator.ExecuteOperations(new PlayerSlingSkillEndOperation());
            return;
        }
        // The stage stays inactive while the skill world exists; OnExit reactivates it.
        Singleton<Stage>.I.SetActiveStage(false);
        // In all-sling mode only the host creates the world and switches to the dual-skill BGM;
        // other players keep the current BGM and _oldBgm stays ERROR.
        if (AllSlingSkillHelper.IsAllSlingSkillActive(Owner))
        {
            if (Singleton<CoopManager>.I.IsHostPlayer(Owner.Id))
            {
                _slingSkill.CreateWorld(Owner.Parameter.WeaponParam.Rarity);
                _oldBgm = Singleton<Sounds>.I.CurrentBGMId;
                Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_DualSkill_DL);
                Owner.Sound.PlayVoice(Singleton<Sounds>.I.VoiceParameter.start_dual_skill);
            }
        }
        else
        {
            Owner.Sound.PlayVoice(Singleton<Sounds>.I.VoiceParameter.start_skill);
            _slingSkill.CreateWorld(Owner.Parameter.WeaponParam.Rarity);
            _oldBgm = Singleton<Sounds>.I.CurrentBGMId;
            Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Skill_DL);
        }
        Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_SkillStart);

        _finished = false;
        // The launch helper opens for the locally controllable player in coop and always outside
        // coop, so remote coop players get none.
        if (Singleton<DataTransferManager>.I.CoopMode && Singleton<CoopManager>.I.IsControllablePlayer(Owner.Id))
        {
            GUIManager.GetMenu<Menu_SkillLaunchHelper>(false).Open("None");
            SlingSkillBase ownerSkill = Owner.GetComponent<SlingSkillBase>();
            GUIManager.GetMenu<Menu_SkillLaunchHelper>(false).SetLaunchType(ownerSkill.LaunchType, ownerSkill.EffectType);
        }
        else if (!Singleton<DataTransferManager>.I.CoopMode)
        {
            GUIManager.GetMenu<Menu_SkillLaunchHelper>(false).Open("None");
            SlingSkillBase ownerSkill = Owner.GetComponent<SlingSkillBase>();
            GUIManager.GetMenu<Menu_SkillLaunchHelper>(false).SetLaunchType(ownerSkill.LaunchType, ownerSkill.EffectType);
        }

        // OnExit unfreezes the rigidbody only if the owner can be knocked back.
        Owner.StopRigidbody();
        Owner.FreezeRigidbody();

        // Characters of any player type, team and life state are notified.
        foreach (var player in Singleton<BattleManager>.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Any, GetCharactersLifeState.Any))
        {
            Component[] handlers = player.GetComponents(typeof(IGlobalSlingSkillHandler));
            foreach (var c in handlers)
            {
                var handler = (IGlobalSlingSkillHandler)c;
                handler.OnGlobalSlingSkillStart();
            }
        }
    }

    public override void OnExit()
    {
        if (Owner.CanKnockBack)
        {
            Owner.UnfreezeRigidbody();
        }

        if (_oldBgm != BGMClips.ERROR)
        {
            Singleton<Sounds>.I.PlayBGM(_oldBgm);
        }

        GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Unlock(this);

        // Set before the rest of teardown so later pull or release callbacks are ignored or
        // cancelled.
        _finished = true;
        base.OnExit();
        StopFinishTimer();
        GUIManager.GetMenu<Menu_FaceInGame>(false).DisableSlingMode();
        GUIManager.GetMenu<Menu_SkillLaunchHelper>(false).Close("None");
        GUIManager.GetMenu<Menu_DestructGauge>(false).Show(false);

        if (Owner.PrimaryHand == Owner.RightHand)
        {
            Owner.WeaponControl.Weapon.transform.parent = Owner.CharacterGenerator.RightWeaponNull;
            Owner.WeaponControl.Weapon.transform.ClearLocal();
        }

        // The tutorial logic, if present, reports success when no enemy is left alive and failure
        // otherwise.
        if (Owner.ComponentCache.GetComponent<Logic_Player_SlingSkillTutorial>(false))
        {
            if (!StageObjectUtils.Alive<CharacterBase>(StageObjectUtils.Enemies<CharacterBase>(StageObjectManager.I.Characters)).Any())
            {
                Owner.ComponentCache.GetComponent<Logic_Player_SlingSkillTutorial>(false).OnSuccess.Invoke();
            }
            else
            {
                Owner.ComponentCache.GetComponent<Logic_Player_SlingSkillTutorial>(false).OnFailed.Invoke();
            }
        }
        Owner.WeaponControl.IsDrawingBowstring = false;

        if (EffectPlayer)
        {
            EffectPlayer.Rubber.Release(delegate
            {
            }
            );
        }

        _trajectory.Curve = null;
        // Guarded because the component is absent when the class lookup failed on entry.
        if (_slingSkill)
        {
            _slingSkill.UnprepareAssets();
            _slingSkill.DestroyWorld();
        }

        Singleton<Stage>.I.SetActiveStage(true);
        Destroy(_slingSkill);
    }

    /// <summary>
    /// Ignored after exit, while the skill refuses pulling, or once time has expired or all enemies
    /// are dead; later calls while the rubber is held do nothing because of the _pulling guard.
    /// </summary>
    protected override void OnRubberPull()
    {
        if (_finished)
        {
            return;
        }
        if (!_slingSkill.IsPullEnable())
        {
            return;
        }
        if (IsExpired || IsDestroyedCompletely)
        {
            return;
        }
        if (!_pulling)
        {
            if (!_firstPulling)
            {
                StartFinishTimer();
            }
            _pulling = true;
            Owner.WeaponControl.IsDrawingBowstring = true;
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingShot"), false);
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingPull"), true);
            _slingSkill.Pull();
            _trajectory.Curve = _slingSkill.Curve;
            _trajectory.ShowTrajectoryPoints = true;
            _trajectory.ShowEndPoint = _slingSkill.ShowEndPoint;
        }
    }

    /// <summary>
    /// The shoot operation depends on the curve type: a bounce curve sends its two points, height,
    /// bounce count, bounciness and a random seed; a linear curve sends its points, target id and
    /// seed; any other curve sends an empty shoot operation. A release before the skill is ready
    /// counts as a cancel.
    /// </summary>
    protected override void OnRubberRelease()
    {
        _pulling = false;
        _trajectory.Curve = null;
        if (_finished)
        {
            OnRubberCancel();
            return;
        }
        if (_slingSkill.IsReadyToShoot)
        {
            if (!_finished)
            {
                ICurve curve = _slingSkill.Curve;
                if (curve is BounceCurve)
                {
                    PlayerSlingSkillShootOperation playerSlingSkillShootOperation = new PlayerSlingSkillShootOperation();
                    BounceCurve bounceCurve = (BounceCurve)curve;
                    playerSlingSkillShootOperation.StartPoint = bounceCurve.Point1;
                    playerSlingSkillShootOperation.EndPoint = bounceCurve.Point2;
                    playerSlingSkillShootOperation.Height = bounceCurve.Height;
                    playerSlingSkillShootOperation.BounceCount = bounceCurve.BounceCount;
                    playerSlingSkillShootOperation.Bounciness = bounceCurve.Bounciness;
                    playerSlingSkillShootOperation.RandomSeed = Owner.GetRandomSeed();
                    Owner.Operator.ExecuteOperations(playerSlingSkillShootOperation);
                }
                else if (curve is LinearCurve)
                {
                    PlayerLinearSlingSkillShootOperation playerLinearSlingSkillShootOperation = new PlayerLinearSlingSkillShootOperation();
                    LinearCurve linearCurve = (LinearCurve)curve;
                    playerLinearSlingSkillShootOperation.Points = linearCurve.Points;
                    playerLinearSlingSkillShootOperation.TargetId = linearCurve.TargetId;
                    playerLinearSlingSkillShootOperation.RandomSeed = Owner.GetRandomSeed();
                    Owner.Operator.ExecuteOperations(playerLinearSlingSkillShootOperation);
                }
                else
                {
                    Owner.Operator.ExecuteOperations(new PlayerSlingSkillShootOperation());
                }
            }
            Owner.WeaponControl.IsDrawingBowstring = false;
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingPull"), false);
            Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingShot"), true);
            // Example: a glove shot at time 10 lets Update draw the bowstring again from time
            // 10.8.
            _lastReleaseTime = Time.time;
        }
        else
        {
            OnRubberCancel();
        }
    }

    protected override void OnRubberCancel()
    {
        _pulling = false;
        _trajectory.Curve = null;
        _slingSkill.Cancel();
        Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SlingPull"), false);
    }

    protected override void Update()
    {
        // Each frame the preview follows the skill's current curve, and the sling power drives the
        // SlingRate animator parameter.
        if (_pulling)
        {
            _trajectory.Curve = _slingSkill.Curve;
            _trajectory.ShowEndPoint = _slingSkill.ShowEndPoint;
            Owner.CacheAnimator.SetFloat(AnimatorHashes.GetHash("SlingRate"), Owner.Sling.Power);
        }
        if (Time.time - _lastReleaseTime >= RubberPullingTime)
        {
            Owner.WeaponControl.IsDrawingBowstring = true;
        }
        base.Update();
    }

    /// <summary>
    /// Shows a red wire sphere of radius 1 at the owner while the skill blocks finishing.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (_slingSkill)
        {
            Gizmos.color = Color.red;
            if (_slingSkill.DontFinishSlingSkill)
            {
                Gizmos.DrawWireSphere(Owner.CacheTrans.position, 1f);
            }
        }
    }

    /// <summary>
    /// Runs once per frame until time expires or the enemies are gone, then ends the phase in
    /// stages.
    /// </summary>
    private System.Collections.IEnumerator FinishTimer()
    {
        while(true)
        {
            TickTimer();
            if (IsExpired || IsDestroyedCompletely)
            {
                break;
            }
            yield return null;
        }
        // OnRubberRelease clears _pulling first, so this body runs at most once and fires or
        // cancels a held shot.
        while (_pulling)
        {
            OnRubberRelease();
        }
        // Waits while the skill blocks finishing, but stops waiting early once no enemy is alive.
        while (_slingSkill.DontFinishSlingSkill && !IsDestroyedCompletely)
        {
            yield return null;
        }
        // After all enemies die the skill is terminated, then the loop below waits again for it to
        // allow finishing.
        if (IsDestroyedCompletely)
        {
            _slingSkill.Terminate();
        }
        while(_slingSkill.DontFinishSlingSkill)
        {
            yield return null;
        }
        // TryFinish is retried every frame until a subclass reports success.
        while(!TryFinish())
        {
            yield return null;
        }
    }
}

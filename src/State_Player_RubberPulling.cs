/*
 * Abstract player state for the aim-and-pull phase before a sling shot. While the state is active
 * it subscribes to horizontal drag input and to the Sling's RubberStateChanged event. It
 * dispatches PULL, UPDATE, RELEASE and CANCEL to handlers that freeze or unfreeze the body, lock
 * the in-game input, turn the owner toward the shot direction and drive the rubber effects.
 * Subclasses react through the OnRubberPull, OnRubberRelease and OnRubberCancel hooks. OnExit
 * unsubscribes, runs the cancel cleanup and unlocks input, so leaving the state mid-pull resets
 * it.
 */
using UnityEngine;

/// <summary>
/// Player専用射出開始前Character状態
/// </summary>
public abstract class State_Player_RubberPulling : State<CharacterBase>
{
    public Sling Sling
    {
        // Fetched through the component cache on each access. The Sling is requested with true,
        // while the effect player below is requested with false and null-checked wherever it is
        // used.
        get { return Owner.ComponentCache.GetComponent<Sling>(true); }
    }

    public RubberEffectPlayer EffectPlayer
    {
        get { return Owner.ComponentCache.GetComponent<RubberEffectPlayer>(false); }
    }

    // 決定音を事前に読み込んでおく。遅延を防ぐため。
    void Awake()
    {
        // Preloads the pull and release sound effects so their first playback is not delayed.
        Singleton<Sounds>.I.PreloadBattleSE(Singleton<Sounds>.I.BattleSE.Player_RubberPull);
        Singleton<Sounds>.I.PreloadBattleSE(Singleton<Sounds>.I.BattleSE.Player_RubberRelease);
    }

    public override void OnEnter()
    {
        // サイドドラッグでカメラ回転
        Singleton<InputManager>.I.HorizenDrag += CameraDrag;

        // Rubberエフェクト初期化
        if (EffectPlayer)
        {
            EffectPlayer.GetLoopedEffect(RubberEffectID.IdleEffect).Begin();
        }

        // 射出前処理、アニメーションやエフェクトの再生、停止を実行するのに使用
        Sling.RubberStateChanged += SlingRubberStateChanged;
    }

    public override void OnExit()
    {
        // 射出前処理、アニメーションやエフェクトの再生、停止を実行するのに使用
        Singleton<InputManager>.I.HorizenDrag -= CameraDrag;
        // Event handlers are removed first, so no late rubber events reach this state after exit.
        Sling.RubberStateChanged -= SlingRubberStateChanged;

        // 射出前処理をキャンセルした場合を想定。
        CancelRubberPulling();

        // Rubberエフェクト終了
        if (EffectPlayer)
        {
            EffectPlayer.GetLoopedEffect(RubberEffectID.IdleEffect).End();
        }

        // Unlocks with the same owner key (this) that SlingRubberPull used to lock.
        GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Unlock(this);
    }

    protected virtual void OnRubberPull()
    {

    }

    protected virtual void OnRubberRelease()
    {

    }

    protected virtual void OnRubberCancel()
    {

    }

    /// <summary>
    /// Stops and hides the sling effect and resets the rubber, then runs the subclass cancel hook.
    /// Both OnExit and a CANCEL event call this.
    /// </summary>
    protected void CancelRubberPulling()
    {
        if (EffectPlayer)
        {
            EffectPlayer.SlingEffect.Stop();
            EffectPlayer.SlingEffect.gameObject.SetActive(false);
            EffectPlayer.Rubber.Reset();
        }

        OnRubberCancel();
    }

    private void CameraDrag(InputManager.DRAG_STATE state, DragInfo info)
    {
        if (state != InputManager.DRAG_STATE.DRAGGING)
            return;
    }

    private void SlingRubberStateChanged(object sender, System.EventArgs e)
    {
        switch (Sling.RubberState)
        {
            case RUBBER_STATE.PULL:
                SlingRubberPull();
                break;

            case RUBBER_STATE.UPDATE:
                SlingRubberUpdate();
                break;

            case RUBBER_STATE.RELEASE:
                SlingRubberRelease();
                break;

            case RUBBER_STATE.CANCEL:
                SlingRubberCancel();
                break;
        }
    }

    private void SlingRubberPull()
    {
        // The body stays frozen until release, where it is unfrozen unless the owner is in a skill
        // state.
        Owner.FreezeRigidbody();
        
        GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Lock(this);

        if (EffectPlayer)
        {
            // All other sound effects are stopped first so the pull sound plays alone.
            Singleton<Sounds>.I.StopAllSEs();
            Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_RubberPull);

            // エフェクト再生開始
            // svrubber_00, svrrubbereffect
            EffectPlayer.SlingEffect.gameObject.SetActive(true);
            EffectPlayer.SlingEffect.Play();

            // svrubber_00
            EffectPlayer.Rubber.OnAppear();
        }
        OnRubberPull();
    }

    protected virtual void Update()
    {
        if (Sling.RubberState == RUBBER_STATE.UPDATE)
        {
            // Each frame this turns 10% of the remaining angle toward the shot direction, easing
            // the facing while the rubber is stretched.
            Owner.CacheTrans.rotation = Quaternion.Slerp(Owner.CacheTrans.rotation, Quaternion.LookRotation(Sling.ShotDirection), 0.1f);
        }
    }

    private void SlingRubberUpdate()
    {
        Owner.Move.MoveDir = Sling.ShotDirection;
        // In co-op, when it is not this client's turn, the rotation is smoothed. Otherwise the
        // owner snaps directly to the aim.
        if (Singleton<CoopManager>.I.IsCoop && !Singleton<CoopManager>.I.IsMyTurn())
        {
            Owner.CacheTrans.rotation = Quaternion.Slerp(Owner.CacheTrans.rotation, Quaternion.LookRotation(Sling.ShotDirection), 0.1f);
        }
        else
        {
            Owner.CacheTrans.rotation = Quaternion.LookRotation(Sling.ShotDirection);
        }
        
        if (EffectPlayer)
        {
            // NOTE: シェイク
            EffectPlayer.Rubber.OnAppear();
            EffectPlayer.Rubber.SetPower(Sling.Power);
            // The particle rate scales with the pull power. For example, power 0.5 gives a ratio
            // of 1 + 50 = 51.
            EffectPlayer.SlingEffect.SetRateRatio(1f + Sling.Power * 100f);
        }
    }

    private void SlingRubberRelease()
    {
        Owner.CacheTrans.rotation = Quaternion.LookRotation(Sling.ShotDirection);

        if (EffectPlayer)
        {
            // NOTE: dissappear
            EffectPlayer.Rubber.OnRemove();

            // NOTE: fire
            EffectPlayer.Rubber.Release(() =>
            {
                EffectPlayer.SlingEffect.Stop();
                Singleton<Sounds>.I.StopAllSEs();
                Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_RubberRelease);

                // While a skill state is active, the body stays frozen after release.
                if (!Owner.State.IsSkillState)
                {
                    Owner.UnfreezeRigidbody();
                }
                OnRubberRelease();
            });
        }
        else
        {
            if (!Owner.State.IsSkillState)
            {
                Owner.UnfreezeRigidbody();
            }
            OnRubberRelease();
        }
    }

    private void SlingRubberCancel()
    {
        GUIManager.GetMenu<Menu_FaceInGame>(false).InputLocker.Unlock(this);

        // 射出前処理をキャンセルした場合
        CancelRubberPulling();
    }
}

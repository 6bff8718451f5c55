/*
 * Plays the Dryard's visual effects on top of the shared character effect logic. Init creates
 * sessions for the idle, recall, pollen and cure effects, then starts the idle effect and makes it
 * follow the owner's transform. Other effects are spawned on demand, some at a given position. The
 * wind guard and magic effects are kept in properties so that their Stop methods remove the
 * instance last started. UniqueEffects lists the effect paths read from Parameter for this
 * character.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ドライヤード用エフェクトを実行する。
/// </summary>
public class Logic_Dryard_Effect : Logic_Character_Effect
{
    public override string RunEffect
    {
        get
        {
            return Parameter.Dryard_Run;
        }
    }

    public Dryard Owner { get { return (Dryard)base.Owner; } }

    public EffectBase WindGuardEffect { get; private set; }
    public EffectBase MagicEffect { get; private set; }
    public EffectSession IdleEffect { get; private set; }
    public EffectSession FlowerEffect { get; private set; }
    public EffectSession RecallEffect { get; private set; }
    public EffectSession PollenEffect { get; private set; }
    public EffectSession CureEffect { get; private set; }

    protected virtual string IdlePath { get { return Parameter.Dryard_Idle; } }
    protected virtual string RecallPath { get { return Parameter.Dryard_Recall; } }
    protected virtual string PollenPath { get { return Parameter.Dryard_Pollen; } }
    protected virtual string CurePath { get { return Parameter.Dryard_Cure; } }
    protected virtual string WindGuardPath { get { return Parameter.Dryard_Wind_Guard; } }
    protected virtual string WindGuardWavePath { get { return Parameter.Dryard_Wind_Guard_WAVE; } }
    protected virtual string MagicPath { get { return Parameter.Dryard_Magic; } }
    protected virtual string ShellPath { get { return Parameter.Dryard_Shell; } }
    protected virtual string DiePath { get { return Parameter.Dryard_Die; } }

    /// <summary>
    /// Yielded lazily, one path per step, in the order written.
    /// </summary>
    protected override IEnumerable<string> UniqueEffects
    {
        get
        {
            yield return Parameter.Dryard_Idle;
            yield return Parameter.Dryard_Pollen;
            yield return Parameter.Dryard_Recall;
            yield return Parameter.Dryard_Wind_Guard;
            yield return Parameter.Dryard_Cure;
            yield return Parameter.Dryard_Run;
            yield return Parameter.Dryard_Wind_Guard_WAVE;
            yield return Parameter.Dryard_Magic;
            yield return Parameter.Dryard_Shell;
        }
    }

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);

        // Sessions are created here and nowhere else, so these properties stay null until Init
        // runs.
        IdleEffect = new EffectSession(this, IdlePath);
        RecallEffect = new EffectSession(this, RecallPath);
        PollenEffect = new EffectSession(this, PollenPath);
        CureEffect = new EffectSession(this, CurePath);

        IdleEffect.Begin();
        // The idle effect's instance must carry a Chaser component, because the GetComponent
        // result is used without a check.
        IdleEffect.EffectInstance.GetComponent<Chaser>().ChangeTarget(Owner.CacheTrans);
    }

    /// <summary>
    /// Ends the idle session whenever the component is disabled. The null check covers a disable
    /// that happens before Init.
    /// </summary>
    void OnDisable()
    {
        if (IdleEffect != null) { IdleEffect.End(); }
    }

    public void PlayCureEffect(Vector3 position)
    {
        ActivateEffect(CurePath, position, true);
    }

    public void PlayPollenEffect()
    {
        // One pollen effect per entry of FLOWER_TRANS, parented to that transform and placed 1.2
        // units along its local Z, so each effect moves with its flower.
        for (int i = 0; i < Owner.FLOWER_TRANS.Length; i++)
        {
            EffectBase pollen = ActivateEffect(PollenPath, false);
            pollen.CacheTrans.parent = Owner.FLOWER_TRANS[i];
            pollen.CacheTrans.localPosition = Vector3Utils.AddZ(Vector3.zero, 1.2F);
        }
    }

    public void PlayRecallEffect(Vector3 pos)
    {
        ActivateEffect(RecallPath, pos, true);
    }

    public void PlayWindGuardWave()
    {
        ActivateEffect(WindGuardWavePath, Owner.CacheTrans.position, true);
    }

    public void PlayWindGuard()
    {
        // StopWindGuard acts on the instance stored here, which is the one from the most recent
        // call.
        WindGuardEffect = ActivateEffect(WindGuardPath, false);
        WindGuardEffect.CacheTrans.parent = Owner.CacheTrans;
        WindGuardEffect.CacheTrans.localPosition = Vector3.zero;
    }

    public void StopWindGuard()
    {
        DeactivateEffect(WindGuardEffect);
    }

    public void PlayMagic()
    {
        // Spawned at the owner's position without a parent, so it stays where it started until
        // StopMagic.
        MagicEffect = ActivateEffect(MagicPath, Owner.CacheTrans.position, false);
    }

    public void StopMagic()
    {
        DeactivateEffect(MagicEffect);
    }

    public void GuardEffect()
    {
        // Unlike the other effects, the shell is created directly through EffectManager. It is
        // parented to the owner at its origin and destroyed one second later.
        EffectBase shell = Singleton<EffectManager>.I.CreateEffect(ShellPath);
        shell.transform.parent = Owner.transform;
        shell.transform.localPosition = Vector3.zero;

        UnityUtils.InvokeAfterSeconds(this, 1f, () =>
        {
            Singleton<EffectManager>.I.DestroyEffect(shell);
        });
    }

    protected override void DieEffect()
    {
        // The death effect appears at the owner's position at the moment of death.
        ActivateEffect(DiePath, Owner.CacheTrans.position, true);
    }
}

/*
 * A one-HP bubble gimmick owned by a Frog. Bumper types (BUBBLE, BUBBLE_BOMB, BUBBLE_POISON)
 * accept stage collisions and stay until killed, while other types get a random size and pop
 * themselves after one to three seconds. When its BubbleThrowable finishes a throw, the bubble
 * grows from its spawn scale to full size and re-enables its collider. Kill acts only once: it
 * plays a burst if the object is active, calls the subtype hook and destroys the object three
 * seconds later; subclasses supply bombEffectPath and BubbleTypeActionOnKill.
 */
using UnityEngine;

public class Bubble : StageGimmickBase, IRestorationHandler
{
    private const float NON_BUMBER_MIN_LIFETIME = 1f;
    private const float NON_BUMBER_MAX_LIFETIME = 3f;
    protected const float BOMB_RANGE = 2f;

    private bool _killed = false;
    private Transform _sphere;
    private EffectBase _bombEffect;

    protected CircleArea _circleArea;

    public GIMMICK_TYPE BubbleType = GIMMICK_TYPE.BUBBLE;

    public void OnRestored()
    {
        // Restoration re-enables the collider and hides any danger circle, matching the state
        // after a completed throw.
        if (this._circleArea != null)
        {
            this._circleArea.Show(false);
        }
        this.collider.enabled = true;
        base.OnRestored();
    }

    public Frog Owner { get { return (Frog)base.Owner;} }
    protected override bool ShowHPRing { get { return false; } }
    protected override bool ShowDamageNumber { get { return false; } }
    protected override bool CanKnockBack { get { return true; } }
    protected override bool IsDestroyable { get { return true; } }
    protected override string modelParentPath { get { return "Transform"; } }
    /// <summary>
    /// Empty here, so a plain Bubble attaches no bomb effect; subclasses return a path.
    /// </summary>
    protected virtual string bombEffectPath { get { return string.Empty; } }

    public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
    {
        this.m_GimmickType = type;
        this.BubbleType = type;
        this.MaxHP = 1;
        this.HP = 1;
        // Starts at 0.67 scale; the throw-completed tween later grows it to 1.
        this.transform.localScale = Vector3.one * 0.67f;

        // Subclasses must set their effect path before calling this Init, since it is read here.
        if (!string.IsNullOrEmpty(this.bombEffectPath) && owner != null && owner.Effect != null)
        {
            this._bombEffect = owner.Effect.ActivateEffect(bombEffectPath);
            this._bombEffect.GetComponent<Chaser>().ChangeTarget(this.CacheTrans);
        }

        this.InitOperator(true);
        base.Init(owner, type, resource);

        // Model is only assigned inside base.Init, so its 1.5 scale must be applied afterwards.
        if(Model)
        {
            Model.transform.localScale = Vector3.one * 1.5f;
        }

    }

    public BubbleThrowable Throwable
    {
        get;
        private set;
    }

    public bool IsBumper { get { return this.BubbleType.IsBumper(); } }
    public CircleArea CircleArea { get { return this._circleArea; } }

    public override void OnStageGimmickCollisionEnter(CharacterBase attacker, CharacterCollisionInfo info)
    {
        // Non-bumper bubbles ignore stage collisions entirely.
        if (!this.IsBumper)
        {
            return;
        }

        base.OnStageGimmickCollisionEnter(attacker, info);
    }

    private void Awake()
    {
        this._sphere = this.transform.Find("Transform");

        // Requires a BubbleThrowable on the same object; the handler subscribed here runs on each
        // completed throw.
        this.Throwable = this.GetComponent<BubbleThrowable>();
        this.Throwable.ThrowingCompleted += (sender, e) =>
        {
            iTween.ScaleTo(this.gameObject, new System.Collections.Hashtable
            {
                { "scale", Vector3.one},
                { "time", 1.5f},
                { "easetype", iTween.EaseType.easeOutElastic },
            });

            this.collider.enabled = true;
            if (this.CircleArea)
            {
                this.CircleArea.Show(false);
            }
        };
    }

    public override void Kill(CharacterBase attacker)
    {
        // Stops a second kill, e.g. the timed self-pop firing after a hit already popped the
        // bubble.
        if (this._killed)
        {
            return;
        }

        //炎上を消す(消さないとバブルのサイズよりでかい炎上が残る)
        if (this.Owner != null && this.Owner.Effect != null)
        {
            this.Owner.Effect.DeactivateEffect(this._bombEffect);
        }

        StageObjectUtils.Remove(this);

        // The burst is skipped when the object is inactive in the hierarchy.
        if (this.Owner != null && this.Owner.Effect != null && this.gameObject.activeInHierarchy)
        {
            this.Owner.Effect.BubbleBurst(this._sphere.position);

            if (this._bombEffect)
            {
                this.Owner.Effect.DeactivateEffect(this._bombEffect);
            }
        }

        this._killed = true;

        this.BubbleTypeActionOnKill(attacker);

        // The object lingers three seconds after the kill before it is destroyed.
        Destroy(this.gameObject, 3);
    }

    protected virtual void BubbleTypeActionOnKill(CharacterBase attacker)
    {
    }

    private void Start()
    {
        if (!this.IsBumper)
        {
            // Non-bumpers get a random 0.6 to 0.8 sphere scale and later pop themselves with a
            // null attacker.
            this._sphere.Find("Sphere").localScale = Vector3.one * Random.Range(0.6f, 0.8f);
            var lifetime = Random.Range(NON_BUMBER_MIN_LIFETIME, NON_BUMBER_MAX_LIFETIME);

            AIUtil.InvokeAfterSeconds(this.Owner, () =>
            {
                this.Kill(null);
            }, lifetime);
        }
    }

    private void Update()
    {
        var direction = (Singleton<BattleManager>.I.BattleCamera.transform.position - this.CacheTrans.position).normalized;
        // Turns the sphere toward the battle camera each frame, offset by 90 degrees about the up
        // axis.
        this._sphere.rotation = Quaternion.AngleAxis(90, Vector3.up) * Quaternion.LookRotation(direction);

        if (this.CircleArea)
        {
            // Keeps the danger circle just above the ground at y 0.01 while the bubble moves.
            this.CircleArea.transform.position = this.CircleArea.transform.position.YReplacedBy(0.01f);
        }
    }
}

public static class BubbleTypeExtensions
{
    public static bool IsBumper(this GIMMICK_TYPE bubbleType)
    {
        switch (bubbleType)
        {
            case GIMMICK_TYPE.BUBBLE:
            case GIMMICK_TYPE.BUBBLE_BOMB:
            case GIMMICK_TYPE.BUBBLE_POISON:
                return true;

            default:
                return false;

        }
    }
}

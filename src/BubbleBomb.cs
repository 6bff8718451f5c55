/// <summary>
/// A bubble variant that takes its bomb effect path from the owner's effect parameters and, before
/// base Init runs, builds a hidden half-transparent red circle of radius BOMB_RANGE just above
/// itself, which Bubble hides after a throw or restore; it adds no action on kill.
/// </summary>
public class BubbleBomb : Bubble
{
    private string _bombEffectPath;

    protected override string bombEffectPath { get { return this._bombEffectPath; } }
    
    public override void Init(CharacterBase owner, GIMMICK_TYPE type, GimmickResource resource)
    {
        this._bombEffectPath = owner.Effect.Parameter.Frog_Bomb_Bubble;

        _circleArea = global::CircleArea.Create();
        _circleArea.transform.parent = this.transform;
        _circleArea.transform.localPosition = UnityEngine.Vector3.up * 0.01f;
        _circleArea.Radius = BOMB_RANGE;
        _circleArea.Color = new UnityEngine.Color(1f, 0f, 0f, 0.5f);
        _circleArea.ShowingTweenDuration = 0.5f;
        _circleArea.FadeTweenDuration = 0.5f;
        _circleArea.Hide();

        base.Init(owner, type, resource);
    }

    protected override void BubbleTypeActionOnKill(CharacterBase attacker)
    {
        
    }
}

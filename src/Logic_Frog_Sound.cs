/// <summary>
/// カエルのサウンド
/// </summary>
public class Logic_Frog_Sound : Logic_Monster_Sound
{
    /// <summary>
    /// Set by Init; the SE properties and EatSE read it, so they need Init to have run first.
    /// </summary>
    private Frog owner_frog;

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);
        // 毎フレーム参照を取るのが微妙だったのでキャッシュ
        // Ownerは途中で解放されない想定
        owner_frog = (Frog)Owner;
    }

    /// <summary>
    /// 待機中のSE
    /// </summary>
    protected override string IdleSE { get { return owner_frog.SEParam.Frog_Idle; } }

    /// <summary>
    /// ダメージ時SE
    /// </summary>
    protected override string DamageSE { get { return owner_frog.SEParam.Frog_Damage; } }

    /// <summary>
    /// 死亡時SE
    /// </summary>
    protected override string DieSE { get { return owner_frog.SEParam.Frog_Die; } }

    /// <summary>
    /// Public trigger for the eat sound; the other three sounds are exposed only as overridden
    /// properties.
    /// </summary>
    public void EatSE()
    {
        PlaySE(owner_frog.SEParam.Frog_Eat);
    }
}

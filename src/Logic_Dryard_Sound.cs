/// <summary>
/// ドライヤード用サウンドを実行する。
/// </summary>
public class Logic_Dryard_Sound : Logic_Monster_Sound
{
    /// <summary>
    /// Cast once in Init. Every SE getter and method reads it, so none of them works before Init.
    /// </summary>
    private Dryard owner_Dryard;

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);

        // Throws InvalidCastException when the owner is not a Dryard.
        owner_Dryard = (Dryard)Owner;
    }

    protected override string IdleSE
    {
        get { return owner_Dryard.SEParam.Dryard_Idle; }
    }

    protected override string DamageSE
    {
        get { return owner_Dryard.SEParam.Dryard_Damage; }
    }

    protected override string DieSE
    {
        get { return owner_Dryard.SEParam.Dryard_Die; }
    }

    public void AttackSE()
    {
        PlaySE(owner_Dryard.SEParam.Dryard_Attack);
    }

    public void RecallSE()
    {
        PlaySE(owner_Dryard.SEParam.Dryard_Recall);
    }

    public void FlowerSE()
    {
        PlaySE(owner_Dryard.SEParam.Dryard_Flower);
    }
}

/// <summary>
/// Subclass of AssetBundleSEParameter whose CHARA_NAME always returns "Golem". It declares seven
/// Golem_-prefixed string fields with no logic.
/// </summary>
public class GolemSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Golem";
        }
    }

    public string Golem_Die;
    public string Golem_Move;
    public string Golem_Damage;
    public string Golem_StoneAttackWait;
    public string Golem_Attack;
    public string Golem_StoneAttack;
    public string Golem_Destroy;
}

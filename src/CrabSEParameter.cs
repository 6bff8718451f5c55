/*
 * CHARA_NAME always returns "Crab". The four Crab_-prefixed string fields are plain data only.
 */
using UnityEngine;

public class CrabSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Crab";
        }
    }

    public string Crab_Idle;
    public string Crab_Damage;
    public string Crab_Die;
    public string Crab_Attack;
}

/*
 * CHARA_NAME always returns "Bull". The five Bull_-prefixed string fields are plain data with no
 * logic.
 */
using UnityEngine;

public class BullSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Bull";
        }
    }

    public string Bull_Idle;
    public string Bull_Damage;
    public string Bull_Die;
    public string Bull_Attack;
    public string Bull_Hit;
}

/*
 * CHARA_NAME always returns "Cockatrice". The nine Cockatrice_-prefixed string fields are plain
 * data with no behaviour, and their order here has no effect on any code.
 */
using UnityEngine;

public class CockatriceSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Cockatrice";
        }
    }

    public string Cockatrice_Idle;
    public string Cockatrice_Attack;
    public string Cockatrice_Tail;
    public string Cockatrice_Damage;
    public string Cockatrice_Breath;
    public string Cockatrice_PreBreath;
    public string Cockatrice_Dead;
    public string Cockatrice_PeckHit;
    public string Cockatrice_KickHit;
}

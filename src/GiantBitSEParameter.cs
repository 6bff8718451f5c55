/*
 * CHARA_NAME always returns "GiantBit". The four GiantBit_-prefixed string fields are data only.
 */
using UnityEngine;

public class GiantBitSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "GiantBit";
        }
    }

    public string GiantBit_Idle;
    public string GiantBit_Charge;
    public string GiantBit_Magic;
    public string GiantBit_Die;
}

/*
 * CHARA_NAME always returns "IronGiant". The seven IronGiant_-prefixed string fields hold plain
 * data and no behaviour of their own.
 */
using UnityEngine;

public class IronGiantSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "IronGiant";
        }
    }

    public string IronGiant_Walk;
    public string IronGiant_Slash;
    public string IronGiant_Magic;
    public string IronGiant_BeamCharge;
    public string IronGiant_BeamShot;
    public string IronGiant_Die;
    public string IronGiant_Charged;
}

/*
 * CHARA_NAME always returns "Bat". The five Bat_-prefixed string fields carry no logic of their
 * own.
 */
using UnityEngine;

public class BatSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Bat";
        }
    }

    public string Bat_Idle;
    public string Bat_Damage;
    public string Bat_Die;
    public string Bat_Sp_Attack;
    public string Bat_Sonic_Attack;
}

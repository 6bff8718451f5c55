/*
 * CHARA_NAME always returns "Mole". The four Mole_-prefixed string fields carry no logic.
 */
using UnityEngine;

public class MoleSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Mole";
        }
    }

    public string Mole_Idle;
    public string Mole_Dive;
    public string Mole_Damage;
    public string Mole_Die;
}

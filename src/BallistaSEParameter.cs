/*
 * Subclass of AssetBundleSEParameter whose CHARA_NAME override always returns "Ballista". Its
 * eleven public string fields have no logic, and unlike most sibling classes their names carry no
 * prefix.
 */
using UnityEngine;

public class BallistaSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Ballista";
        }
    }

    public string Move;
    public string Damage;
    public string Die;
    public string Nakanohito;
    public string Reload;
    public string Shot;
    public string Bump;
    public string Arrow;
    public string Idle;
    public string Barrel;
    public string Granade;
}

/*
 * CHARA_NAME always returns "Mushroom". The four Mushroom_-prefixed string fields are plain data
 * without any logic.
 */
using UnityEngine;

public class MushroomSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "Mushroom";
        }
    }

    public string Mushroom_Idle;
    public string Mushroom_Damage;
    public string Mushroom_Die;
    public string Mushroom_SmallMushroomAttack;
}

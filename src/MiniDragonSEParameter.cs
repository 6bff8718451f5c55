/*
 * CHARA_NAME always returns "MiniDragon". The six MiniDragon_-prefixed string fields are plain
 * data, with no behaviour attached to any of them.
 */
using UnityEngine;

public class MiniDragonSEParameter : AssetBundleSEParameter
{
    public override string CHARA_NAME
    {
        get
        {
            return "MiniDragon";
        }
    }

    public string MiniDragon_Idle;
    public string MiniDragon_Damage;
    public string MiniDragon_Die;
    public string MiniDragon_Breath;
    public string MiniDragon_TailAttack;
    public string MiniDragon_FreezeBreath;
}

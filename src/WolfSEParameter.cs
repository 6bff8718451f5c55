/*
 * Lists the Wolf's sound-effect names, from howl and bite attacks to soul collection and
 * resurrection, under the Wolf character name.
 */
using UnityEngine;

public class WolfSEParameter : AssetBundleSEParameter
{
    public string Howl;
    public string BiteAttack;
    public string BiteMove;
    public string ChargeStart;
    public string CollectSoul;
    public string ScatSoul;
    public string Dead;
    public string Idle;
    public string Resurrect;
    public string Damage;

    public override string CHARA_NAME
    {
        get { return "Wolf"; }
    }
}

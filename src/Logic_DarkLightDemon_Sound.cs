/*
 * Plays the dark-light demon's sounds: each method passes one clip field from the owner's SEParam
 * to PlaySE. Init must run first, because it caches the owner cast to DarkLightDemon.
 */
using UnityEngine;

public class Logic_DarkLightDemon_Sound : Logic_Monster_Sound
{
    private DarkLightDemon _owner;

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);

        // The cast throws if the owner isn't a DarkLightDemon.
        _owner = (DarkLightDemon)Owner;
    }

    //-- 闇スキル。
    // 砲台発射前のウィンドアップの音。
    public void PlayCharge()
    {
        PlaySE(_owner.SEParam.DarkLightDemon_Charge);
    }
    
    // 攻撃を打つときの音。
    public void PlayEnergyBall()
    {
        PlaySE(_owner.SEParam.DarkLightDemon_EnergyBall);
    }

    // 同上。
    public void PlayBlast()
    {
        PlaySE(_owner.SEParam.DarkLightDemon_Blast);
    }

    // スタン玉。
    public void PlayStunBall()
    {
        PlaySE(_owner.SEParam.DarkLightDemon_StunBall);
    }

    // 闇系の攻撃待機音。
    public void PlayScatter()
    {
        PlaySE(_owner.SEParam.DarkLightDemon_Scatter);
    }

    // ギミック生成音。
    public void PlayPiller()
    {
        // Only the summon sound is null-checked, so a missing entry skips the sound instead of
        // reaching PlaySE.
        if (_owner.SEParam.DarkLightDemon_SummonPiller != null)
        {
            PlaySE(_owner.SEParam.DarkLightDemon_SummonPiller);
        }
    }


    //-- 明スキル。
    public void PlayLightning()
    {
        PlaySE(_owner.SEParam.DarkLightDemon_Lihgtning);
    }

    public void PlayReflesh()
    {
        PlaySE(_owner.SEParam.DarkLightDemon_Reflesh);
    }
}

/*
 * Sound handler for Bomb that plays the charge sound on each countdown and the die sound on the
 * explosion, both from the bomb's SEParam. Init must run before either play call, since it caches
 * the owner.
 */
using UnityEngine;

/// <summary>
/// モンスターの音源クラス
/// </summary>
public class Logic_Bomb_Sound : Logic_Monster_Sound
{
    private Bomb m_owner;

    public override void Init(CharacterParameter parameter)
    {
        base.Init(parameter);

        // Cached as Bomb so SEParam can be reached; the cast throws if the owner is not a Bomb.
        m_owner = (Bomb)Owner;
    }

    public void PlayCountDown()
    {
        PlaySE(m_owner.SEParam.Bomb_Charge);
    }

    public void PlayExplosion()
    {
        PlaySE(m_owner.SEParam.Bomb_Die);
    }
};

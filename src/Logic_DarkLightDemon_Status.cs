/*
 * Tracks whether the dark-light demon is exhausted, updating the flag at each turn start from an
 * accumulated damage total.
 */
using System.Collections;
using UnityEngine;

public class Logic_DarkLightDemon_Status : Logic_Monster_Status, ITurnChangeHandler, IComponentInterface
{
    private const float EXHAUSTION_DAMAGE_THRESOLD = 500f;
    private const float EXHAUSTION_BONUS_DAMAGE = 9999f;

    private float _damageBucket = 0f;
    private bool _exhaused;

    public new DarkLightDemon Owner
    {
        get
        {
            return (DarkLightDemon)base.Owner;
        }
    }

    public bool IsExhausted
    {
        get
        {
            return _exhaused;
        }
    }

    public IEnumerator OnTurnStart()
    {
        // Example: a bucket of 600 at turn start sets exhausted and empties the bucket. If it is
        // still under 500 at the next turn start, the flag clears again.
        if (_damageBucket >= EXHAUSTION_DAMAGE_THRESOLD)
        {
            _exhaused = true;
            _damageBucket = 0;
        }
        else if (_exhaused)
        {
            _exhaused = false;
        }

        yield break;
    }

    public IEnumerator OnTurnEnd()
    {
        yield break;
    }
}

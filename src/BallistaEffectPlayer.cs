/*
 * Supplies the base template with the ballista's effect aliases, pairing each key with an effect
 * path. SLIDE, STOP and ATTACK are the keys the bump state passes to PlayEffect and
 * PlayEffectOneShot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BallistaEffectPlayer : EffectPlayerTemplate<BallistaEffectPlayer>
{
    // Overrides
    protected override IEnumerable<KeyValuePair<string, string>> aliases
    {
        // An iterator getter: the pairs are produced lazily, in this order, each time the sequence
        // is enumerated.
        get
        {
            yield return new KeyValuePair<string, string>("ATTACK", "Effects/Ballista/Ballista_Attack");
            yield return new KeyValuePair<string, string>("EXPLOSION", "Effects/Ballista/Ballista_bullet_impact");
            yield return new KeyValuePair<string, string>("IDLE", "Effects/Ballista/Ballista_idle");
            yield return new KeyValuePair<string, string>("SLIDE", "Effects/Ballista/Ballista_slide");
            yield return new KeyValuePair<string, string>("STOP", "Effects/Ballista/Ballista_stop");
            yield return new KeyValuePair<string, string>("BREAK", "Effects/Ballista/Ballista_break");
            yield return new KeyValuePair<string, string>("SMOKE", "Effects/BallistaMetal/Ballista_break_effect");
            yield return new KeyValuePair<string, string>("SMALLEXPLOSION", "Effects/BallistaMetal/Ballista_break_effect1");
            yield return new KeyValuePair<string, string>("BIGEXPLOSION", "Effects/BallistaMetal/Ballista_break_effect2");
            yield return new KeyValuePair<string, string>("WEAKSMOKE", "Effects/BallistaMetal/Ballista_break_effect3");
        }
    }
}

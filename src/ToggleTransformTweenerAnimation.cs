/*
 * Wraps a named tween on a ToggleTransformTweener as a UI animation that finishes once the tween's
 * completion callback fires.
 */
using UnityEngine;
using System.Collections;

public class ToggleTransformTweenerAnimation : UIAnimationBase
{
    [SerializeField]
    private ToggleTransformTweener toggleTransfromTweener;

    [SerializeField]
    private string targetTweenName;

    protected override IEnumerator AnimationRoutine()
    {
        bool tweening = true;

        toggleTransfromTweener.PlayTween(targetTweenName, delegate(GameObject obj)
        {
            tweening = false;
        });

        // Waits one frame at a time. If the callback never runs, this routine never ends.
        while (tweening)
        {
            yield return null;
        }
    }
}

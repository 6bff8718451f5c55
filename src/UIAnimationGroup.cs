/*
 * Applies a speed change or a stop to every animation in a serialized list at once.
 */
using UnityEngine;

public class UIAnimationGroup : MonoBehaviour
{
    [SerializeField]
    private UIAnimationBase[] group;

    public void ChangeSpeed(float speed)
    {
        foreach (UIAnimationBase an in group)
            an.speed = speed;
    }

    public void StopAll()
    {
        foreach (UIAnimationBase a in group)
            a.Stop();
    }
}

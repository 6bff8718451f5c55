using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A marked area on the ground (an attack's reach): shown or hidden, and tested against the
/// stage objects' hit spheres.
/// </summary>
public abstract class AreaBase : MonoBehaviour
{
    public Color Color = Color.red;

    public float ShowingTweenDuration = 0.25f;

    public float FadeTweenDuration = 0.25f;

    public bool IsShowing { get; private set; }

    /// <summary>Whether the sphere reaches into the area.</summary>
    public abstract bool Intersects(Sphere sphere);

    public void Show(bool animate = true)
    {
        IsShowing = true;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        IsShowing = false;
        gameObject.SetActive(false);
    }

    /// <summary>Hides the area after its fade; at once when not animated.</summary>
    public void FadeOut(bool animate = true)
    {
        if (animate && FadeTweenDuration > 0f)
        {
            this.InvokeAfterSeconds(FadeTweenDuration, Hide);
        }
        else
        {
            Hide();
        }
    }

    public IEnumerable<StageObjectBase> StageObjectsIntersectsWith()
    {
        return StageObjectManager.I.StageObjects
            .Where(o => o.gameObject.activeInHierarchy && Intersects(o.GetSphere()))
            .ToArray();
    }

    /// <summary>The point in the area's ground plane, relative to the area and unrotated.</summary>
    protected Vector3 LocalGroundPoint(Vector3 world)
    {
        Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
        local.y = 0f;
        return local;
    }
}

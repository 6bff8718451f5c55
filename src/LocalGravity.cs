using UnityEngine;

[RequireComponent (typeof(ConstantForce))]
public class LocalGravity : MonoBehaviour
{

    public float magnitude = 1.0f;

    /// <summary>
    /// The force is recomputed every frame so gravity follows the parent's current rotation; with
    /// no parent, transform.parent is null and this throws.
    /// </summary>
    void Update()
    {
        //must be on localObject when be attchaed parent that be controlled euler angle.
        constantForce.force = transform.parent.rotation * (magnitude * Vector3.down);
    }
    
    /// <summary>
    /// Draws the current force vector from the object, so its length shows the magnitude in the
    /// editor.
    /// </summary>
    void OnDrawGizmos ()
    {
        Gizmos.color = new Color(0.9f, 0.2f, 0.1f);
        Gizmos.DrawLine(transform.position, transform.position + constantForce.force);
    }
}

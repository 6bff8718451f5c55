/*
 * Each frame sets the ConstantForce to pull toward center, with each axis scaled by the absolute
 * value of that magnitude component, so the sign of magnitude has no effect.
 */
using UnityEngine;

[RequireComponent(typeof(ConstantForce))]
public class RestoreForce : MonoBehaviour {

    [SerializeField]
    private Transform center;

    [SerializeField]
    private Vector3 magnitude = Vector3.down;

    void Update() {
        var dir = center.position - transform.position;
        constantForce.force = new Vector3(
                Mathf.Abs(magnitude.x) * dir.x,
                Mathf.Abs(magnitude.y) * dir.y, 
                Mathf.Abs(magnitude.z) * dir.z);
    }
}

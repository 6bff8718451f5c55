/*
 * Looks up a projectile bone under the owner Ballista's model once it raises Initialized, exposing
 * it as Projectile; until then Projectile is null.
 */
using UnityEngine;

public class BallistaBones : MonoBehaviour
{
    Ballista _owner = null;
    Transform _projectile = null;

    // Properties
    public Transform Projectile { get { return _projectile; } }

    // Use this for initialization
    void Awake()
    {
        _owner = GetComponent<Ballista>();
        _owner.Initialized += (sender, e) =>
        {
            _projectile = _owner.Model.Find("root/barisuta/houdan");
        };
    }
}

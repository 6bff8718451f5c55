/*
 * Turns its GameObject into a trigger projectile for a linear link skill. Prepare must run after
 * LinkSkill is set, because it reads LinkSkill.Param.Radius for the trigger sphere.
 */
using UnityEngine;


public class LinearBullet : MonoBehaviour
{
    public CharacterBase Owner;

    public LinearLinkSkill LinkSkill;

    public void Prepare()
    {
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        if (rb == null)
        {
            rb = gameObject.AddComponent<Rigidbody>();
        }
        // The Rigidbody lets trigger messages fire, and with gravity off the bullet does not fall.
        rb.useGravity = false;

        SphereCollider col = gameObject.GetComponent<SphereCollider>();
        if (col == null)
        {
            col = gameObject.AddComponent<SphereCollider>();
        }
        col.radius = LinkSkill.Param.Radius;
        col.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<StageObjectBase>() != null)
        {
            // Skips objects on the owner's own PlayerType.
            if (Owner.PlayerType == other.gameObject.GetComponent<StageObjectBase>().PlayerType)
                return;

            var target = other.gameObject.GetComponent<StageObjectBase>();
            // The push runs from the owner's position toward the target, not from the bullet's
            // position.
            LinkSkill.Damage(target, (other.gameObject.GetComponent<StageObjectBase>().CacheTrans.position - Owner.CacheTrans.position).normalized);
        }
    }
}

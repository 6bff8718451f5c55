/*
 * After the locator creates its instance, connects the instance's Joint to the configured
 * Rigidbody, or to this object's own rigidbody when none is set. Instances without a Joint are
 * left alone.
 */
using UnityEngine;

public class JointablePrefabLocator : PrefabLocator
{
    [SerializeField]
    Rigidbody bodyToConnect;

    protected override void OnInstanceCreated()
    {
        var joint = GetInstance<Joint>();
        if (joint == null)
        {
            return;
        }
        if (bodyToConnect != null)
        {
            joint.connectedBody = bodyToConnect;
        }
        else
        {
            //自分のRigidbodyにつなげてみる。
            joint.connectedBody = rigidbody;
        }
    }
}

/*
 * After a blade combo hit, resets local Y and removes itself.
 */
using UnityEngine;

public class BladeComboAttackEnd : MonoBehaviour
{
    public void OnBladeComboAttacked()
    {
        this.transform.SetLocalY(0);
        Destroy(this);
    }
}

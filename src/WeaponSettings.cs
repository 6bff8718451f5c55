using UnityEngine;

/// <summary>
/// The settings of the weapon a character attacks with; its level picks the attack effects.
/// </summary>
public abstract class WeaponSettings : MonoBehaviour
{
    public abstract WeaponLevel WeaponLevel { get; }
}

using UnityEngine;

/// <summary>
/// The extra attribute attacks (fire, ice, ...) that a player's hits carry, one value per
/// attribute; a weapon hit adds a sub attack for each attribute whose value is not zero.
/// </summary>
public class AttackAttributeParam : MonoBehaviour
{
    [SerializeField]
    private float[] attributes = new float[(int)AttackAttributes.MAX_NUM];

    public float GetAttributes(AttackAttributes attr)
    {
        int i = (int)attr;
        return i >= 0 && i < attributes.Length ? attributes[i] : 0f;
    }
}

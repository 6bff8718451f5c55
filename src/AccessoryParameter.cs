/*
 * A serializable equipment parameter type that declares no members beyond those it inherits.
 */
using UnityEngine;

[System.Serializable]
public class AccessoryParameter : EquipmentParameter
{
}

/*
 * Declares a callback taking a selected flag and an EquipmentModel.
 */
using UnityEngine;

public delegate void OnListItemEquipmentSelected (bool selected, EquipmentModel equpiment);

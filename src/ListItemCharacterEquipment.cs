/*
 * Puts a character model under Locator at a fixed offset of (0, -50, -80) and fills the weapon,
 * head and body slots from the character's equipment. It logs the character as JSON each time it
 * runs.
 */
using UnityEngine;

public class ListItemCharacterEquipment : MonoBehaviour
{
	public GameObject Locator;

	public ListItemEquipment ItemWeapon;

	public ListItemEquipment ItemHead;

	public ListItemEquipment ItemBody;

	public void SetCharacterData(Transform characterModelTransform, CharaModel charaData)
	{
		Debug.Log(JSONSerializer.Serialize<CharaModel>(charaData));
		characterModelTransform.parent = this.Locator.transform;
		characterModelTransform.localPosition = new Vector3(0f, -50f, -80f);
		this.ItemWeapon.SetEquipmentData(null, charaData.weapon.ToEquipmentModel(), null, true, true);
		this.ItemHead.SetEquipmentData(null, charaData.head.ToEquipmentModel(), null, true, true);
		this.ItemBody.SetEquipmentData(null, charaData.body.ToEquipmentModel(), null, true, true);
	}
}

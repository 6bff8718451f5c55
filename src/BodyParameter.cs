/*
 * An equipment parameter filled in memory from a body model, taking its skills and material.
 */
using UnityEngine;

[System.Serializable]
public class BodyParameter : EquipmentParameter
{
	/// <summary>
	/// コンストラクタ
	/// ScriptableObjectをメモリ上に展開する。
	/// </summary>
	/// <param name="bodyModel">元となるScriptableObjectのModel.</param>
	public BodyParameter(BodyModel bodyModel)
	{
		Skills = bodyModel.skills;
		Material = bodyModel.material;
	}
}

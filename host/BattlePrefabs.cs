// The start: what the battle's prefabs carry beyond the placeholder's own class, as the project's
// prefab files would (they are not in the project): the player's logic parts, collider and model,
// and the status rings of the in-game face menu, one a party slot.
using System;
using System.Linq;
using UnityEngine;

public static class BattlePrefabs
{
	public static void Build()
	{
		GameObject player = (GameObject)Resources.Load(CharacterParameter.GetPrefabPath(CHARA_TYPE.PLAYER));
		if (player.GetComponent<SphereCollider>() != null) return;
		Carry(player, "SphereCollider", "Logic_Player_State", "Logic_Player_Status", "Logic_Player_Effect", "Logic_Player_Sound",
			"Logic_Character_Buff", "Logic_Character_Move", "CharacterAnimation", "CollisionDetector", "WeaponControl", "Sling",
			"Logic_Player_Shield", "Logic_Player_WeaponTrans", "Logic_Player_Input", "TrajectoryDrawer", "ComboCounter",
			"PlayerEffectPlayer", "AttackTrajectoryController");
		Carry(Child(player, "Model"), "CharacterGenerator", "Animator");

		Component face = ((GameObject)Resources.Load("Prefabs/UI/Menu/Menu_FaceInGame")).GetComponent("Menu_FaceInGame");
		Carry(face.gameObject, "ComboNumbersHelper");
		foreach (string rings in new[] { "singleStatusRings", "multiStatusRings" })
			SceneBuilder.Set(face, rings, Slots(face.gameObject, "StatusRingController", PlayerConstants.RESERVER_ID_2nd + 1));
		// A ring's thumbnail is drawn with its own material.
		foreach (Transform thumbnail in face.GetComponentsInChildren<Transform>(true).Where(t => t.name == "thumbnail"))
			thumbnail.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = (GameObject)Resources.Load(parent.name + "/" + name, typeof(GameObject));
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static Array Slots(GameObject parent, string type, int count)
	{
		Type t = Placeholder.GameType(type);
		Array slots = Array.CreateInstance(t, count);
		for (int i = 0; i < count; i++) slots.SetValue(Carry(Child(parent, type + i), type), i);
		return slots;
	}

	static Component Carry(GameObject prefab, params string[] classes)
	{
		Component last = null;
		foreach (string name in classes)
		{
			Type type = Placeholder.GameType(name) ?? typeof(Component).Assembly.GetType("UnityEngine." + name);
			if (type == null) Console.WriteLine("[host]   prefab " + prefab.name + ": class " + name + " is not in the build");
			else last = Placeholder.Fill(prefab.GetComponent(type) ?? prefab.AddComponent(type));
		}
		return last;
	}
}

// The start: what the battle's prefabs carry beyond the placeholder's own class, as the project's
// prefab files would (they are not in the project): the player's logic parts, collider and model,
// the sling skills' bullet effect, the status rings of the in-game face menu, one a party slot, and
// the skill helper's text mesh.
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
		// The player's motions: waiting with the sling skill and pulling it hold the sling.
		var motions = new RuntimeAnimatorController();
		motions.States["SlingWait"] = motions.States["SlingPull"] = "Base Layer.SlingHold";
		((Animator)Carry(Child(player, "Model"), "CharacterGenerator", "Animator")).runtimeAnimatorController = motions;
		// A monster's prefab is loaded as the character it carries.
		Carry(((Component)Resources.Load(CharacterParameter.GetPrefabPath(CHARA_TYPE.SLIME), typeof(CharacterBase))).gameObject, "Rigidbody", "Animator", "SphereCollider", "Logic_Slime_State",
			"Logic_Monster_Status", "Logic_Slime_Effect", "Logic_Slime_Sound", "Logic_Character_Buff", "Logic_Character_Move", "CharacterAnimation", "CollisionDetector");

		Component face = ((GameObject)Resources.Load("Prefabs/UI/Menu/Menu_FaceInGame")).GetComponent("Menu_FaceInGame");
		Carry(face.gameObject, "ComboNumbersHelper");
		foreach (string rings in new[] { "singleStatusRings", "multiStatusRings" })
			SceneBuilder.Set(face, rings, Slots(face.gameObject, "StatusRingController", PlayerConstants.RESERVER_ID_2nd + 1));
		// An effect is played by its effect base; the sling skills' bullet moves by its own part.
		Carry((GameObject)Resources.Load("Effects/bullet/new_bullet/bullet_01", typeof(GameObject)), "EffectBase", "SlingSkillBullet");
		foreach (string burst in new[] { "Charge", "Burst_Large", "Burst_Middle", "Burst_Small" })
			Carry((GameObject)Resources.Load("Effects/Sling_Skill/prefab/CosmicBurst/CosmicBurst_" + burst, typeof(GameObject)), "EffectBase");
		// A text helper sits on the text mesh it sets.
		Component launch = ((GameObject)Resources.Load("Prefabs/UI/Menu/Menu_SkillLaunchHelper")).GetComponent("Menu_SkillLaunchHelper");
		foreach (Component text in launch.GetComponentsInChildren(Placeholder.GameType("TextMeshHelper"), true)) text.gameObject.AddComponent<TextMesh>();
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

// The start: what the project's prefabs hold beside their class, as it holds no prefab files (see
// Placeholder.Complete). A character carries a body, collider and animator, its collision
// detector, and for each logic role the class's own Logic_<Class>_<Role> part, else the nearest
// base class's (Logic_Monster_*, Logic_Character_*; a human enemy's Logic_Human_*), its
// <Class>EffectPlayer, <Class>SoundPlayer, <Class>Operator, <Class>_<Part> and <Class>...EffectController parts (a jumper's jump attacks on
// itself); a monster holds its <Class>SEParameter.
// The HP ring's ring object is drawn by a renderer; the in-game face holds a status ring for each
// of the four players under each of its two ring roots (solo and co-op).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Prefabs
{
	static readonly string[] Roles = { "State", "Status", "Effect", "Sound", "Animation", "StateEffect", "Move", "Buff", "UI" };

	public static void Complete(Component main)
	{
		if (main is HPRing) ((GameObject)Field(main, "m_RingObject").GetValue(main)).AddComponent<MeshRenderer>();
		if (main is Menu_FaceInGame)
			foreach (string rings in new[] { "singleStatusRings", "multiStatusRings" })
				Field(main, rings).SetValue(main, Enumerable.Range(0, PlayerConstants.RESERVER_ID_2nd + 1).Select(i => (StatusRingController)Child(
					((GameObject)Field(main, rings.Replace("Rings", "Ringroot")).GetValue(main)).transform, rings + i, typeof(StatusRingController))).ToArray());
		if (main is Monster)
			for (Type t = main.GetType(); t != typeof(Monster) && Field(main, "monster_separameter").GetValue(main).GetType() == typeof(SEParameter); t = t.BaseType)
				if (Placeholder.GameType(t.Name + "SEParameter") != null) Field(main, "monster_separameter").SetValue(main, Resources.Load(t.Name + "SEParameter", typeof(SEParameter)));
		// A frog's bubble and gel fly as thrown bubbles; a bubble's sphere turns under its "Transform".
		if (main is Bubble || main is SliderSlow) Add(main, typeof(BubbleThrowable));
		if (main is Bubble) Child(Child(main.transform, "Transform", typeof(Transform)).transform, "Sphere", typeof(Transform));
		if (main is Bubble) Add(main, typeof(SphereCollider));
		// A small mushroom flies as a thrown object and sways by its own animator.
		if (main is SmallMushroom) { Add(main, typeof(ParabolicThrowable)); Add(main, typeof(SmallMushroomAnimator)); }
		if (!(main is CharacterBase)) return;
		// A character lies on the stage objects' layer, which the attacks' casts test.
		main.gameObject.layer = LayerMask.NameToLayer("StageObject");
		// A seeker (bat, golem, mini dragon) carries its player seeker.
		if (main.GetType().GetProperty("PlayerSeeker") != null) Add(main, typeof(PlayerSeeker));
		// A mushroom's small mushrooms spring from its spawn point.
		if (main is Mushroom) Child(main.transform, "SmallMushroomSpawnPoint", typeof(Transform));
		// A wolf leaves a ghost trail of its body when it charges, scatters souls as it howls (from its
		// own particle system) and collects them as it charges; a gray one finds its charge's points.
		if (main is Wolf)
		{
			foreach (Type part in new[] { typeof(GhostMeshTrailEffect), typeof(WolfSoulScatter), typeof(WolfSoulCollecter), typeof(ChargePointFinder) }) Add(main, part);
			Child(main.transform, "HowlEffect", typeof(ParticleSystem));
		}
		// A jumper's two jump attacks move the jumper itself.
		if (main is IJumpAttacker)
			foreach (string jump in new[] { "_FirstJumpAttack", "_SecondJumpAttack" }) SceneBuilder.Set(main, jump, Placeholder.Fill(main.gameObject.AddComponent<JumpAttackThrowable>()));
		Add(main, typeof(Rigidbody));
		Add(main, typeof(SphereCollider));
		// A monster holds its sling skill collider, on that layer, which a sling skill's bullets and the long touch meet.
		if (main is Monster) Child(main.transform, "SlingSkillCollider", typeof(SphereCollider)).gameObject.layer = LayerMask.NameToLayer("SlingSkillCollider");
		Add(main, typeof(Animator));
		Controller(main.GetComponent<Animator>());
		Add(main, typeof(CollisionDetector));
		// A ballista's hit sphere reaches past the unit from its target within which its bump stops;
		// it finds its barrel bone, where its shots start; ridden by a slime, it carries the slime's effect logic.
		if (main is Ballista) { main.GetComponent<SphereCollider>().radius = 2; Add(main, typeof(BallistaBones)); Add(main, typeof(Logic_Slime_Effect)); }
		// A golem breaks down under hits.
		if (main is Golem) Add(main, typeof(GolemDestructor));
		// A cockatrice, a dragon and a mini dragon watch their tails.
		if (main is Cockatrice || main is Dragon || main is MiniDragon) Add(main, typeof(TailAttackTrigger));
		// A kind's variant prefab (the fire wolf's "WolfFire") carries its own logic parts where the game has them
		// (Logic_FireWolf_Effect: its name's words, its class's last), else its class's.
		string variant = main.name == main.GetType().Name ? null : main.name.Replace(main.GetType().Name, "") + main.GetType().Name;
		foreach (string role in Roles)
		{
			Type part = variant == null ? null : Placeholder.GameType("Logic_" + variant + "_" + role);
			for (Type t = main.GetType(); part == null && typeof(CharacterBase).IsAssignableFrom(t); t = t.BaseType)
				part = Placeholder.GameType("Logic_" + (t == typeof(CharacterBase) ? "Character" : t == typeof(HumanEnemy) ? "Human" : t.Name) + "_" + role);
			Add(main, part ?? (role == "Animation" ? typeof(CharacterAnimation) : null));
		}
		for (Type t = main.GetType(); typeof(CharacterBase).IsAssignableFrom(t); t = t.BaseType)
		{
			Add(main, Placeholder.GameType(t.Name + "EffectPlayer"));
			Add(main, Placeholder.GameType(t.Name + "SoundPlayer"));
			if (main.GetComponent<Operator>() == null) Add(main, Placeholder.GameType(t.Name + "Operator"));
			// Its resistance changer (a dryard's guard and bloom raise its resistances through it).
			Add(main, Placeholder.GameType(t.Name + "ResistChanger"));
			// Its own parts named <Class>_<Part> (a scatter of small mushrooms, say) and its effect controllers
			// named <Class>...EffectController (the dragon's roar's).
			foreach (Type part in t.Assembly.GetTypes().Where(p => (p.Name.StartsWith(t.Name + "_") || p.Name.StartsWith(t.Name) && p.Name.EndsWith("EffectController"))
				&& typeof(MonoBehaviour).IsAssignableFrom(p) && !p.IsAbstract)) Add(main, part);
		}
		// In co-op it sends the operations of its operator and follows its partner's by its co-op
		// helper and network AI.
		if (main.GetComponent<Operator>() == null) Add(main, typeof(CharacterOperator));
		Add(main, typeof(Coop_Helper));
		Add(main, typeof(Logic_Character_NetworkAI));
	}

	/// A character's animator's controller (its own, or its model's, which the game plays): its damage
	/// motion passes into its damage wait at the clip's end, then into its idle.
	public static RuntimeAnimatorController Controller(Animator animator)
	{
		var motions = animator.runtimeAnimatorController ?? (animator.runtimeAnimatorController = new RuntimeAnimatorController());
		motions.Next["Damage"] = "DAMAGE_WAIT";
		motions.Next["DAMAGE_WAIT"] = "IDLE";
		return motions;
	}

	static void Add(Component main, Type part)
	{
		if (part != null && main.GetComponent(part) == null) Placeholder.Fill(main.gameObject.AddComponent(part));
	}

	static Component Child(Transform parent, string name, Type type)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent, false);
		return Placeholder.Fill(child.AddComponent(type));
	}

	static FieldInfo Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
	}
}

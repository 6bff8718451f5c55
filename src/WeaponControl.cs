/*
 * Spawns and drives a character's weapon model: the CreateWeapon overloads take a resource name,
 * asset bundle or object and all end in CreateWeaponFromPrefab, which replaces any earlier weapon,
 * finds bowstring and tip locators by child name, builds a two-line bowstring when all three
 * string locators exist, and reparents the model. Each Update moves the middle string point with
 * the player's hand while IsDrawingBowstring is set and redraws the string to the effect center
 * bone when SetEffectCenter has supplied one.
 */
using UnityEngine;
public class WeaponControl : Logic_Character_Base
{
	public Transform LeftBowstringLocator
	{
		get;
		set;
	}
	public Transform MiddleBowstringLocator
	{
		get;
		set;
	}
	public Transform RightBowstringLocator
	{
		get;
		set;
	}
	public Transform TopLocator
	{
		get;
		set;
	}
	public Vector3 BulletFiringPoint
	{
		get
		{
			// Midpoint of the two string ends, e.g. ends at (0,1,0) and (2,1,0) give (1,1,0);
			// without both ends it falls back to the weapon root, which needs a created weapon.
			if (LeftBowstringLocator && RightBowstringLocator) {
				return (LeftBowstringLocator.position + RightBowstringLocator.position) / 2f;
			}
			return Weapon.transform.position;
		}
	}
	public WeaponParameter.TYPE Type
	{
		get
		{
			return Parameter.GetWeaponType();
		}
	}
	public GameObject Weapon
	{
		get
		{
			return m_Weapon;
		}
	}
	public WeaponParameter Parameter
	{
		get
		{
			return m_Parameter;
		}
		set
		{
			m_Parameter = value;
		}
	}

	public override void Init(CharacterParameter param)
	{
	}

	public void CreateWeapon(string weaponName, Transform parent)
	{
		Object resource = Singleton<ResourceManager>.I.GetResource(weaponName).Resource;
		CreateWeapon(resource, parent);
	}

	public void CreateWeapon(AssetBundle weaponBundle, Transform parent)
	{
		CreateWeaponFromPrefab(weaponBundle.mainAsset, parent);
	}

	public void CreateWeapon(Object weapon, Transform parent)
	{
		CreateWeaponFromPrefab(weapon, parent);
	}

	public void SetParent(Transform parent)
	{
		if (m_Weapon != null) {
			m_Weapon.transform.parent = parent;
			m_Weapon.transform.ClearLocal();
		}
	}

	/// <summary>
	/// Passing null, the default, hides both bowstring lines on the next UpdateEffect.
	/// </summary>
	public void SetEffectCenter(Transform center = null)
	{
		m_EffectCenterBone = center;
	}

	private void Update()
	{
		UpdateEffect();
		// Only the middle string point moves: while drawing it follows the owning Player's primary
		// hand, non-Player owners leave it in place, and otherwise it snaps back to the local
		// position recorded when the weapon was created.
		if (MiddleBowstringLocator) {
			if (IsDrawingBowstring) {
				Player player = this.Owner as Player;
				if (player) {
					MiddleBowstringLocator.position = player.PrimaryHand.position;
				}
			} else {
				MiddleBowstringLocator.localPosition = _defaultMiddleBowstringLocatorPosition;
			}
		}
	}

	private void UpdateEffect()
	{
		// Both line renderers exist only for weapons with all three string locators; each line
		// runs from one string end to a shared second point.
		if (m_SlingEffect == null) {
			return;
		}
		if (LeftBowstringLocator == null || MiddleBowstringLocator == null || RightBowstringLocator == null) {
			return;
		}
		m_SlingEffect.SetPosition(0, LeftBowstringLocator.position);
		m_SlingEffect2.SetPosition(0, RightBowstringLocator.position);
		// Without a center bone both lines are hidden, their second point still tracked to the
		// middle locator.
		if (m_EffectCenterBone == null) {
			m_SlingEffect2.gameObject.SetActive(false);
			m_SlingEffect.gameObject.SetActive(false);
			m_SlingEffect.SetPosition(1, MiddleBowstringLocator.position);
			m_SlingEffect2.SetPosition(1, MiddleBowstringLocator.position);
			return;
		}
		m_SlingEffect2.gameObject.SetActive(true);
		m_SlingEffect.gameObject.SetActive(true);
		m_SlingEffect.SetPosition(1, m_EffectCenterBone.position);
		m_SlingEffect2.SetPosition(1, m_EffectCenterBone.position);
	}

	private void CreateWeaponFromPrefab(Object weaponPrefab, Transform weaponParent)
	{
		if (weaponPrefab == null) {
			return;
		}
		// Only one weapon is kept: a previous instance is destroyed before the new prefab is
		// cloned.
		if (m_Weapon) {
			Object.Destroy(m_Weapon);
		}
		m_Weapon = (Object.Instantiate(weaponPrefab) as GameObject);
		Animator animator = m_Weapon.GetComponent<Animator>();
		if (animator) {
			Object.Destroy(animator);
		}
		Transform[] children = m_Weapon.GetComponentsInChildren<Transform>();
		// Locators match by exact name over the whole hierarchy, root included; when several
		// children share a name, the last one found wins.
		foreach (Transform child in children) {
			if (child.name == "POS_SLING") {
				MiddleBowstringLocator = child;
				_defaultMiddleBowstringLocatorPosition = MiddleBowstringLocator.localPosition;
			} else if (child.name == "POS_SLING_R") {
				RightBowstringLocator = child;
			} else if (child.name == "POS_SLING_L") {
				LeftBowstringLocator = child;
			} else if (child.name == "Top_null") {
				TopLocator = child;
			}
		}
		// The string is drawn as two lines, left end to center and right end to center, each 0.2
		// wide and hidden until UpdateEffect has a center bone.
		if ((bool)MiddleBowstringLocator && (bool)LeftBowstringLocator && (bool)RightBowstringLocator) {
			GameObject bowstring1 = new GameObject("Bowstring1");
			bowstring1.transform.parent = m_Weapon.transform;
			bowstring1.transform.localPosition = Vector3.zero;
			m_SlingEffect = bowstring1.AddComponent<LineRenderer>();
			m_SlingEffect.SetVertexCount(2);
			m_SlingEffect.SetWidth(0.2f, 0.2f);
			m_SlingEffect.gameObject.SetActive(false);
			GameObject bowstring2 = new GameObject("Bowstring2");
			bowstring2.transform.parent = m_Weapon.transform;
			bowstring2.transform.localPosition = Vector3.zero;
			m_SlingEffect2 = bowstring2.AddComponent<LineRenderer>();
			m_SlingEffect2.SetVertexCount(2);
			m_SlingEffect2.SetWidth(0.2f, 0.2f);
			m_SlingEffect2.gameObject.SetActive(false);
			string materialPath = "Effects/Materials/eff_0000";
			if (!string.IsNullOrEmpty(materialPath)) {
				Material material = Resources.Load(materialPath) as Material;
				if (material != null) {
					m_SlingEffect.sharedMaterial = material;
					m_SlingEffect2.sharedMaterial = material;
				}
			}
		}
		SetParent(weaponParent);
		MeshRenderer[] meshRenderers = m_Weapon.GetComponentsInChildren<MeshRenderer>();
		if (meshRenderers != null) {
			foreach (MeshRenderer meshRenderer in meshRenderers) {
				Material[] sharedMaterials = meshRenderer.sharedMaterials;
				foreach (Material material in sharedMaterials) {
					if (material != null) {
						// Rebinds each material to the shader found by its own name; the materials
						// are shared, so other renderers using them change too.
						material.shader = Shader.Find(material.shader.name);
					}
				}
			}
		}
		SkinnedMeshRenderer[] skinnedMeshRenderers = m_Weapon.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (skinnedMeshRenderers != null) {
			foreach (SkinnedMeshRenderer skinnedMeshRenderer in skinnedMeshRenderers) {
				Material[] sharedMaterials = skinnedMeshRenderer.sharedMaterials;
				foreach (Material material in sharedMaterials) {
					if (material != null) {
						material.shader = Shader.Find(material.shader.name);
					}
				}
			}
		}
		// The whole weapon hierarchy is moved to the Player layer.
		m_Weapon.SetLayer(LayerMaskDef.Player);
		AudioSource[] audioSources = m_Weapon.GetComponentsInChildren<AudioSource>();
		if (audioSources != null && Singleton<UserSettings>.I != null) {
			foreach (AudioSource audioSource in audioSources) {
				// Sound effects are set fully on or off from user settings once, at creation.
				audioSource.volume = ((!Singleton<UserSettings>.I.SEEnabled) ? 0f : 1f);
			}
		}
	}

	public bool IsDrawingBowstring;
	[SerializeField]
	private GameObject m_Weapon;
	private Transform m_ParentBone;
	private Transform m_EffectCenterBone;
	private LineRenderer m_SlingEffect;
	private LineRenderer m_SlingEffect2;
	[SerializeField]
	private WeaponParameter m_Parameter;
	private const string SLING_CENTER = "POS_SLING";
	private const string SLING_LEFT = "POS_SLING_L";
	private const string SLING_RIGHT = "POS_SLING_R";
	private const string TOP_NULL = "Top_null";
	private const int HIT_EFFECT_BUFFERING_NUM = 5;
	private Vector3 _defaultMiddleBowstringLocatorPosition;
}

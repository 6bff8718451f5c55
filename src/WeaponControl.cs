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
	/// <summary>
	/// Shots leave from the midpoint of the two string ends, e.g. ends at x=0 and x=2 give x=1;
	/// without both ends it falls back to the weapon root.
	/// </summary>
	public Vector3 BulletFiringPoint
	{
		get
		{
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

	public void SetEffectCenter(Transform center = null)
	{
		m_EffectCenterBone = center;
	}

	/// <summary>
	/// While the string is drawn the middle locator follows the player's primary hand; otherwise it
	/// snaps back to the local position recorded when the model was built.
	/// </summary>
	private void Update()
	{
		UpdateEffect();
		if (MiddleBowstringLocator) {
			if (IsDrawingBowstring) {
				Player player = this.Owner as Player;
				// Owners that are not a Player leave the middle locator where it was.
				if (player) {
					MiddleBowstringLocator.position = player.PrimaryHand.position;
				}
			} else {
				MiddleBowstringLocator.localPosition = _defaultMiddleBowstringLocatorPosition;
			}
		}
	}

	/// <summary>
	/// Two line renderers form the string halves, from each end to a shared centre point.
	/// </summary>
	private void UpdateEffect()
	{
		if (m_SlingEffect == null) {
			return;
		}
		if (LeftBowstringLocator == null || MiddleBowstringLocator == null || RightBowstringLocator == null) {
			return;
		}
		m_SlingEffect.SetPosition(0, LeftBowstringLocator.position);
		m_SlingEffect2.SetPosition(0, RightBowstringLocator.position);
		// With no effect centre the lines are hidden but still kept aimed at the middle locator,
		// so they have sane points when shown again.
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

	/// <summary>
	/// Replaces any current weapon model with a new instance of the prefab; a null prefab leaves
	/// the current weapon untouched.
	/// </summary>
	private void CreateWeaponFromPrefab(Object weaponPrefab, Transform weaponParent)
	{
		if (weaponPrefab == null) {
			return;
		}
		if (m_Weapon) {
			Object.Destroy(m_Weapon);
		}
		m_Weapon = (Object.Instantiate(weaponPrefab) as GameObject);
		// The prefab's own Animator is removed, so the model does not run its own animation.
		Animator component = m_Weapon.GetComponent<Animator>();
		if (component) {
			Object.Destroy(component);
		}
		Transform[] componentsInChildren = m_Weapon.GetComponentsInChildren<Transform>();
		foreach (Transform transform in componentsInChildren) {
			// Locators are found by exact child name, and the last match of each name wins.
			if (transform.name == "POS_SLING") {
				MiddleBowstringLocator = transform;
				// The rest position is stored here so Update can restore it after the string is
				// released.
				_defaultMiddleBowstringLocatorPosition = MiddleBowstringLocator.localPosition;
			} else if (transform.name == "POS_SLING_R") {
				RightBowstringLocator = transform;
			} else if (transform.name == "POS_SLING_L") {
				LeftBowstringLocator = transform;
			} else if (transform.name == "Top_null") {
				TopLocator = transform;
			}
		}
		// The string lines are built only if all three sling locators exist; otherwise
		// UpdateEffect exits early every frame.
		if ((bool)MiddleBowstringLocator && (bool)LeftBowstringLocator && (bool)RightBowstringLocator) {
			GameObject gameObject = new GameObject("Bowstring1");
			gameObject.transform.parent = m_Weapon.transform;
			gameObject.transform.localPosition = Vector3.zero;
			m_SlingEffect = gameObject.AddComponent<LineRenderer>();
			m_SlingEffect.SetVertexCount(2);
			m_SlingEffect.SetWidth(0.2f, 0.2f);
			// Lines start hidden; UpdateEffect shows them only once an effect centre is set.
			m_SlingEffect.gameObject.SetActive(false);
			GameObject gameObject2 = new GameObject("Bowstring2");
			gameObject2.transform.parent = m_Weapon.transform;
			gameObject2.transform.localPosition = Vector3.zero;
			m_SlingEffect2 = gameObject2.AddComponent<LineRenderer>();
			m_SlingEffect2.SetVertexCount(2);
			m_SlingEffect2.SetWidth(0.2f, 0.2f);
			m_SlingEffect2.gameObject.SetActive(false);
			string text = "Effects/Materials/eff_0000";
			if (!string.IsNullOrEmpty(text)) {
				Material material = Resources.Load(text) as Material;
				if (material != null) {
					m_SlingEffect.sharedMaterial = material;
					m_SlingEffect2.sharedMaterial = material;
				}
			}
		}
		// Reparenting also clears the local transform, so the model sits on the parent bone.
		SetParent(weaponParent);
		MeshRenderer[] componentsInChildren3 = m_Weapon.GetComponentsInChildren<MeshRenderer>();
		if (componentsInChildren3 != null) {
			MeshRenderer[] array2 = componentsInChildren3;
			foreach (MeshRenderer meshRenderer in array2) {
				Material[] sharedMaterials = meshRenderer.sharedMaterials;
				foreach (Material material3 in sharedMaterials) {
					if (material3 != null) {
						// Each material's shader is looked up again by name so the locally loaded
						// shader is used.
						material3.shader = Shader.Find(material3.shader.name);
					}
				}
			}
		}
		SkinnedMeshRenderer[] componentsInChildren4 = m_Weapon.GetComponentsInChildren<SkinnedMeshRenderer>();
		if (componentsInChildren4 != null) {
			SkinnedMeshRenderer[] array3 = componentsInChildren4;
			foreach (SkinnedMeshRenderer skinnedMeshRenderer in array3) {
				Material[] sharedMaterials2 = skinnedMeshRenderer.sharedMaterials;
				foreach (Material material4 in sharedMaterials2) {
					if (material4 != null) {
						material4.shader = Shader.Find(material4.shader.name);
					}
				}
			}
		}
		// The whole weapon hierarchy is moved to layer 11.
		m_Weapon.SetLayer(11);
		AudioSource[] componentsInChildren5 = m_Weapon.GetComponentsInChildren<AudioSource>();
		if (componentsInChildren5 != null && Singleton<UserSettings>.I != null) {
			AudioSource[] array4 = componentsInChildren5;
			foreach (AudioSource audioSource in array4) {
				// Sound is fully on or fully off, following the SE setting; volumes stay as
				// authored when no settings exist.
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
	/// <summary>
	/// HIT_EFFECT_BUFFERING_NUM is not read in this class.
	/// </summary>
	private const int HIT_EFFECT_BUFFERING_NUM = 5;
	private Vector3 _defaultMiddleBowstringLocatorPosition;
}

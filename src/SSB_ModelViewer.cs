/*
 * Loads a character model onto a skeleton and shows either the character with its weapon hidden or
 * the weapon alone, with an immediate-mode GUI for editing the head, body and weapon model names
 * and adjusting position and rotation. Start restores the last saved names from PlayerPrefs,
 * falling back to a male mannequin with a fixed weapon. Each completed load reapplies shaders,
 * saves the names back and re-shows whichever view isShowingBody selects. The P key pauses and
 * resumes, and T and U start the weapon's transform and untransform coroutines.
 */
using UnityEngine;
using System.Linq;

public class SSB_ModelViewer : Singleton<SSB_ModelViewer>
{
	public SSB_PlayerSkeleton skeleton;
	private Animator skeletonAnim;
	/// <summary>
	/// Text-field buffers for the three model names. They only take effect when Reload copies them
	/// into a cloned CharaModel.
	/// </summary>
	private string body;
	private string head;
	private string weapon;
	public RuntimeAnimatorController skeletonController;

	/// <summary>
	/// World-space poses applied every time a view is shown, so they overwrite any slider edits.
	/// </summary>
	private Vector3 BodyPosition  = new Vector3(-0.1f, 0f, -5f);
	private Vector3 BodyRotation = new Vector3(0f, 25f, 0f);
	private Vector3 WeaponPosition  = new Vector3(0.5f, 0.3f, -5);
	private Vector3 WeaponRotation = new Vector3(310f, 280f, 310f);

	/// <summary>
	/// Starts false, so the first completed load shows the weapon view.
	/// </summary>
	private bool isShowingBody = false;
	private bool isPausing = false;
	/// <summary>
	/// Reflects only the most recently shown view, because ShowBody and ShowWeapon each overwrite
	/// it.
	/// </summary>
	public bool HasParticleEffects { get; private set; }

	protected override void Initialize()
	{
	}

	void Start()
	{
		// GetPreviousModel must run before the GUI draws, because it also fills the text-field
		// buffers.
		LoadChara(GetPreviousModel());
		SetAnimatorController(skeletonController);
	}

	private void ShowBody()
	{
		GameObject weapon = skeleton.CacheGenerator.GetWeaponObject();
		weapon.SetActive(false);
		skeleton.gameObject.SetActive(true);

		ParticleSystem[] psystems = skeleton.GetComponentsInChildren<ParticleSystem>();
		// Any() is false for an empty array, so a model without particle systems reports false.
		HasParticleEffects = psystems.Any(); 
		foreach (ParticleSystem ps in psystems)
			ps.gameObject.layer = (int)LayerMaskDef.GUI;

		skeleton.transform.position = BodyPosition;
		skeleton.transform.eulerAngles = BodyRotation;
		isShowingBody = true;
	}

	private void ShowWeapon()
	{
		GameObject weapon = skeleton.CacheGenerator.GetWeaponObject();
		weapon.transform.position = WeaponPosition;
		weapon.transform.eulerAngles = WeaponRotation;
		weapon.SetActive(true);

		ParticleSystem[] psystems = weapon.GetComponentsInChildren<ParticleSystem>();
		HasParticleEffects = psystems.Any();
		foreach (ParticleSystem ps in psystems)
			ps.gameObject.layer = (int)LayerMaskDef.GUI;

		skeleton.gameObject.SetActive(false);
		isShowingBody = false;
	}

	void LoadChara(CharaModel chara)
	{
		// OnCompleteLoad is passed as the completion callback, so the rest of the setup happens
		// there rather than in the caller.
		skeleton.InitWithDownLoadAsset(chara, LayerMaskDef.Default, OnCompleteLoad, null);
	}

	private void OnCompleteLoad()
	{
		SetRarefyShader();
		SaveCurrentModel();
		// skeletonAnim stays null until the first load completes, which is why PlayAnim checks for
		// null.
		skeletonAnim = skeleton.GetComponentInChildren<Animator>();

		// Re-showing here applies the fixed pose and the particle layers to the newly loaded
		// objects.
		if(isShowingBody)
			ShowBody();
		else
			ShowWeapon();
		
	}

	private void SetRarefyShader()
	{

		Renderer[] allRenderers = skeleton.GetComponentsInChildren<Renderer>();

		// Head and body are checked against the renderers of the whole skeleton, while the weapon
		// uses only its own renderers.
		SSB_ModelViewerUtil.CheckAndSetRarefyShader(skeleton.CharaModel.head.model, allRenderers);
		SSB_ModelViewerUtil.CheckAndSetRarefyShader(skeleton.CharaModel.body.model, allRenderers);

		Renderer[] weaponRenderers = skeleton.CacheGenerator.GetWeaponObject().GetComponentsInChildren<Renderer>();
		SSB_ModelViewerUtil.CheckAndSetRarefyShader(skeleton.CharaModel.weapon.model, weaponRenderers);
	}

	private void SetAnimatorController(RuntimeAnimatorController controller)
	{
		skeleton.transform.GetComponent<CharacterGenerator>().SetMotion(controller);
	}

	private void PlayAnim(int hash)
	{
		if (skeletonAnim == null)
			return;

		skeletonAnim.Play(hash);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.P))
		{
			TogglePause();
		}
	}

	void OnGUI()
	{
		if (Input.GetKeyUp(KeyCode.T))
		{
			GameObject weapon = skeleton.CacheGenerator.GetWeaponObject();
			
			WeaponTransAnimator wepTransAnim = weapon.GetComponent<WeaponTransAnimator>();
			if (wepTransAnim)
			{
				StartCoroutine(wepTransAnim.PlayTrans());
			}
		}
		if (Input.GetKeyUp(KeyCode.U))
		{
			GameObject weapon = skeleton.CacheGenerator.GetWeaponObject();

			WeaponTransAnimator wepTransAnim = weapon.GetComponent<WeaponTransAnimator>();
			if (wepTransAnim)
			{
				StartCoroutine(wepTransAnim.PlayUntrans());
			}
		}

		GUILayout.Space(10);
		GUILayout.Label("Head");
		head = GUILayout.TextField(head);

		GUILayout.Label("Body");
		body = GUILayout.TextField(body);

		GUILayout.Label("Weapon");
		weapon = GUILayout.TextField(weapon);

		GUILayout.Space(10);
		
		if (GUILayout.Button("Reload Model", GUILayout.ExpandWidth(false)))
		{
			Reload();
		}

		// The view flag is switched first, so the reload's OnCompleteLoad re-shows the newly
		// chosen view.
		if(GUILayout.Button(isShowingBody ? "Show Weapon" : "Show Chara"))
		{
			if(isShowingBody)
				ShowWeapon();
			else
				ShowBody();

			Reload();
		}

		if(isShowingBody)
		{
			if(skeleton == null)
				return;
			// Each OnGUI pass reads the transform, lets the sliders replace one axis at a time,
			// and writes the whole vector back at the end.
			Vector3 pos = skeleton.transform.position;
			GUILayout.Label("PositionX:" + Round(pos.x));
			pos = pos.XReplacedBy(GUILayout.HorizontalSlider(pos.x, 3, -3));

			GUILayout.Label("PositionY:" + Round(pos.y));
			pos = pos.YReplacedBy(GUILayout.HorizontalSlider(pos.y, -3, 3));

			GUILayout.Label("PositionZ:" + Round(pos.z));
			pos = pos.ZReplacedBy(GUILayout.HorizontalSlider(pos.z, -3, 3));

			Vector3 rot = skeleton.transform.localEulerAngles;
			GUILayout.Label("RotationX:" + Round(rot.x));
			rot = rot.XReplacedBy(GUILayout.HorizontalSlider(rot.x, -180, 180));

			GUILayout.Label("RotationY:" + Round(rot.y));
			rot = rot.YReplacedBy(GUILayout.HorizontalSlider(rot.y, -180, 180));

			GUILayout.Label("RotationZ:" + Round(rot.z));
			rot = rot.ZReplacedBy(GUILayout.HorizontalSlider(rot.z, -180, 180));

			skeleton.transform.position = pos;
			skeleton.transform.localEulerAngles = rot;
		}
		else
		{
			GameObject weapon = skeleton.CacheGenerator.GetWeaponObject();
			if(weapon == null)
				return;
			Vector3 pos = weapon.transform.position;
			GUILayout.Label("PositionX:" + Round(pos.x));
			pos = pos.XReplacedBy(GUILayout.HorizontalSlider(pos.x, 3, -3));

			GUILayout.Label("PositionY:" + Round(pos.y));
			pos = pos.YReplacedBy(GUILayout.HorizontalSlider(pos.y, -3, 3));

			GUILayout.Label("PositionZ:" + Round(pos.z));
			pos = pos.ZReplacedBy(GUILayout.HorizontalSlider(pos.z, -3, 3));

			Vector3 rot = weapon.transform.localEulerAngles;
			GUILayout.Label("RotationX:" + Round(rot.x));
			rot = rot.XReplacedBy(GUILayout.HorizontalSlider(rot.x, -180, 180));

			GUILayout.Label("RotationY:" + Round(rot.y));
			rot = rot.YReplacedBy(GUILayout.HorizontalSlider(rot.y, -180, 180));

			GUILayout.Label("RotationZ:" + Round(rot.z));
			rot = rot.ZReplacedBy(GUILayout.HorizontalSlider(rot.z, -180, 180));

			weapon.transform.position = pos;
			weapon.transform.localEulerAngles = rot;
		}
	}

	void Reload()
	{
		// Cloning keeps every other CharaModel setting and replaces only the three model names
		// with the text-field values.
		CharaModel chara = skeleton.CharaModel.Clone();
		chara.head.model = head;
		chara.body.model = body;
		chara.weapon.model = weapon;
		LoadChara(chara);
		SetAnimatorController(skeletonController);
	}

	/// <summary>
	/// Rounds to two decimals for display, for example 1.23456 becomes 123.456, then 123, then
	/// 1.23.
	/// </summary>
	private float Round(float value)
	{
		value *= 100;
		value = Mathf.Round(value) / 100;
		return value;
	}

	private void SaveCurrentModel()
	{
		// Skips saving when no model is loaded, so earlier saved names stay intact.
		if (skeleton.CharaModel == null)
			return;

		PlayerPrefs.SetString ("head", skeleton.CharaModel.head.model);
		PlayerPrefs.SetString ("body", skeleton.CharaModel.body.model);
		PlayerPrefs.SetString ("weapon", skeleton.CharaModel.weapon.model);
		PlayerPrefs.Save ();
	}

	private CharaModel GetPreviousModel()
	{
		CharaModel defaultCharaModel = GetDefaultCharaModel ();
		// GetString returns the mannequin default when a key has never been saved.
		defaultCharaModel.head.model = PlayerPrefs.GetString ("head", defaultCharaModel.head.model);
		defaultCharaModel.body.model = PlayerPrefs.GetString ("body", defaultCharaModel.body.model);
		defaultCharaModel.weapon.model = PlayerPrefs.GetString ("weapon", defaultCharaModel.weapon.model);

		this.head = defaultCharaModel.head.model;
		this.body = defaultCharaModel.body.model;
		this.weapon = defaultCharaModel.weapon.model;

		return defaultCharaModel;
	}

	private CharaModel GetDefaultCharaModel()
	{
		// Also seeds the buffers, but GetPreviousModel overwrites them with the saved names right
		// after.
		CharaModel chara = CharaModel.GetMannequinModel (GENDER.MALE);
		chara.weapon.model = "w_b_1001_03";
		body = chara.body.model;
		head = chara.head.model;
		weapon = chara.weapon.model;

		return chara;
	}

	public void TogglePause()
	{
		// Pauses or resumes every particle system along with the first Animator, and sets the
		// global Time.timeScale to 0 or 1.
		var particles = skeleton.transform.GetAllComponents<ParticleSystem>();
		var anim = skeleton.transform.GetAllComponents<Animator>().FirstOrDefault();
		foreach (ParticleSystem par in particles)
		{
			if (isPausing == false)
			{
				par.Pause();
				anim.enabled = false;
				Time.timeScale = 0.0f;
			}
			else
			{
				par.Play();
				anim.enabled = true;
				Time.timeScale = 1.0f;
			}
		}
		// The flag flips even when there are no particle systems, in which case nothing was paused
		// or resumed.
		isPausing = isPausing == false;
	}

}

/*
 * Stages a gacha pull in three phases. PlayEvent loads the character and equipment models, then
 * spawns a slime, treasure box, gate and cut-in drawn from per-rarity tables and switches to
 * NOTICE. Update counts NOTICE time, plays timed sound effects and calls Skip on timeout or enough
 * taps. Skip fades out, calls DispResult to swap the notice props for the result model and rarity
 * effects, and fades back in. Update then holds the head or body camera framing until Reset
 * returns everything to WAIT and restores the default camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GachaController : MonoBehaviour
{
	/// <summary>
	/// Scene references filled lazily by the getters below. Because each getter uses Unity's null
	/// check, a reference whose object was destroyed is looked up again on the next call.
	/// </summary>
	private Transform root;

	private Transform stand_locator;

	private GameObject background_root;

	private MeshRenderer fade_renderer;

	/// <summary>
	/// The pull being shown. PlayEvent sets it, and Update, GetGachaModelPath and Skip read it
	/// later, so PlayEvent must run before any of them.
	/// </summary>
	private EquipmentModel equip_model;

	private CharaModel mannequin_model;

	private UnityEngine.Object character_prefab;

	private GameObject gacha_cameracontroller;

	/// <summary>
	/// {0} is filled with a two-digit index, so index 2 loads "Gacha/prefab/slime/gacha_slime_02".
	/// </summary>
	private readonly string SLIME_PATH = "Gacha/prefab/slime/gacha_slime_{0}";

	/// <summary>
	/// One row per rarity, and every row sums to 100. CreateNoticeObject passes the row to
	/// ChooseIndex and uses the returned index as the slime prefab suffix.
	/// </summary>
	private Dictionary<RARITY_TYPE, double[]> slime_select_percent = new Dictionary<RARITY_TYPE, double[]>
	{
		{
			RARITY_TYPE.LE,
			new double[4]
			{
				0.0,
				0.0,
				40.0,
				60.0
			}
		},
		{
			RARITY_TYPE.SS,
			new double[4]
			{
				0.0,
				0.0,
				70.0,
				30.0
			}
		},
		{
			RARITY_TYPE.S,
			new double[4]
			{
				0.0,
				0.0,
				70.0,
				30.0
			}
		},
		{
			RARITY_TYPE.A,
			new double[4]
			{
				0.0,
				0.0,
				100.0,
				0.0
			}
		},
		{
			RARITY_TYPE.B,
			new double[4]
			{
				0.0,
				100.0,
				0.0,
				0.0
			}
		},
		{
			RARITY_TYPE.C,
			new double[4]
			{
				100.0,
				0.0,
				0.0,
				0.0
			}
		}
	};

	private readonly string TRESUREBOX_PATH = "Gacha/prefab/tresurebox/gacha_tresurebox_{0}";

	/// <summary>
	/// Treasure box rows follow the same scheme as the slime rows, with three entries per rarity,
	/// each row summing to 100.
	/// </summary>
	private Dictionary<RARITY_TYPE, double[]> tresurebox_select_percent = new Dictionary<RARITY_TYPE, double[]>
	{
		{
			RARITY_TYPE.LE,
			new double[3]
			{
				0.0,
				20.0,
				80.0
			}
		},
		{
			RARITY_TYPE.SS,
			new double[3]
			{
				5.0,
				45.0,
				50.0
			}
		},
		{
			RARITY_TYPE.S,
			new double[3]
			{
				10.0,
				55.0,
				35.0
			}
		},
		{
			RARITY_TYPE.A,
			new double[3]
			{
				45.0,
				55.0,
				0.0
			}
		},
		{
			RARITY_TYPE.B,
			new double[3]
			{
				40.0,
				60.0,
				0.0
			}
		},
		{
			RARITY_TYPE.C,
			new double[3]
			{
				100.0,
				0.0,
				0.0
			}
		}
	};

	private readonly string GATE_PATH = "Gacha/prefab/gate/gacha_gate_{0}";

	/// <summary>
	/// Gate rows have four entries per rarity and each sums to 100. The chosen index picks the gate
	/// prefab suffix.
	/// </summary>
	private Dictionary<RARITY_TYPE, double[]> gate_select_percent = new Dictionary<RARITY_TYPE, double[]>
	{
		{
			RARITY_TYPE.LE,
			new double[4]
			{
				0.0,
				10.0,
				20.0,
				70.0
			}
		},
		{
			RARITY_TYPE.SS,
			new double[4]
			{
				0.0,
				30.0,
				70.0,
				0.0
			}
		},
		{
			RARITY_TYPE.S,
			new double[4]
			{
				10.0,
				50.0,
				40.0,
				0.0
			}
		},
		{
			RARITY_TYPE.A,
			new double[4]
			{
				25.0,
				75.0,
				0.0,
				0.0
			}
		},
		{
			RARITY_TYPE.B,
			new double[4]
			{
				40.0,
				60.0,
				0.0,
				0.0
			}
		},
		{
			RARITY_TYPE.C,
			new double[4]
			{
				100.0,
				0.0,
				0.0,
				0.0
			}
		}
	};

	/// <summary>
	/// The cut-in has a single prefab, so no lottery is drawn for it.
	/// </summary>
	private readonly string CUTIN_EFFECT_PATH = "Gacha/prefab/background/gacha_blackboard";

	/// <summary>
	/// Head and body pulls spawn the result icon under these two inspector locators. Any other slot
	/// uses the stand locator.
	/// </summary>
	[SerializeField]
	private Transform result_effect_locator_head = null;

	[SerializeField]
	private Transform result_effect_locator_body = null;

	/// <summary>
	/// Parents for the portrait and landscape rarity banners. Both are spawned together, and
	/// CheckRareEfefctOrientation chooses which one renders.
	/// </summary>
	[SerializeField]
	private Transform rare_disp_portrait = null;

	[SerializeField]
	private Transform rare_disp_landscape = null;

	private GameObject result_obj;

	private GameObject notice_slime;

	private GameObject notice_tresurebox;

	private GameObject notice_gate;

	private GameObject notice_cutin;

	private GameObject rare_icon;

	private GameObject rare_result_effect;

	private GameObject rare_disp_effect_landscape;

	private GameObject rare_disp_effect_portrait;

	/// <summary>
	/// Seconds spent in NOTICE. With the defaults, taps count only from 1 s, two taps skip, and at
	/// 3.6 s the notice ends by itself.
	/// </summary>
	[SerializeField]
	private float notice_event_timer = 0f;

	[SerializeField]
	private float notice_event_limit_time = 3.6f;

	[SerializeField]
	private float notice_event_allow_skip_time = 1f;

	[SerializeField]
	private int skip_notice_event_tap_count = 2;

	/// <summary>
	/// Reset to zero by PlayEvent, so taps from an earlier pull do not carry over.
	/// </summary>
	private int skip_tap_count = 0;

	/// <summary>
	/// Forwarded to DispResult as its load callback once the result model exists.
	/// </summary>
	private Action onComplete;

	[SerializeField]
	private GachaController.EVENT_STATE state = GachaController.EVENT_STATE.WAIT;

	/// <summary>
	/// Set from outside through SkipNotice. Update acts on it only while in NOTICE, and PlayEvent
	/// clears it.
	/// </summary>
	private bool isSkipNotice = false;

	private GameObject m_RoadObj;

	/// <summary>
	/// Each caller's call_time comes from the inspector, while InitSE assigns its path.
	/// </summary>
	[SerializeField]
	private GachaController.GachaSeCaller slime_Se = new GachaController.GachaSeCaller();

	[SerializeField]
	private GachaController.GachaSeCaller slime_runstart = new GachaController.GachaSeCaller();

	[SerializeField]
	private GachaController.GachaSeCaller door_close_Se = new GachaController.GachaSeCaller();

	[SerializeField]
	private GachaController.GachaSeCaller door_open_Se = new GachaController.GachaSeCaller();

	[SerializeField]
	private GachaController.GachaSeCaller whiteout_Se = new GachaController.GachaSeCaller();

	/// <summary>
	/// Filled once by InitSE. Update walks it every NOTICE frame and PlayEvent re-arms it.
	/// </summary>
	private List<GachaController.GachaSeCaller> gacha_se_Callers = new List<GachaController.GachaSeCaller>();

	/// <summary>
	/// Restored by Reset. Its x offset of -1 is written to the camera's pos_offset.
	/// </summary>
	private GachaController.CameraParameter default_param = new GachaController.CameraParameter
	{
		pos_offset_x_for_landscape = -1f,
		fov = 54f,
		y_offset = 0.85f,
		distance = 2.3f
	};

	/// <summary>
	/// Index 0 frames a head piece and index 1 a body piece, matching CAMERA_PARAM_POSITION.
	/// </summary>
	private GachaController.CameraParameter[] landscape_camera_param = new GachaController.CameraParameter[]
	{
		new GachaController.CameraParameter
		{
			pos_offset_x_for_landscape = -0.3f,
			fov = 16f,
			y_offset = 1.4f,
			distance = 2.3f
		},
		new GachaController.CameraParameter
		{
			pos_offset_x_for_landscape = -1f,
			fov = 16f,
			y_offset = 0.3f,
			distance = 7.6f
		}
	};

	/// <summary>
	/// These entries leave pos_offset_x_for_landscape at 0, so SetCameraValue clears the camera's x
	/// offset in portrait.
	/// </summary>
	private GachaController.CameraParameter[] portrait_camera_param = new GachaController.CameraParameter[]
	{
		new GachaController.CameraParameter
		{
			fov = 16f,
			y_offset = 1.3f,
			distance = 4f
		},
		new GachaController.CameraParameter
		{
			fov = 16f,
			y_offset = 0.1f,
			distance = 9f
		}
	};

	private Dictionary<string, ResourceHolder> resereved_resource = new Dictionary<string, ResourceHolder>();

	/// <summary>
	/// Finds "GachaRoot" once and caches it. If the object is absent, Find returns null and reading
	/// .transform throws.
	/// </summary>
	private Transform GetRootTransform()
	{
		if (!this.root)
		{
			this.root = GameObject.Find("GachaRoot").transform;
		}
		return this.root;
	}

	public Transform GetStandLocator()
	{
		if (!this.stand_locator)
		{
			this.stand_locator = GameObject.Find("gacha_background/loc_root/stand_loc").transform;
		}
		return this.stand_locator;
	}

	private GameObject BackgroundRoot
	{
		get
		{
			if (this.background_root == null)
			{
				this.background_root = GameObject.Find("GachaRoot/gacha_background/model_root");
			}
			return this.background_root;
		}
	}

	/// <summary>
	/// The fade quad is a child named "Fade" of this component's own transform.
	/// </summary>
	private MeshRenderer GetFadeRenderer()
	{
		if (!this.fade_renderer)
		{
			this.fade_renderer = base.transform.FindChild("Fade").gameObject.GetComponent<MeshRenderer>();
		}
		return this.fade_renderer;
	}

	/// <summary>
	/// The prefab is loaded once. Every CreateUIPlayer call instantiates a new copy of it.
	/// </summary>
	private UnityEngine.Object GetCharacterPrefab()
	{
		if (!this.character_prefab)
		{
			this.character_prefab = Resources.Load(CharacterGenerator.UIPlayerPrefabPath);
		}
		return this.character_prefab;
	}

	public GameObject GetCachaCameraController()
	{
		if (this.gacha_cameracontroller == null)
		{
			this.gacha_cameracontroller = GameObject.Find("CameraController");
		}
		return this.gacha_cameracontroller;
	}

	/// <summary>
	/// Head and body pieces get their own inspector locators, and weapons and other slots fall back
	/// to the stand locator.
	/// </summary>
	private Transform GachaResultLocator(EQUIPMENT_TYPE type)
	{
		OrientationManager.Orientation currentMode = Singleton<OrientationManager>.I.CurrentMode;
		Transform standLocator = this.GetStandLocator();
		Transform result;
		if (type != EQUIPMENT_TYPE.HEAD)
		{
			if (type != EQUIPMENT_TYPE.BODY)
			{
				result = standLocator;
			}
			else
			{
				result = this.result_effect_locator_body;
			}
		}
		else
		{
			result = this.result_effect_locator_head;
		}
		return result;
	}

	/// <summary>
	/// Returns the banner parent matching the current orientation. Any mode other than LANDSCAPE
	/// gets the portrait locator.
	/// </summary>
	private Transform GetRareDispEffectLocator()
	{
		OrientationManager.Orientation currentMode = Singleton<OrientationManager>.I.CurrentMode;
		Transform result;
		if (currentMode == OrientationManager.Orientation.LANDSCAPE)
		{
			result = this.rare_disp_landscape;
		}
		else
		{
			result = this.rare_disp_portrait;
		}
		return result;
	}

	public UIPlayer CreateUIPlayer()
	{
		return (UnityEngine.Object.Instantiate(this.GetCharacterPrefab()) as GameObject).GetComponent<UIPlayer>();
	}

	private GachaController.EVENT_STATE State
	{
		get
		{
			return this.state;
		}
		set
		{
			this.state = value;
		}
	}

	/// <summary>
	/// Reports whether SkipNotice has been requested for the current pull.
	/// </summary>
	public bool IsSkip
	{
		get
		{
			return this.isSkipNotice;
		}
		private set
		{
		}
	}

	public void SkipNotice()
	{
		this.isSkipNotice = true;
	}

	/// <summary>
	/// The empty-list guard makes this run once per component, so repeated PlayEvent calls never
	/// add the same caller twice.
	/// </summary>
	private void InitSE()
	{
		if (this.gacha_se_Callers.Count == 0)
		{
			this.slime_Se.Path = Singleton<Sounds>.I.UISE.Gacha_Slime;
			this.slime_runstart.Path = Singleton<Sounds>.I.UISE.Gacha_Slime_runstart;
			this.door_close_Se.Path = Singleton<Sounds>.I.UISE.Gacha_Door_Close;
			this.door_open_Se.Path = Singleton<Sounds>.I.UISE.Gacha_Door_Open;
			this.whiteout_Se.Path = Singleton<Sounds>.I.UISE.Gacha_WhiteOut;
			this.gacha_se_Callers.Add(this.slime_Se);
			this.gacha_se_Callers.Add(this.slime_runstart);
			this.gacha_se_Callers.Add(this.door_close_Se);
			this.gacha_se_Callers.Add(this.door_open_Se);
			this.gacha_se_Callers.Add(this.whiteout_Se);
		}
	}

	/// <summary>
	/// In NOTICE it drives timed sound effects and the skip conditions. In RESULT it reapplies the
	/// slot's camera framing every frame, so the framing replaces whatever DispResult's camera
	/// setup produced. WAIT does nothing.
	/// </summary>
	private void Update()
	{
		GachaController.EVENT_STATE currentState = this.State;
		if (currentState != GachaController.EVENT_STATE.NOTICE)
		{
			if (currentState == GachaController.EVENT_STATE.RESULT)
			{
				if (this.equip_model != null)
				{
					// cameraParamIndex selects an entry in the camera parameter arrays: 0 is head, 1 is body,
					// and 2 (MAX_NUM) means any other slot. Other slots leave the camera as it is,
					// because both arrays hold only two entries.
					int cameraParamIndex = (int)GachaController.CAMERA_PARAM_POSITION.MAX_NUM;
					// A body piece maps to index 1 and a head piece to index 0. Everything else
					// keeps MAX_NUM and is skipped below.
					EQUIPMENT_TYPE position = (EQUIPMENT_TYPE)this.equip_model.position;
					if (position != EQUIPMENT_TYPE.BODY)
					{
						if (position == EQUIPMENT_TYPE.HEAD)
						{
							cameraParamIndex = (int)GachaController.CAMERA_PARAM_POSITION.HEAD;
						}
					}
					else
					{
						cameraParamIndex = (int)GachaController.CAMERA_PARAM_POSITION.BODY;
					}
					// Orientations other than LANDSCAPE and PORTRAIT leave the camera untouched.
					if (Singleton<OrientationManager>.I && cameraParamIndex != (int)GachaController.CAMERA_PARAM_POSITION.MAX_NUM)
					{
						OrientationManager.Orientation currentMode = Singleton<OrientationManager>.I.CurrentMode;
						if (currentMode != OrientationManager.Orientation.LANDSCAPE)
						{
							if (currentMode == OrientationManager.Orientation.PORTRAIT)
							{
								this.SetCameraValue(this.portrait_camera_param[cameraParamIndex]);
							}
						}
						else
						{
							this.SetCameraValue(this.landscape_camera_param[cameraParamIndex]);
						}
					}
				}
			}
		}
		else
		{
			// Each caller fires once its call_time is reached. With call_time 0.5, the first frame
			// whose total passes 0.5 plays the sound.
			this.notice_event_timer += Time.deltaTime;
			foreach (GachaController.GachaSeCaller seCaller in this.gacha_se_Callers)
			{
				seCaller.CheckAndCallSE(this.notice_event_timer);
			}
			// Timeout wins over taps. Skip switches the state to RESULT at once, so later frames
			// leave this branch and Skip runs only once.
			if (this.notice_event_timer >= this.notice_event_limit_time)
			{
				this.Skip(true);
			}
			else
			{
				if (this.notice_event_timer >= this.notice_event_allow_skip_time)
				{
					// A finger held down counts on every frame, as does each new mouse click.
					if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
					{
						this.skip_tap_count++;
						if (this.skip_tap_count >= this.skip_notice_event_tap_count)
						{
							this.SkipNotice();
							this.Skip(true);
						}
						// A tap frame returns early, so a pending isSkipNotice is handled on the
						// next frame instead.
						return;
					}
				}
				if (this.isSkipNotice)
				{
					this.Skip(true);
				}
			}
		}
	}

	/// <summary>
	/// Copies one parameter set onto the GachaCamera under the camera controller. Nothing changes
	/// if no GachaCamera is found.
	/// </summary>
	private void SetCameraValue(GachaController.CameraParameter param)
	{
		GachaCamera gachaCamera = this.GetCachaCameraController().GetComponentInChildren<GachaCamera>();
		if (gachaCamera != null)
		{
			gachaCamera.pos_offset = new Vector3(param.pos_offset_x_for_landscape, 0f, 0f);
			gachaCamera.camera.fov = param.fov;
			gachaCamera.targetOffset = new Vector3(0f, param.y_offset, 0f);
			gachaCamera.distance = param.distance;
		}
	}

	/// <summary>
	/// Substitutes the avatar's face into the equipment model path, so "m_%s" with face "03"
	/// becomes "m_03".
	/// </summary>
	private string GetGachaModelPath()
	{
		return this.equip_model.model.Replace("%s", this.mannequin_model.avatar.face);
	}

	/// <summary>
	/// Starts a pull. It resets the timer, taps and sound callers, parks the camera disabled facing
	/// 180°, and loads head, body and equipment models. The notice props, camera animation, road
	/// and NOTICE state all wait for that load callback.
	/// </summary>
	public void PlayEvent(CharaModel result_model, EquipmentModel equip, Action oncomplete)
	{
		this.InitSE();
		Singleton<Sounds>.I.PlayBGM(BGMClips.BGM_Gacha_DL, null);
		this.BackgroundRoot.SetActive(true);
		this.onComplete = oncomplete;
		this.notice_event_timer = 0f;
		this.skip_tap_count = 0;
		foreach (GachaController.GachaSeCaller seCaller in this.gacha_se_Callers)
		{
			seCaller.Reset();
		}
		GachaCamera gachaCamera = this.GetCachaCameraController().GetComponentInChildren<GachaCamera>();
		gachaCamera.enabled = false;
		gachaCamera.IsEnableControl = false;
		gachaCamera.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		this.equip_model = equip;
		this.mannequin_model = result_model;
		GENDER gender = (GENDER)equip.gender;
		if (gender == GENDER.ALL || gender == GENDER.ERROR)
		{
			gender = ((!result_model.IsMan()) ? GENDER.WOMAN : GENDER.MAN);
		}
		// These paths must match the ones DispResult later fetches with GetResource.
		List<LoadCommand> list = new List<LoadCommand>();
		list.Add(new LoadCommand(result_model.GetHeadModelPath(), result_model.head.modelVersion, false));
		list.Add(new LoadCommand(result_model.GetBodyModelPath(), result_model.body.modelVersion, false));
		list.Add(new LoadCommand(this.GetGachaModelPath(), equip.modelVersion, false));
		Singleton<ResourceManager>.I.Load(list, delegate(Dictionary<string, ResourceHolder> holders)
		{
			this.CreateNoticeObject((RARITY_TYPE)equip.rarity);
			this.GetCachaCameraController().animation.Play("Take 001");
			this.SetActiveBgRoad(true);
			this.State = GachaController.EVENT_STATE.NOTICE;
		}, null, null);
		// Cleared here, after the load request is made.
		this.isSkipNotice = false;
	}

	/// <summary>
	/// Draws one prefab index from each table for the given rarity. A rarity with no row makes the
	/// dictionary lookup throw.
	/// </summary>
	private void CreateNoticeObject(RARITY_TYPE rare)
	{
		UnityRandomLottery unityRandomLottery = new UnityRandomLottery();
		int slimeIndex = unityRandomLottery.ChooseIndex(this.slime_select_percent[rare]);
		string slimePath = string.Format(this.SLIME_PATH, slimeIndex.ToString("D2"));
		this.notice_slime = (UnityEngine.Object.Instantiate(Resources.Load(slimePath)) as GameObject);
		int boxIndex = unityRandomLottery.ChooseIndex(this.tresurebox_select_percent[rare]);
		string boxPath = string.Format(this.TRESUREBOX_PATH, boxIndex.ToString("D2"));
		this.notice_tresurebox = (UnityEngine.Object.Instantiate(Resources.Load(boxPath)) as GameObject);
		Transform boxTransform = this.notice_tresurebox.transform;
		// The box is carried by the slime at its waist locator, so it moves with the slime and is
		// reset to that locator's origin.
		boxTransform.parent = this.notice_slime.transform.FindChild("chr_null/Waist/slime_loc");
		boxTransform.localPosition = Vector3.zero;
		boxTransform.localRotation = Quaternion.identity;
		int gateIndex = unityRandomLottery.ChooseIndex(this.gate_select_percent[rare]);
		string gatePath = string.Format(this.GATE_PATH, gateIndex.ToString("D2"));
		this.notice_gate = (UnityEngine.Object.Instantiate(Resources.Load(gatePath)) as GameObject);
		// The gate and cut-in are placed under GachaRoot. The slime receives no parent here.
		this.notice_gate.transform.parent = this.GetRootTransform();
		this.notice_cutin = (UnityEngine.Object.Instantiate(Resources.Load(this.CUTIN_EFFECT_PATH)) as GameObject);
		this.notice_cutin.transform.parent = this.GetRootTransform();
	}

	/// <summary>
	/// Starts the result sound sequence and marks RESULT right away, then swaps in the result while
	/// the screen is fully faded out.
	/// </summary>
	private void Skip(bool disp_rare_event = false)
	{
		// The guard makes repeated calls, from the timer, taps or isSkipNotice, harmless once
		// RESULT is set.
		if (this.State != GachaController.EVENT_STATE.RESULT)
		{
			this.StartCoroutine(this.PlayResultSE());
			this.State = GachaController.EVENT_STATE.RESULT;
			this.FadeOut(delegate
			{
				this.DispResult(this.mannequin_model, this.equip_model, this.onComplete, null, disp_rare_event);
				this.FadeIn(delegate
				{
				});
			});
		}
	}

	/// <summary>
	/// Fades the BGM out over 0.2 s, plays the result sound, then brings the BGM back 4 s later
	/// over 0.5 s.
	/// </summary>
	private IEnumerator PlayResultSE()
	{
		Singleton<Sounds>.I.FadeOutBGM(0.2f, null, true);
		yield return new WaitForSeconds(0.2f);
		Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Gacha02, 1f, 1f);
		yield return new WaitForSeconds(4f);
		Singleton<Sounds>.I.FadeInBGM(BGMClips.BGM_Gacha_DL, 0.5f);
		yield break;
	}

	public void FadeOut(Action onComplete)
	{
		// Both fades share the iTween id "fade". The tween drives the fade material's _Alpha from
		// 0 to 1 over 0.3 s and then calls onComplete.
		iTween.ValueTo(this.GetFadeRenderer().gameObject, iTween.Hash(new object[]
		{
			"id",
			"fade",
			"from",
			0f,
			"to",
			1f,
			"time",
			0.3f,
			"onupdate",
			new Action<float>(delegate(float val)
			{
				this.GetFadeRenderer().material.SetFloat("_Alpha", val);
			}),
			"oncomplete",
			onComplete
		}));
	}

	public void FadeIn(Action onComplete)
	{
		iTween.ValueTo(this.GetFadeRenderer().gameObject, iTween.Hash(new object[]
		{
			"id",
			"fade",
			"from",
			1f,
			"to",
			0f,
			"time",
			0.3f,
			"onupdate",
			new Action<float>(delegate(float val)
			{
				this.GetFadeRenderer().material.SetFloat("_Alpha", val);
			}),
			"oncomplete",
			onComplete
		}));
	}

	/// <summary>
	/// Plays a rarity sound, then spawns four effects: an icon at the slot locator, an aura at the
	/// stand, and portrait and landscape banners.
	/// </summary>
	private void CreateRareEffect(int rare, EQUIPMENT_TYPE position)
	{
		string sePath = string.Empty;
		// B and C match no branch, so sePath stays empty and no sound plays. Spawning continues
		// for every rarity.
		if (rare == (int)RARITY_TYPE.A || rare == (int)RARITY_TYPE.S)
		{
			sePath = Singleton<Sounds>.I.UISE.Gacha_GetA;
		}
		else
		{
			if (rare == (int)RARITY_TYPE.SS)
			{
				sePath = Singleton<Sounds>.I.UISE.Gacha_GetSS;
			}
			else
			{
				if (rare == (int)RARITY_TYPE.LE)
				{
					sePath = Singleton<Sounds>.I.UISE.Gacha_GetLegend;
				}
			}
		}
		if (!string.IsNullOrEmpty(sePath))
		{
			Singleton<Sounds>.I.PlayUISE(sePath, 1f, 1f);
		}
		// The rarity number is formatted with two digits, so 3 becomes "gacha_result_03".
		string path = string.Format("Gacha/prefab/Result/gacha_result_{0}", rare.ToString("D2"));
		this.rare_icon = (UnityEngine.Object.Instantiate(Resources.Load(path)) as GameObject);
		this.rare_icon.transform.parent = this.GachaResultLocator(position);
		this.rare_icon.transform.ClearLocal();
		path = string.Format("Gacha/prefab/Result/resultAura_{0}", rare.ToString("D2"));
		this.rare_result_effect = (UnityEngine.Object.Instantiate(Resources.Load(path)) as GameObject);
		this.rare_result_effect.transform.parent = this.GetStandLocator();
		this.rare_result_effect.transform.ClearLocal();
		path = string.Format("Gacha/prefab/Result/result_Rare_{0}", rare.ToString("D2"));
		this.rare_disp_effect_portrait = (UnityEngine.Object.Instantiate(Resources.Load(path)) as GameObject);
		this.rare_disp_effect_portrait.transform.parent = this.rare_disp_portrait;
		this.rare_disp_effect_portrait.transform.ClearLocal();
		path = string.Format("Gacha/prefab/Result/result_RareHorizontal_{0}", rare.ToString("D2"));
		this.rare_disp_effect_landscape = (UnityEngine.Object.Instantiate(Resources.Load(path)) as GameObject);
		this.rare_disp_effect_landscape.transform.parent = this.rare_disp_landscape;
		this.rare_disp_effect_landscape.transform.ClearLocal();
		this.StartCoroutine(this.CheckRareEfefctOrientation());
	}

	/// <summary>
	/// Runs every frame while both banners exist and puts the one matching the current orientation
	/// on GUIModel. Destroying either banner, as Reset does, ends the loop.
	/// </summary>
	private IEnumerator CheckRareEfefctOrientation()
	{
		while (this.rare_disp_effect_portrait && this.rare_disp_effect_landscape)
		{
			bool is_portrait = Singleton<OrientationManager>.I.CurrentMode == OrientationManager.Orientation.PORTRAIT;
			this.rare_disp_effect_portrait.SetLayer((is_portrait ? LayerMaskDef.GUIModel : LayerMaskDef.GUI3D));
			this.rare_disp_effect_landscape.SetLayer((is_portrait ? LayerMaskDef.GUI3D : LayerMaskDef.GUIModel));
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Replaces the notice props with the result. It hides the background and road, optionally adds
	/// rarity effects, spins the camera, builds a weapon or a dressed character, and finally calls
	/// onLoadComplete.
	/// </summary>
	public void DispResult(CharaModel chara, EquipmentModel equip, Action onLoadComplete, Action onCameraAnimationComplete, bool disp_Rare_event = false)
	{
		this.BackgroundRoot.SetActive(false);
		this.SetActiveBgRoad(false);
		if (disp_Rare_event)
		{
			this.CreateRareEffect(equip.rarity, (EQUIPMENT_TYPE)equip.position);
		}
		// Set here as well so that a direct call, which does not pass through Skip, also enters
		// RESULT.
		this.State = GachaController.EVENT_STATE.RESULT;
		if (this.notice_slime)
		{
			UnityEngine.Object.Destroy(this.notice_slime);
		}
		if (this.notice_tresurebox)
		{
			UnityEngine.Object.Destroy(this.notice_tresurebox);
		}
		if (this.notice_gate != null)
		{
			UnityEngine.Object.Destroy(this.notice_gate);
		}
		if (this.notice_cutin != null)
		{
			UnityEngine.Object.Destroy(this.notice_cutin);
		}
		this.GetCachaCameraController().animation.Stop();
		GachaCamera gacha_camera = this.GetCachaCameraController().GetComponentInChildren<GachaCamera>();
		gacha_camera.enabled = true;
		gacha_camera.Update();
		// Tweens the yaw from -180 to 180 over 1 s, one full turn. User control and
		// onCameraAnimationComplete come only after the turn ends.
		iTween.ValueTo(gacha_camera.gameObject, iTween.Hash(new object[]
		{
			"from",
			-180f,
			"to",
			180f,
			"time",
			1f,
			"id",
			"gachacam",
			"onupdate",
			new Action<float>(delegate(float val)
			{
				gacha_camera.eulerAngle = new Vector3(0f, val, 0f);
			}),
			"oncomplete",
			new Action(delegate
			{
				gacha_camera.Update();
				gacha_camera.IsEnableControl = true;
				if (onCameraAnimationComplete != null)
				{
					onCameraAnimationComplete();
				}
			})
		}));
		// A weapon is instantiated by itself under an animated stand child. Any other slot dresses
		// a new UIPlayer.
		if (equip.position == (int)EQUIPMENT_TYPE.WEAPON)
		{
			ResourceHolder resource = Singleton<ResourceManager>.I.GetResource(equip.model);
			if (resource != null)
			{
				this.result_obj = (UnityEngine.Object.Instantiate(resource.Resource) as GameObject);
				WeaponParameter.TYPE weaponType = equip.ToWeaponModel().ToWeaponParameter().GetWeaponType();
				Transform parent;
				// Hammers, gloves, and models with a child named "small" use the small-weapon
				// anchor. All others use the regular weapon anchor.
				if (weaponType != WeaponParameter.TYPE.HAMMER && weaponType != WeaponParameter.TYPE.GLOVE && !(this.result_obj.transform.FindChild("small") != null))
				{
					parent = this.GetStandLocator().FindChild("gacha_weapon_anim");
				}
				else
				{
					parent = this.GetStandLocator().FindChild("gacha_smallweapon_anim");
				}
				this.result_obj.transform.parent = parent;
				this.result_obj.transform.ClearLocal();
				parent.gameObject.animation.Play("idle");
				Renderer[] renderers = this.result_obj.GetComponentsInChildren<Renderer>();
				for (int i = 0; i < renderers.Length; i++)
				{
					Renderer childRenderer = renderers[i];
					Material[] sharedMaterials = childRenderer.sharedMaterials;
					for (int j = 0; j < sharedMaterials.Length; j++)
					{
						Material material = sharedMaterials[j];
						if (material != null)
						{
							// Reassigns each shared material to the shader that Shader.Find
							// returns for the same name. Because the materials are shared, this
							// changes every object that uses them.
							material.shader = Shader.Find(material.shader.name);
						}
					}
				}
			}
			else
			{
				Debug.LogError("[GachaController] Failed to create equipment model");
			}
		}
		else
		{
			UIPlayer uiPlayer = this.CreateUIPlayer();
			string headPath = chara.head.model;
			string bodyPath = chara.body.model;
			EQUIPMENT_TYPE position = (EQUIPMENT_TYPE)equip.position;
			// A head piece replaces the head model with the face substituted in. A body piece
			// replaces the body model. Other slots keep the character's own models.
			if (position != EQUIPMENT_TYPE.BODY)
			{
				if (position == EQUIPMENT_TYPE.HEAD)
				{
					headPath = equip.model;
					headPath = headPath.Replace("%s", chara.avatar.face);
				}
			}
			else
			{
				bodyPath = equip.model;
			}
			ResourceHolder bodyResource = Singleton<ResourceManager>.I.GetResource(bodyPath);
			ResourceHolder headResource = Singleton<ResourceManager>.I.GetResource(headPath);
			// Both models must already be in ResourceManager. If either is missing, the error is
			// logged and result_obj is not set.
			if (bodyResource != null && headResource != null)
			{
				uiPlayer.Init(bodyResource.Resource, headResource.Resource, null, WeaponParameter.TYPE.BLADE, LayerMaskDef.GUIModel, true);
				uiPlayer.CacheTrans.parent = this.GetStandLocator();
				uiPlayer.CacheTrans.ClearLocal();
				RuntimeAnimatorController controller;
				// Skips that go through Update pass true and get the gacha motion. Callers passing
				// false get the enforce motion.
				if (disp_Rare_event)
				{
					controller = (Resources.Load("Gacha/Controller/Gacha_motionController") as RuntimeAnimatorController);
				}
				else
				{
					controller = (Resources.Load("Gacha/Controller/enforce_motionController") as RuntimeAnimatorController);
				}
				uiPlayer.SetMotion(controller);
				uiPlayer.SetEyeType(chara.IsMan(), chara.avatar.eye);
				this.result_obj = uiPlayer.gameObject;
			}
			else
			{
				Debug.LogError("[GachaController] Failed to create equipment model");
			}
		}
		// Runs even when model creation failed.
		if (onLoadComplete != null)
		{
			onLoadComplete();
		}
	}

	/// <summary>
	/// Returns to WAIT and destroys the result, the remaining notice props and all rarity effects.
	/// It then restores the default camera, parked disabled facing 180°, shows the background and
	/// hides the road.
	/// </summary>
	public void Reset()
	{
		this.State = GachaController.EVENT_STATE.WAIT;
		if (this.result_obj != null)
		{
			UnityEngine.Object.Destroy(this.result_obj);
		}
		if (this.notice_gate != null)
		{
			UnityEngine.Object.Destroy(this.notice_gate);
		}
		if (this.notice_cutin != null)
		{
			UnityEngine.Object.Destroy(this.notice_cutin);
		}
		if (this.rare_icon != null)
		{
			UnityEngine.Object.Destroy(this.rare_icon);
		}
		if (this.rare_result_effect != null)
		{
			UnityEngine.Object.Destroy(this.rare_result_effect);
		}
		if (this.rare_disp_effect_landscape != null)
		{
			UnityEngine.Object.Destroy(this.rare_disp_effect_landscape);
		}
		if (this.rare_disp_effect_portrait != null)
		{
			UnityEngine.Object.Destroy(this.rare_disp_effect_portrait);
		}
		this.SetCameraValue(this.default_param);
		GameObject cachaCameraController = this.GetCachaCameraController();
		cachaCameraController.animation.Stop();
		cachaCameraController.transform.ClearLocal();
		GachaCamera gachaCamera = cachaCameraController.GetComponentInChildren<GachaCamera>();
		if (gachaCamera != null)
		{
			gachaCamera.enabled = false;
			gachaCamera.IsEnableControl = false;
			gachaCamera.transform.ClearLocal();
			gachaCamera.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
		}
		this.BackgroundRoot.SetActive(true);
		this.SetActiveBgRoad(false);
	}

	/// <summary>
	/// Parents the given camera under the controller at its local origin, facing 180° like the
	/// parked GachaCamera.
	/// </summary>
	public void SetCameraChild(GameObject cameraObj)
	{
		cameraObj.transform.parent = this.GetCachaCameraController().transform;
		cameraObj.transform.ClearLocal();
		cameraObj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
	}

	/// <summary>
	/// Returns null, after logging, when the controller has no direct child named "Main Camera".
	/// </summary>
	public GameObject GetChildCamera()
	{
		Transform cameraTransform = this.GetCachaCameraController().transform.FindChild("Main Camera");
		if (cameraTransform == null)
		{
			Debug.LogError("[GachaController] Can't find gacha Main Camera");
			return null;
		}
		return cameraTransform.gameObject;
	}

	/// <summary>
	/// Finds the road object on first use. If none is found, the call does nothing and the search
	/// repeats next time.
	/// </summary>
	public void SetActiveBgRoad(bool active)
	{
		if (this.m_RoadObj == null)
		{
			GameObject backgroundRoot = this.BackgroundRoot;
			if (backgroundRoot != null)
			{
				// Passing true includes inactive children, so the road can be found while it is
				// hidden. The first match by name is used.
				Transform roadTransform = backgroundRoot.GetComponentsInChildren<Transform>(true).ToList<Transform>().Find((Transform t) => t.name.Equals("road"));
				if (roadTransform != null)
				{
					this.m_RoadObj = roadTransform.gameObject;
				}
			}
		}
		if (this.m_RoadObj != null)
		{
			this.m_RoadObj.SetActive(active);
		}
	}

	/// <summary>
	/// Stores the caller's dictionary reference in place of the current one.
	/// </summary>
	public void ReserveResource(Dictionary<string, ResourceHolder> res)
	{
		this.resereved_resource = res;
	}

	/// <summary>
	/// One camera framing. SetCameraValue writes pos_offset_x_for_landscape to the x offset,
	/// y_offset to the target height, plus the field of view and distance.
	/// </summary>
	public class CameraParameter
	{
		public float pos_offset_x_for_landscape;

		public float fov;

		public float y_offset;

		public float distance;
	}

	/// <summary>
	/// A sound effect that plays once when the notice timer reaches call_time. Reset re-arms it for
	/// the next pull.
	/// </summary>
	[Serializable]
	public class GachaSeCaller
	{
		[SerializeField]
		private float call_time = 0f;

		private string path;

		private bool is_called = false;

		public string Path
		{
			set
			{
				this.path = value;
			}
		}

		public void CheckAndCallSE(float time)
		{
			if (!this.is_called)
			{
				// Fires at call_time or any later time, so a long frame cannot skip past it.
				if (!(time < this.call_time))
				{
					this.is_called = true;
					Singleton<Sounds>.I.PlayUISE(this.path, 1f, 1f);
				}
			}
		}

		public void Reset()
		{
			this.is_called = false;
		}
	}

	/// <summary>
	/// WAIT becomes NOTICE in PlayEvent's load callback, NOTICE becomes RESULT in Skip or
	/// DispResult, and Reset returns to WAIT.
	/// </summary>
	private enum EVENT_STATE
	{
		WAIT,
		NOTICE,
		RESULT
	}

	private enum CAMERA_PARAM_POSITION
	{
		HEAD,
		BODY,
		MAX_NUM
	}
}

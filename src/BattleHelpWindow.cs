/*
 * Shows battle help in one persistent dialog: a speaker face, speech text taken from a message
 * list, and a help image fetched over HTTP. Each Open overload starts its image loads together
 * with a timer, and shared flags decide which one resolves the request. The dialog opens only when
 * the images arrive in time; a bad image or a timeout calls onLoadImageFailed when one is given.
 * The tutorial overload queues one path per imgPath entry, so each Talk takes the next message
 * together with that path's texture. Hide destroys the loaded textures and clears the messages and
 * paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BattleHelpWindow : MonoBehaviour {
	[SerializeField]
	private UICharaFace charaIcon;
	[SerializeField]
	private SpeechText speech;
	[SerializeField]
	private Transform talkFrame;
	[SerializeField]
	private Renderer speak;
	[SerializeField]
	private Renderer nospeak;
	/// <summary>
	/// True from the start of a Talk until 0.5 s after the speech finishes; ClearText resets it.
	/// </summary>
	private bool isTalking = false;

	[SerializeField]
	private GameObject help1;
	[SerializeField]
	private GameObject help2;
	[SerializeField]
	private GameObject help3;
	[SerializeField]
	private GameObject help4;
	[SerializeField]
	private GameObject help0;
	[SerializeField]
	private GameObject helpImageOnly;

	[SerializeField]
	private TextMesh skill01;
	[SerializeField]
	private TextMesh skill02;
	[SerializeField]
	private TextMesh combo01;
	[SerializeField]
	private TextMesh combo02;
	[SerializeField]
	private TextMesh backattack01;
	[SerializeField]
	private TextMesh charachange01;
	[SerializeField]
	private TextMesh charachange02;
	[SerializeField]
	private TextMesh recovery01;
	
	[SerializeField]
	private Material imgMat;

	[SerializeField]
	private Transform dialogRoot;

	/// <summary>
	/// Reset by each Open and set once loading is resolved; which outcomes set it depends on the
	/// overload.
	/// </summary>
	public bool helpImageLoaded = false;

	[SerializeField]
	private List<string> messages = new List<string>();
	/// <summary>
	/// Maps an image path to its texture; an entry holds null from when it is queued until its load
	/// succeeds.
	/// </summary>
	private Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Paths in imgPath order, empty ones included, so the nth Talk uses the nth entry.
	/// </summary>
	private Queue<string> texturePathQueue = new Queue<string>();

	public List<string> Messages {
		get { return messages; }
	}
	public bool IsTalking {
		get { return isTalking; }
	}

	private static BattleHelpWindow _instance;

	/// <summary>
	/// The first instance survives scene loads and any later copy destroys itself, so only one
	/// window exists.
	/// </summary>
	private void Awake() {
		if (_instance != null) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);

		// Stays hidden until an Open finishes loading successfully.
		dialogRoot.gameObject.SetActive(false);
	}

	private void OnLevelWasLoaded(int level) {
		var guiGO = GameObject.Find("GUI");
		if (guiGO == null) {
			Debug.LogError("GUI does not exist in this scene...");
			return;
		}
		// guiGO.transformが何かの子になってるかもしれないので、単純にposition設定してもおかしくなるので、localPositionで設定
		transform.localPosition = Vector3Utils.MergeZ(guiGO.transform.localPosition, transform.localPosition.z);
	}

	/// <summary>
	/// チュートリアルのヘルプを表示
	/// </summary>
	public void Open(UICharaFace.FACE_TYPE face, int questId, string helpImagePath, bool withSpeechText, System.Action onLoadImageFailed) {
		// Both closures capture timeOut, so the timer can make a late image callback do nothing.
		bool timeOut = false;
		helpImageLoaded = false;
		HTTPRequest2.I.LoadImage(helpImagePath, 
		(image, image_path) => {
			// A result or the timer has already resolved this Open.
			if (helpImageLoaded || timeOut) {
				return;
			} else {
				helpImageLoaded = true;
				// Images narrower than 300 pixels are treated as failures, the same as null.
				if (image == null || image.width < 300) {
					Debug.LogError("[BattleHelpWindow] LoadImage failed! " + helpImagePath);
					if (onLoadImageFailed != null) {
						onLoadImageFailed();
					}
					return;
				}
				dialogRoot.gameObject.SetActive(true);
				SetChara(face);
				SetHelp(questId, image, withSpeechText);
			}
		});

		// After 2 s with no result, the timer resolves the Open as a failure and the late image is
		// then ignored.
		float timeOutSec = 2.0f;
		this.InvokeAfterSeconds(
			timeOutSec,
			() => {
				if (helpImageLoaded) {
					return;
				} else {
					helpImageLoaded = true;
					timeOut = true;
					if (onLoadImageFailed != null) {
						Debug.LogWarning("[BattleHelpWindow] LoadImage time out" + helpImagePath);
						onLoadImageFailed();
					}
				}
			}
		);
	}
	
	/// <summary>
	/// 新規ヘルプを表示
	/// </summary>
	public void Open(UICharaFace.FACE_TYPE face, BattleTutorialModel battleTutorial, System.Action onLoadImageFailed) {
		bool timeOut = false;
		helpImageLoaded = false;
		// Counts image loads still pending; the dialog opens only when it drops back to 0.
		int loadcount = 0;

		SetMessages(battleTutorial.msg);

		foreach (string imagePath in battleTutorial.imgPath) {
			// The path is queued before the empty check, so queue positions match imgPath even for
			// entries with no image.
			AddTexturePath(imagePath);
			if (string.IsNullOrEmpty(imagePath)) {
				continue;
			}
			loadcount += 1;
			HTTPRequest2.I.LoadImage("help/" + imagePath, battleTutorial.imgVersion,
			(image, image_path) => {
				loadcount -= 1;
				if (!timeOut) {
					// A null or narrow image reports failure and returns before SetTexture and the
					// count check.
					if (image == null || image.width < 300) {
						Debug.LogError("[BattleHelpWindow] LoadImage failed! " + imagePath);
						if (onLoadImageFailed != null) {
							onLoadImageFailed();
						}
						return;
					}
					SetTexture(imagePath, image);
					// Only the callback that brings the count to 0 opens the dialog and speaks the
					// first message.
					if (loadcount == 0) {
						helpImageLoaded = true;
						dialogRoot.gameObject.SetActive(true);
						SetHelpWindow(helpImageOnly);
						SetChara(face);
						Talk();
					}
				}
			});
		}

		// After 4 s, any load still pending counts as a timeout, and later arrivals are ignored.
		float timeOutSec = 4.0f;
		this.InvokeAfterSeconds(
			timeOutSec,
			() => {
				if (loadcount != 0) {
					helpImageLoaded = true;
					timeOut = true;
					if (onLoadImageFailed != null) {
						Debug.LogWarning("[BattleHelpWindow] LoadImage time out");
						onLoadImageFailed();
					}
				}
			}
		);
	}
	
	public void Hide() {
		ClearTexture();
		ClearText();
		dialogRoot.gameObject.SetActive(false);
	}

	private void SetMessages(List<string> messages) {
		ClearText();
		// Appends to the list ClearText has just emptied, which also clears the current speech.
		this.messages.AddRange(messages);
	}

	private void AddTexturePath(string path) {
		// A duplicate path shares one dictionary slot but is queued twice.
		textures[path] = null;
		texturePathQueue.Enqueue(path);
	}

	private void SetTexture(string path, Texture2D texture) {
		textures[path] = texture;
	}

	/// <summary>
	/// Every help panel is hidden first, so only the requested one ends up visible.
	/// </summary>
	private void SetHelpWindow(GameObject activeWindow){
		help0.SetActive(false);
		help1.SetActive(false);
		help2.SetActive(false);
		help3.SetActive(false);
		help4.SetActive(false);
		helpImageOnly.SetActive(false);
		activeWindow.SetActive(true);
	}

	private void SetHelp(int questId, Texture2D helpImage, bool withSpeechText) {
		string help = string.Empty;
		
		// Ids 0 to 4 choose a panel and its strings; any other id leaves help as an empty message
		// and changes no panel.
		switch (questId) {
		case 0:
			SetHelpWindow(help0);
			help = GameString.GetStringInGame(Message.Ingame_msg.HELP_RECOVERY_TALK.ToString());
			recovery01.text = GameString.GetStringInGame(Message.Ingame_msg.HELP_RECOVERY_01.ToString ());
			imgMat.SetTexture("_MainTex", helpImage);
			break;
			
		case 1:
			SetHelpWindow(help1);
			help = GameString.GetStringInGame(Message.Ingame_msg.HELP_SKILL_TALK.ToString());
			skill01.text = GameString.GetStringInGame(Message.Ingame_msg.HELP_SKILL_01.ToString ());
			skill02.text = GameString.GetStringInGame(Message.Ingame_msg.HELP_SKILL_02.ToString ());
			imgMat.SetTexture("_MainTex", helpImage);
			break;
			
		case 2:
			SetHelpWindow(help2);
			help = GameString.GetStringInGame(Message.Ingame_msg.HELP_COMBO_TALK.ToString());
			combo01.text = GameString.GetStringInGame(Message.Ingame_msg.HELP_COMBO_01.ToString ());
			combo02.text = GameString.GetStringInGame(Message.Ingame_msg.HELP_COMBO_02.ToString ());
			imgMat.SetTexture("_MainTex", helpImage);
			break;
			
		case 3:
			SetHelpWindow(help3);
			help = GameString.GetStringInGame(Message.Ingame_msg.HELP_BACKATTACK_TALK.ToString());
			backattack01.text = GameString.GetStringInGame(Message.Ingame_msg.HELP_BACKATTACK_01.ToString ());
			imgMat.SetTexture("_MainTex", helpImage);
			break;
			
		case 4:
			SetHelpWindow(help4);
			help = GameString.GetStringInGame(Message.Ingame_msg.HELP_CHANGECHARA_TALK.ToString());
			charachange01.text = GameString.GetStringInGame(Message.Ingame_msg.HELP_CHANGECHARA_01.ToString ());
			charachange02.text = GameString.GetStringInGame(Message.Ingame_msg.HELP_CHANGECHARA_02.ToString ());
			imgMat.SetTexture("_MainTex", helpImage);
			break;
		}
		
		// This single talk line replaces any queued messages.
		List<string> messages = new List<string>();
		messages.Add(help);
		SetMessages(messages);
		
		//最初に話す
		Talk(withSpeechText);
	}
	
	private void SetChara(UICharaFace.FACE_TYPE type, System.Action onload = null) {
		// NONE hides the face, moves the frame to the origin and shows the no-speaker frame; any
		// other face shifts the frame 64 units right.
		if(type == UICharaFace.FACE_TYPE.NONE) {
			charaIcon.gameObject.SetActive(false);
			talkFrame.localPosition = UnityEngine.Vector3.zero;
			speak.renderer.enabled = false;
			nospeak.renderer.enabled = true;
		} else {
			charaIcon.gameObject.SetActive(true);
			talkFrame.localPosition = UnityEngine.Vector3.right * 64.0f;
			speak.renderer.enabled = true;
			nospeak.renderer.enabled = false;
			charaIcon.SetIcon(type, () => {
				if(onload != null) {
					onload();
				}
			});
		}
	}
	
	public void Talk(bool withSpeechText = true) {
		if(messages.Count > 0) {
			// One path is dequeued per message so the image advances with the text; an empty path
			// keeps the current image.
			if (texturePathQueue.Count > 0) {
				string path = texturePathQueue.Dequeue();
				if (!string.IsNullOrEmpty(path)) {
					imgMat.SetTexture("_MainTex", textures[path]);
				}
			}

			TextWordWrapper twrap = speech.GetComponent<TextWordWrapper>();
			isTalking = true;
			speech.Clear();
			string msg = messages.First();
			// Remove drops the first matching string, which is the one just read from the front.
			messages.Remove(msg);
			msg = twrap.WrapText(GameString.DecodeString(msg));
			speech.SetText(msg, () => {
				// isTalking stays true for 0.5 s after the text completes.
				this.InvokeAfterSeconds(0.5f, () => {
					isTalking = false;
				});
			},
			null,
			withSpeechText);
		}
	}
	
	public void ClearText() {
		messages.Clear();
		speech.Clear();
		isTalking = false;
	}

	private void ClearTexture() {
		// Destroys every stored texture before the paths are cleared.
		foreach (Texture2D texture in textures.Values) {
			Destroy(texture);
		}
		textures.Clear();
		texturePathQueue.Clear();
	}
	
}

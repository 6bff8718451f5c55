using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// Bottom panel that switches between the coop point bars with hand gems and the start button. Each
/// switch runs as a timed coroutine sequence.
/// </summary>
public class AllSlingLowerUI : MonoBehaviour
{
	public AllSlingLowerUIMode Mode;
	public GameObject Frame;
	public GameObject HandGem1;
	public GameObject HandGem2;
	public AllSlingCoopPointBar Bar1;
	public AllSlingCoopPointBar Bar2;
	public AllSlingStartButton StartButton;
	public GameObject Background;
	public GameObject HandshakeGem;
	
	private Camera _guiCamera;
	private GUIAnchor _handGem1Anchor;
	private GUIAnchor _handGem2Anchor;
	private GUIAnchor _frameAnchor;
	private GUIAnchor _startButtonAnchor;
	
	private float _handGem1HPos;
	private float _handGem2HPos;
	private bool _animating;
	
	public Coroutine ShowStartButton()
	{
		// StartCoroutine fails on an inactive object, so null is returned instead. Yielding null
		// only waits one frame.
		if (gameObject.activeInHierarchy) {
			return StartCoroutine("_ShowStartButton");
		}
		return null;
	}
	
	public Coroutine ResetUI()
	{
		if (gameObject.activeInHierarchy) {
			return StartCoroutine("_ResetUI");
		}
		return null;
	}
	
	void Awake()
	{
		_guiCamera = UnityUtils.FindGameObject("GUI", true).camera;
		_handGem1Anchor = HandGem1.GetComponent<GUIAnchor>();
		_handGem2Anchor = HandGem2.GetComponent<GUIAnchor>();
		_frameAnchor = Frame.GetComponent<GUIAnchor>();
		_startButtonAnchor = StartButton.GetComponent<GUIAnchor>();
	}
	
	void Update()
	{
		// Portrait or square screens get a larger scale and a wider bottom margin than landscape.
		// HPos 0 puts a gem at relative x 0.2 (0.25 in landscape), HPos 1 at 0.5, and HPos 0.5 at
		// 0.35.
		if (_guiCamera.aspect <= 1f) {
			transform.localScale = Vector3.one * 0.7f;
			_handGem1Anchor.RelativeOffset = new Vector3(
				Mathf.Lerp(0.2f, 0.5f, _handGem1HPos), 0, 0);
			_handGem1Anchor.PixelOffset = new Vector3(0, 60f, 0);
			_handGem2Anchor.RelativeOffset = new Vector3(
				Mathf.Lerp(0.2f, 0.5f, _handGem2HPos), 0, 0);
			_handGem2Anchor.PixelOffset = new Vector3(0, 60f, 0);
			_frameAnchor.PixelOffset = new Vector3(0, 60f, 0);
			_startButtonAnchor.PixelOffset = new Vector3(30f, 60f, 0);
		} else {
			transform.localScale = Vector3.one * 0.5f;
			_handGem1Anchor.RelativeOffset = new Vector3(
				Mathf.Lerp(0.25f, 0.5f, _handGem1HPos), 0, 0);
			_handGem1Anchor.PixelOffset = new Vector3(0f, 40f, 0);
			_handGem2Anchor.RelativeOffset = new Vector3(
				Mathf.Lerp(0.25f, 0.5f, _handGem2HPos), 0, 0);
			_handGem2Anchor.PixelOffset = new Vector3(0f, 40f, 0);
			_frameAnchor.PixelOffset = new Vector3(0f, 40f, 0);
			_startButtonAnchor.PixelOffset = new Vector3(20f, 40f, 0f);
		}
	}
	
	IEnumerator _ShowStartButton()
	{
		// Ignored if already in this mode or while either sequence is running. Both flags are set
		// before the first yield, so a second call in the same frame also stops here.
		if (Mode == AllSlingLowerUIMode.StartButton || _animating) {
			yield break;
		}
		Mode = AllSlingLowerUIMode.StartButton;
		_animating = true;
		foreach (var fader in new[]{
			Bar1.GetComponent<GUIEmissionFader>(),
			Bar2.GetComponent<GUIEmissionFader>(),
			Background.GetComponent<GUIEmissionFader>(),
			HandGem1.GetComponent<GUIEmissionFader>(),
			HandGem2.GetComponent<GUIEmissionFader>(),
			Frame.GetComponent<GUIEmissionFader>(),
		}) {
			fader.Fade(0f, 1f, .2f, 0f, iTween.EaseType.easeInQuad); 
		}
		// Each wait matches the length of the tween started before it, so the steps run back to
		// back.
		yield return new WaitForSeconds(.2f);
		Bar1.gameObject.SetActive(false);
		Bar2.gameObject.SetActive(false);
		Background.gameObject.SetActive(false);
		iTween.ValueTo(gameObject,
			new Hashtable {
				{"from", 0f},
				{"to", 1f},
				{"time", .2f},
				{"easetype", iTween.EaseType.easeInQuad},
				{"onupdate", new System.Action<float>(t =>	{
					// Moves both gems toward HPos 1, which Update turns into anchor offsets.
					_handGem1HPos = _handGem2HPos = t;
				})}
			});
		yield return new WaitForSeconds(.2f);
		Frame.gameObject.SetActive(false);
		HandGem2.gameObject.SetActive(false);
		iTween.ValueTo(gameObject,
			new Hashtable {
				{"from", 0f},
				{"to", 1f},
				{"time", .4f},
				{"onupdate", new System.Action<float>(t =>	{
					// Base scale grows from 0.8 to 1, stretched each frame by a random factor of
					// up to 1.4 wide and 1.3 tall.
					HandGem1.transform.localScale = Vector3.Scale(Vector3.one * (.8f + .2f * t), new Vector3(1f + UnityEngine.Random.value * .4f, 1f + UnityEngine.Random.value * .3f, 1f));
				})}
			});
		yield return new WaitForSeconds(.4f);
		HandGem1.gameObject.SetActive(false);
		HandshakeGem.gameObject.SetActive(true);
		HandshakeGem.GetComponent<GUIColorFader>().Color = Color.white;
		StartButton.gameObject.SetActive(true);
		StartButton.GetComponent<GUIColorFader>().Color = Color.white;
		// Re-enables the collider that Finish turns off, so the button can be tapped again.
		StartButton.ResetCollider();
		foreach (var fader in new[] {
			HandshakeGem.GetComponent<GUIEmissionFader>(),
			StartButton.GetComponent<GUIEmissionFader>(),
		}) {
			fader.Fade(1f, 0f, .2f, 0f, iTween.EaseType.easeOutQuad);
		}
		yield return new WaitForSeconds(.2f);
		// Cleared only after the last fade, so neither sequence can start in the middle of this
		// one.
		_animating = false;
	}
	
	IEnumerator _ResetUI()
	{
		if (Mode == AllSlingLowerUIMode.CoopPointBars || _animating) {
			yield break;
		}
		_animating = true;
		Mode = AllSlingLowerUIMode.CoopPointBars;
		var otherObjects = new[]{Bar1.gameObject, Bar2.gameObject, Background.gameObject};
		foreach (var go in otherObjects) {
			go.SetActive(false);
		}
		var targets = new[]{Frame.gameObject, HandGem1.gameObject, HandGem2.gameObject};
		HandGem1.gameObject.SetActive(true);
		HandGem2.gameObject.SetActive(true);
		HandGem1.transform.localScale = Vector3.one;
		HandGem2.transform.localScale = Vector3.one;
		// Gems start at HPos 1 and are tweened back to 0 below.
		_handGem1HPos = _handGem2HPos = 1f;
		Frame.gameObject.SetActive(true);
		HandshakeGem.SetActive(false);
		StartButton.gameObject.SetActive(false);
		foreach (var emissionFader in UnityUtils.Components<GUIEmissionFader>(targets)) {
			// Set to emission 1 so the fade to 0 below starts from it.
			emissionFader.gameObject.SetActive(true);
			emissionFader.Emission = 1f;
		}
		yield return new WaitForSeconds(.1f);
		foreach (var emissionFader in UnityUtils.Components<GUIEmissionFader>(targets)) {
			emissionFader.Fade(1f, 0f, .2f, 0f, iTween.EaseType.easeOutQuad);
		}
		iTween.ValueTo(gameObject,
			new Hashtable {
				{"from", 0f},
				{"to", 1f},
				{"time", .2f},
				{"easetype", iTween.EaseType.easeOutQuad},
				{"onupdate", new System.Action<float>(t =>	{
					_handGem1HPos = _handGem2HPos = 1f - t;
				})}
			});
		yield return new WaitForSeconds(.2f);
		// Bars and background, hidden at the start, come back only now, at emission 0.
		foreach (var emissionFader in UnityUtils.Components<GUIEmissionFader>(otherObjects)) {
			emissionFader.gameObject.SetActive(true);
			emissionFader.Emission = 0f;
		}
		_animating = false;
	}
}

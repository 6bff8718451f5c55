/*
 * A speech-balloon effect, drawn by the GUI camera, that follows an EmotionBalloonPositionHelper.
 * Play registers the balloon with the helper, sets its sprite, wrapped text and depth, and calls
 * Show. Show runs a short shrink-in tween whose completion starts Hide. Hide fades the balloon
 * out, unregisters it, resets it and, if EnableAutoDestroy is set, hands it to EffectManager for
 * destruction. Update moves it every frame to the helper's position plus a random offset, and
 * IsShowing answers both IsPlaying and IsStop.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;

public class EmotionBalloon : EffectBase
{
	EmotionBalloonPositionHelper helper;

	[SerializeField] TextMesh text;
	[SerializeField] exSprite balloon;
	[SerializeField] exViewportPosition viewPort;
	[SerializeField] exAtlas atlas;
	Camera guiCamera;
	Camera battleCamera;

	Vector3 randomPos = Vector3.zero;

	/// <summary>
	/// The extra scale at the start of Show. With randScale between 0.7 and 1.0, the balloon starts
	/// at 1.98 to 2.4 times its size and shrinks to 1.
	/// </summary>
	float scaleUp = 1.4f;

	public float TextHeight {
		get {
			return text.renderer.bounds.max.y ;
		}
	}

	public bool IsShowing {
		get;
		private set;
	}

	protected override void Awake()
	{
		Init();
	}

	/// <summary>
	/// Reads cameras from the GUI and battle singletons, so both managers must exist when the
	/// balloon wakes. Auto-destroy is on by default.
	/// </summary>
	void Init() 
	{
		guiCamera = Singleton<GUIManager>.I.GUICamera;
		battleCamera = Singleton<BattleManager>.I.BattleCamera.camera;
		CacheTrans = transform;
		balloon.renderCamera = guiCamera;
		text.renderer.enabled = false;
		IsShowing = false;
		EnableAutoDestroy = true;
	}

	public override bool IsPlaying()
	{
		return IsShowing;
	}

	protected override void Update()
	{
		if(helper) {
			UpdateViewPortPosition(helper.WorldPosition + randomPos);
		}
	}

	void LateUpdate()
	{
	}

	public void UpdateViewPortPosition(Vector3 target)
	{
		Vector3 vec = Singleton<GUIManager>.I.GUICamera.WorldToViewportPoint(target);
		// The point is projected with the GUI camera, and the result is kept within 10%–90% of the
		// viewport. The 0.03 lifts it slightly before the clamp.
		viewPort.x = Mathf.Clamp(vec.x, 0.1f, 0.9f);
		viewPort.y = Mathf.Clamp(vec.y + 0.03f, 0.1f, 0.9f);
	}

	public override bool IsStop()
	{
		return ! IsShowing;
	}

	public void Play(EmotionBalloonPositionHelper helper, string message, string spriteName, float duration)
	{
		// An empty or null message leaves the balloon, its helper and any running tween untouched.
		if (string.IsNullOrEmpty(message)) {
			return;
		}

		// Stopping tweens on replay keeps an earlier Hide's completion from unregistering or
		// destroying the balloon mid-show. The old helper is released before the new one is taken.
		iTween.Stop(gameObject);
		if(this.helper) { this.helper.UnRegister(this); }


		this.helper = helper;

		text.color = Color.black;
		balloon.SetSprite(atlas, atlas.GetIndexByName(spriteName), false);
		balloon.color = Color.white;
		balloon.Commit();

		TextWordWrapper word = text.GetComponent<TextWordWrapper>();
		text.text = word.WrapText(message);
		
		this.helper.Register(this);

		// Depth is read after Register, so the helper already counts this balloon.
		transform.localPosition = transform.localPosition.MergeZ(this.helper.Depth);

		Show(message, duration);


		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Emote);
	}

		/// <summary>
		/// A zero-length fade still runs Hide's completion, so Stop also unregisters the balloon
		/// and may destroy it.
		/// </summary>
		public override void Stop()
	{
		Hide(0, 0);
	}

	/// <summary>
	/// 出現
	/// </summary>
	/// <param name="message"></param>
	/// <param name="duration"></param>
	void Show(string message, float duration)
	{
		IsShowing = true;

		float randScale = UnityEngine.Random.Range(0.7f, 1.0f);

		//	さくっと出現
		var hash = new Hashtable();
		hash["from"] = 0;
		hash["to"] = 1.0f;
		hash["time"] = 0.2f;
		hash["onupdate"] = new Action<float>(t =>{
			balloon.scale = Vector2.one + Vector2.one * scaleUp * randScale * (1 - t);
			text.transform.localScale = Vector3.one + Vector3.one * scaleUp * randScale * (1 - t);
		});
		hash["easetype"] = iTween.EaseType.easeOutCubic;
		// The message stays fully visible for 0.5 s after popping in, then fades over `duration`
		// seconds.
		hash["oncomplete"] = new Action(() => {
			Hide(duration, 0.5f);
		});

		// The offset length is the camera distance times the number of balloons on the helper,
		// counting this one. For example, two balloons at camera distance 10 give an offset of
		// length 20 in a random direction.
		randomPos = UnityEngine.Random.onUnitSphere * 1.0f * Singleton<BattleManager>.I.BattleCamera.Distance * helper.NumOfShowingEffects;

		text.color = Color.black;
		balloon.color = Color.white;
		balloon.Commit();
		text.renderer.enabled = true;
		balloon.renderer.enabled = true;

		iTween.ValueTo(gameObject, hash);
	}

	/// <summary>
	/// 消去
	/// </summary>
	/// <param name="duration"></param>
	/// <param name="delay"></param>
	void Hide(float duration, float delay)
	{
		//	ゆっくりフェードアウト
		var hash = new Hashtable();
		hash["from"] = 1.0f;
		hash["to"] = 0.0f;
		hash["time"] = duration;
		hash["delay"] = delay;
		hash["onupdate"] = new Action<float>( t => {
			text.color = new Color(0, 0, 0, t);
			balloon.color = new Color(1, 1, 1, t);
			balloon.Commit();
		});
		hash["easetype"] = iTween.EaseType.easeInBack;
		// Runs after the fade and resets everything Play and Show set, so the balloon can be
		// played again if it is not destroyed.
		hash["oncomplete"] = new Action(() => {
			text.renderer.enabled = false;
			balloon.renderer.enabled = false;
			IsShowing = false;
			randomPos = Vector3.zero;

			if(helper) {
				helper.UnRegister(this);
				CacheTrans.localPosition = Vector3.zero;
				helper = null;
			}

			if(EnableAutoDestroy) {
				Singleton<EffectManager>.I.DestroyEffect(this);
			}
		});
		iTween.ValueTo(gameObject, hash);
	}

	void SetMessage(string message)
	{
		text.text = message;
	}

	public override void RefreshParticles() {}

	public override void SetRateRatio(float ratio) {}

	/// <summary>
	/// The parameterless Play does nothing; the balloon starts only through the four-argument
	/// overload.
	/// </summary>
	public override void Play () {}
}

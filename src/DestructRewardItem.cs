/*
 * Shows one reward item: a background sprite (normal or complete variant) with an item image
 * loaded over HTTP and scaled to fit it. SetImage resets the item and marks it gray once the
 * texture arrives. GetAction runs only while gray, clears that flag, tweens the anchor larger and
 * the background opaque, plays a sound, then after half a second tweens back. Both tweens use the
 * same iTween id and drive the same anchor.
 */
using UnityEngine;
using System.Collections;

public class DestructRewardItem : MonoBehaviour
{
	private const float AnchorGrowY = 50;

	private bool m_IsGray;

	[SerializeField]
	private exSprite	m_ItemSprite;
	[SerializeField]
	private exSprite	m_BgSprite;
	[SerializeField]
	private exSprite	m_BgSpriteForComplate;

	[SerializeField]
	private Transform	m_AnchorTrans;
	#region Properties
	public bool IsGray
	{
		get { return m_IsGray; }
	}
	public bool IsComplete
	{
		get; private set;
	}
	#endregion
	#region MonoBehaviour functions
	void Awake() 
	{
		IsComplete = false;
	}
	#endregion
	#region public functions
	//------------------------------------------------------------------
	// method   : public void SetImage(string path, int version, bool isComplete)
	// summary  : 表示イメージ設定処理
	// parameter: 
	//	path		:
	//  version		:
	//  isComplete	:
	//------------------------------------------------------------------
	public void SetImage(string path, int version, bool isComplete)
	{
		// The item stays hidden until its texture arrives; with a null or empty path it stays
		// hidden and gray is never set.
		m_ItemSprite.gameObject.SetActive(false);

		SetBgSpriteAlpha(0.7f);
		this.SetBgMode(isComplete);

		if (string.IsNullOrEmpty(path)) return;

		float bgwidth = (isComplete) ? m_BgSpriteForComplate.width : m_BgSprite.width;
		float bgheight = (isComplete) ? m_BgSpriteForComplate.height : m_BgSprite.height;
	    // Versions below -1 are raised to -1.
	    Singleton<HTTPRequest2>.I.LoadImage(
	        path, Mathf.Max(-1, version),
	        (texture, image_path) => {
				// Fits the texture's longer side to the background's shorter side, e.g. background
				// 100x80, texture 200x100: rate 0.4, sprite 80x40.
				float rate = Mathf.Min(bgwidth, bgheight)/Mathf.Max(texture.width, texture.height);
				m_ItemSprite.renderer.material.mainTexture = texture;
	            m_ItemSprite.width = texture.width*rate;
				m_ItemSprite.height = texture.height*rate;
				m_ItemSprite.Commit();
				m_ItemSprite.gameObject.SetActive(true);
				SetActiveGrayScale(true);
        }, null, 0f, false);
	}

	public void SetActiveGrayScale(bool isGray)
	{
		m_IsGray = isGray;
	}
	private void MoveAnchor(System.Action<float> onUpdate, System.Action onComplete)
	{
		iTween.ValueTo(this.gameObject, iTween.Hash(
			"id", "DestructRewardItem_MoveAnchor",
			"from", 0,
			"to", 1,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutCubic,
			"onupdate", (System.Action<float>)((val) => onUpdate(val)),
			"oncomplete", (System.Action)(() => onComplete())));		
	}
	public void GetAction()
	{
		// Only an item whose image has loaded can act, and clearing the flag stops a second run.
		if(!IsGray) { return; }
		
		SetActiveGrayScale(false);

		if(this.IsComplete){
		}
		MoveAnchor(
			(val) => {
				SetAnchorScaleRate(val);
				// Alpha reaches 1 at val 0.3; scale grows from 1 to 1.5.
				SetBgSpriteAlpha(Mathf.Min(0.7f+val, 1f));						
			},
			() => {
				Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_GetItem);
				m_BgSprite.color = Color.white;
				m_BgSprite.Commit();
				StartCoroutine(ReturnRane());
			});
	}

	private IEnumerator ReturnRane()
	{
		yield return new WaitForSeconds(0.5f);
		MoveAnchor(
			(val) => {
				// Scale rate falls from 1 to -0.8 (clamped from val 0.9), so scale ends at 0.6;
				// alpha holds 1 until val 0.7, then drops to 0.7.
				SetAnchorScaleRate(Mathf.Max(1f - val*2, -0.8f));
				SetBgSpriteAlpha(Mathf.Min(1.7f-val, 1f));
			},
			() => {
				SetBgSpriteAlpha(0.7f);
			});		
	}

	private void AnchorMoveAndScale(float val)
	{
		// Lifts the anchor by up to 50 units while scaling it.
		m_AnchorTrans.localPosition = Vector3Utils.YReplacedBy(m_AnchorTrans.localPosition, val*AnchorGrowY);	
		this.SetAnchorScaleRate(val);
	}
	private void SetAnchorScaleRate(float rate)
	{
		m_AnchorTrans.localScale = new Vector3(1+rate/2, 1+rate/2, 1);
	}
	private void SetBgSpriteAlpha(float alpha)
	{
		Color color = Color.white;
		color.a = alpha;
		m_BgSprite.color = color;
		m_BgSprite.Commit();	
	}

	public void SetBgMode(bool isComplete)
	{
		this.IsComplete = isComplete;
		// Exactly one of the two backgrounds is shown.
		m_BgSprite.gameObject.SetActive(!isComplete);
		m_BgSpriteForComplate.gameObject.SetActive(isComplete);
		if(isComplete) {
			m_ItemSprite.transform.position = 
				(m_BgSpriteForComplate.transform.position).Add(new Vector3(0, 10f, -2f));
		}
	}
	#endregion
}

/*
 * Shows one sub-quest row on a result screen: its description, the icon of its first reward, and
 * an achievement animation. SetData fills the text and colour from the model, greyed when the
 * quest is complete. It also sets up the reward icon and name, hides the achievement icon and
 * caches the model. PlayEvent, run afterwards as a coroutine, reads that cached model and plays
 * the icon tween and particle burst only for a quest achieved just now. Scrolling of both texts
 * starts a few frames later, once their objects have a visible scale.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class ResultSubQuest : MonoBehaviour {

	//show on Display	-------------------------
	[SerializeField] TextMesh m_Description;
	[SerializeField] GameObject m_IconBg, m_IconRad;
	[SerializeField] ToggleTransformTweener m_IconTransTweener;
	[SerializeField] ToggleColorTweener m_IconColorTweener;
	[SerializeField] GameObject m_ParticleLocator, m_CompleteParticlePrefab;
	/// <summary>
	/// Created once in Awake from the prefab and reused for every burst.
	/// </summary>
	ParticleSystem m_CompleteParticle = null;
	/// <summary>
	/// Written by SetData and read by PlayEvent, so SetData has to run first.
	/// </summary>
	SubQuestModel m_CachedModel = null;

	/// <summary>
	/// Names of the tween states passed to both toggle tweeners.
	/// </summary>
	string ICON_APPEAR = "Appear";
	string ICON_MOVED = "Moved";

	private void Awake(){
		m_IconTransTweener.Init();
		m_IconColorTweener.Init();

		GenerateParticle();
	}

	public void SetData( SubQuestModel model){
		var desc = model.desc;
		// Dark grey for a completed quest; the same colour tints the reward text and icon.
		var color = (model.IsComplete) ? GetGreyOutColor() : Color.white;
		
		m_Description.text	= desc;
		m_Description.color	= color;

		// Started here, but the coroutine waits until its targets have a usable scale.
		StartCoroutine( StartTextScrol() );

		// Only the first reward is shown; with a null or empty list the reward icon and text keep
		// their previous content.
		if( model.rewards != null && model.rewards.Count > 0 ){
			UserUSPresentModel reward = model.rewards[0];
			PresentModel presentModel = new PresentModel(){
				type		= reward.type,
				attributes	= reward.attributes,
			};

			SetupImage( presentModel, model.IsComplete );
			
			m_RewardDescription.text = presentModel.GetItemName() + " x" + presentModel.GetItemCountText();
			m_RewardDescription.color = color;
		}


		//init icon
		m_IconRad.SetActive(false);
		m_IconTransTweener.gameObject.SetActive(false);

		m_CachedModel = model;
	}

	//Animation
	public IEnumerator PlayEvent( Action onComplete ){

		var model		= m_CachedModel;
		// Checked in order: userStatus 0 first, then IsComplete, then NowAchieved. A model with
		// both IsComplete and NowAchieved takes the already-completed branch and gets no
		// animation.
		var uncomplete	= model.userStatus == 0;	//unachieve
		var complete	= model.NowAchieved;
		var completed	= model.IsComplete;		//achieved

		m_IconTransTweener.transform.ClearLocal();

		m_ParticleLocator.SetActive(true);

		if( uncomplete ){
			m_ParticleLocator.SetActive(false);
			if( onComplete != null ) onComplete();
		
		}else if( completed ){
			m_IconTransTweener.gameObject.SetActive(true);
			// For a quest achieved earlier, the icon shows directly in its Moved state without
			// tweening.
			m_IconColorTweener.Set( ICON_MOVED );
			if( onComplete != null ) onComplete();

		}else if( complete ){
			m_ParticleLocator.SetActive(false);
			m_IconTransTweener.gameObject.SetActive(true);

			m_IconTransTweener.Set( ICON_APPEAR );
			m_IconColorTweener.Set( ICON_APPEAR );

			// Waiting a frame lets the Appear state apply before the tween toward Moved starts.
			yield return null;

			m_IconTransTweener.PlayTween( ICON_MOVED, null );
			m_IconColorTweener.PlayTween( ICON_MOVED, null );

			yield return null;	//no move...!

			// Polls until the iTween component on the tweener's object is gone, which is taken as
			// the end of the move; each pass while it exists waits two frames.
			while( true ){
				var tween = m_IconTransTweener.GetComponent<iTween>();
				if( tween != null ){
					yield return null;
				}else{
					break;
				}
				yield return null;
			}

			// m_IconRad and the particle burst appear only after the move finishes, and onComplete
			// follows them.
			m_IconRad.SetActive(true);

			EmitParticle();
			m_ParticleLocator.SetActive(true);

			if( onComplete != null ) onComplete();

		}else{
			// Every other state still calls onComplete, so a caller waiting on it is not left
			// hanging.
			if( onComplete != null ) onComplete();
		}
	}

	void GenerateParticle(){
		// Keeps a second call from creating another instance.
		if( m_CompleteParticle != null ) return;

		var obj = Instantiate( m_CompleteParticlePrefab ) as GameObject;
		if( obj != null ){
			// The instance stays inactive, on this object's layer, until EmitParticle moves it
			// here and activates it.
			obj.SetActive(false);
			obj.SetLayer(gameObject.layer);
			m_CompleteParticle = obj.GetComponent<ParticleSystem>();
		}
	}
	void EmitParticle(){
		if( m_CompleteParticle != null ){
			m_CompleteParticle.transform.position = this.transform.position;
			m_CompleteParticle.gameObject.SetActive(true);
			// Emits maxParticles at once, as a single burst.
			m_CompleteParticle.Emit( m_CompleteParticle.maxParticles);
		}
	}

	IEnumerator StartTextScrol(){
		yield return null;	//last init
		yield return null;	//an frame initializing...
		// Waits while the text's world x-scale is below 0.01, because Init and the scroll check
		// should measure the text only once it has real size.
		while( m_ScrollText != null && m_ScrollText.transform.lossyScale.x < 0.01f ){
			yield return null;
		}

		if( m_ScrollText != null ){
			m_ScrollText.Init();
			m_ScrollText.CheckAndStartScroll();
		}

		while( m_ScrollRewardText != null && m_ScrollRewardText.transform.lossyScale.x < 0.01f ){
			yield return null;
		}

		if( m_ScrollRewardText != null ){
			m_ScrollRewardText.Init();
			m_ScrollRewardText.CheckAndStartScroll();
		}
	}



	Color GetGreyOutColor(){
		// 38 / 255 is about 0.149, a dark grey at full alpha.
		float grey = 38 / 255f;
		return new Color( grey, grey, grey, 1f);
	}


	void SetupImage( PresentModel presentModel, bool bIsComplete ){
		var type = presentModel.GetRewardType();
		
		// Equipment, item, element and consumable rewards use the list item view; coin, gem and
		// mate rewards use the present icon.
		var useListItemEquipment = UseListItemEquipment( type ); // どれかだったら
		ToggleIcon( useListItemEquipment );

		Color color = bIsComplete ? GetGreyOutColor() : Color.white;
		presentIcon.m_InitColor = color;
		
		switch (type) {
		case RewardModel.TYPE.COIN:
			// In battle, coins and gems go through UIPresentIconUS, which also takes the tint;
			// otherwise only SetType is called.
			if( CheckInBattle() ){
				presentIcon.gameObject.GetComponent<UIPresentIconUS>().SetImageUS( PresentIconType.COIN, color );

			}else{
				presentIcon.SetType( PresentIconType.COIN );
			}
			break;

		case RewardModel.TYPE.GEM:
			if( CheckInBattle() ){
				presentIcon.gameObject.GetComponent<UIPresentIconUS>().SetImageUS( PresentIconType.GEM, color );
				
			}else{
				presentIcon.SetType( PresentIconType.GEM);
			}
			break;

		case RewardModel.TYPE.MATE:
			presentIcon.SetType( PresentIconType.MATE);
			break;
		case RewardModel.TYPE.EQUIP:
			listItemEquipment.SetEquipmentData(presentModel.GetEquipmentModel(), false);
			break;
		case RewardModel.TYPE.ITEM:
			listItemEquipment.SetItemData(presentModel.GetItemModel(), false);
			break;
		case RewardModel.TYPE.ELEMENT:
			listItemEquipment.SetElementData(presentModel.GetElementModel(), false);
			break;
		case RewardModel.TYPE.CONSUMABLE:
			listItemEquipment.SetConsumableData(presentModel.GetConsumableModel(), false);
			break;
		}
		// The tint and cleared texts go to the list item view even when ToggleIcon has hidden it.
		listItemEquipment.m_InitColor = color;
		
		listItemEquipment.SetNoText();
		listItemEquipment.SetCountText(string.Empty);
		listItemEquipment.SetSynergy(false);
	}
	#region constant value
	static bool CheckInBattle(){
		// Counts as in battle when the battle token is longer than one character and the quest is
		// not a tower quest.
		return Singleton<DataTransferManager>.I.BattleToken.Length > 1 && !Singleton<DataTransferManager>.I.QuestInfo.IsTower;
	}
	static bool UseListItemEquipment( RewardModel.TYPE rewardType ){
		return	rewardType == RewardModel.TYPE.EQUIP || rewardType == RewardModel.TYPE.ITEM ||
				rewardType == RewardModel.TYPE.ELEMENT || rewardType == RewardModel.TYPE.CONSUMABLE;
	}
	#endregion



	//Rewards detail
	[HeaderAttribute("英語版")]
	[SerializeField] protected TextMeshScroller m_ScrollText;
	#region rewards equip Code
	//Equipment setting
	[HeaderAttribute("英語版")]
	[SerializeField] PrefabLocator _listItemEquipmentLocator;
	ListItemEquipment listItemEquipment {
		get {
			// Resolved through the locator on every access; nothing is cached here.
			return _listItemEquipmentLocator.GetInstance<ListItemEquipment>();
		}
	}
	void ToggleIcon(bool useListItemEquipment){
		listItemEquipment.gameObject.SetActive(useListItemEquipment);
		presentIcon.		 gameObject.SetActive(!useListItemEquipment);
	}

	//CommonIcon
	[HeaderAttribute("英語版")]
	[SerializeField] PrefabLocator _presentIconLocator;

	UIPresentIcon presentIcon {
		get {
			return _presentIconLocator.GetInstance<UIPresentIcon>();
		}
	}
	#endregion
	
	[HeaderAttribute("英語版")] [SerializeField] protected TextMeshScroller m_ScrollRewardText;
	[HeaderAttribute("英語版")] [SerializeField] TextMesh m_RewardDescription;

}

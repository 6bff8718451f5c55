using UnityEngine;
using System.Collections.Generic;


public class ResultSubQuestAchievement : MonoBehaviour {

	public TextMesh m_AchievementText;
	public TextMeshScroller m_Scroll;

	#region rewards equip Code
	//Equipment setting
	[SerializeField] PrefabLocator _listItemEquipmentLocator;
	ListItemEquipment listItemEquipment {
		get {
			return _listItemEquipmentLocator.GetInstance<ListItemEquipment>();
		}
	}

	void ToggleIcon(bool useListItemEquipment){
		listItemEquipment.gameObject.SetActive(useListItemEquipment);
		presentIcon.		 gameObject.SetActive(!useListItemEquipment);
	}

	//CommonIcon
	[SerializeField] PrefabLocator _presentIconLocator;
	UIPresentIcon presentIcon {
		get {
			return _presentIconLocator.GetInstance<UIPresentIcon>();
		}
	}
	#endregion

	//materialize effect
	public Transform m_EffectParenet;
	public GameObject m_CompleteEffectObj, m_NormalEffectObj;


	public void SetData( List<SubQuestModel> subInfo, PresentModel model, bool result ){
		// Without the text or the scroller, the icon and effect setup below is skipped.
		if( m_AchievementText == null ) return;

		m_AchievementText.text	= model.GetItemName() + " x" + model.GetItemCountText();

		//init everything...
		if( m_Scroll == null ) return;

		m_Scroll.Init();
		m_Scroll.CheckAndStartScroll();

		// True only when every sub quest is complete. An empty list also gives true, so the row is
		// greyed out.
		var achievementMaterializeCount = true;
		foreach( var item in subInfo ){
			if( !item.IsComplete ){
				achievementMaterializeCount = false;		//once failed
				break;
			}
		}
		var state = achievementMaterializeCount ? GetGreyOutColor() : Color.white;
		m_AchievementText.color	= state;

		SetupImage( model, achievementMaterializeCount );

		//achievementComplete -------------------
		bool achievementComplete = true;
		foreach( var item in subInfo ){
			if( !item.IsComplete ){
				achievementComplete = false;		//once failed
				break;
			}
		}

		// The completed effect is created only when result is false and all sub quests are done.
		if( !result ){
			if( achievementComplete ){
				CreateCompletedEffect();
			}
		}
	}

	Color GetGreyOutColor(){
		float v = 38 / 255f;
		return new Color( v, v, v, 1f);
	}


	void SetupImage( PresentModel presentModel, bool bIsComplete ){
		var type = presentModel.GetRewardType();

		var useListItemEquipment = UseListItemEquipment( type ); // どれかだったら
		ToggleIcon( useListItemEquipment );

		Color color = bIsComplete ? GetGreyOutColor() : Color.white;
		presentIcon.m_InitColor = color;

		switch (type) {
		case RewardModel.TYPE.COIN:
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
		listItemEquipment.m_InitColor = color;
		
		listItemEquipment.SetNoText();
		listItemEquipment.SetCountText(string.Empty);
		listItemEquipment.SetSynergy(false);
	}

	#region constant value
	static bool CheckInBattle(){
		return Singleton<DataTransferManager>.I.BattleToken.Length > 1 && !Singleton<DataTransferManager>.I.QuestInfo.IsTower;
	}
	static bool UseListItemEquipment( RewardModel.TYPE rewardType ){
		return	rewardType == RewardModel.TYPE.EQUIP || rewardType == RewardModel.TYPE.ITEM ||
				rewardType == RewardModel.TYPE.ELEMENT || rewardType == RewardModel.TYPE.CONSUMABLE;
	}
	#endregion


	public void CreateCompleteEffectAnimation(){
		if( m_EffectParenet == null ) return;

		var obj = Instantiate( m_CompleteEffectObj ) as GameObject;
		obj.transform.parent = m_EffectParenet;
		// The effect is placed at local (1,1,1) under the effect parent, not at its origin.
		obj.transform.localPosition = Vector3.one;
		obj.SetLayer( m_EffectParenet.gameObject.layer );
	}

	void CreateCompletedEffect(){
		if( m_EffectParenet == null ) return;

		var obj = Instantiate( m_NormalEffectObj ) as GameObject;
		obj.transform.parent = m_EffectParenet;
		obj.transform.localPosition = Vector3.one;
		obj.SetLayer( m_EffectParenet.gameObject.layer );
	}

}

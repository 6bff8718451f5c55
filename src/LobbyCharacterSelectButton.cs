using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lobby slot for one character: the model, stats and field synergy, plus the selection markers.
/// </summary>
public class LobbyCharacterSelectButton : MonoBehaviour
{
  [SerializeField]
  private EX2D_Button selectButton;
  [SerializeField]
  private exSpriteBorder selectedMarker;
  [SerializeField]
  private exSprite selectionNumberOne;
  [SerializeField]
  private exSprite selectionNumberTwo;
  [SerializeField]
  private exSpriteBorder windowBgPlayer;
  [SerializeField]
  private exSpriteBorder windowBgFriend;
  [SerializeField]
  private PrefabLocator _uiPlayerLocator;
  [SerializeField]
  private GameObject parameterPart;
  [SerializeField]
  private GameObject fieldSynergyPart;
	[SerializeField]
	private PrefabLocator _atkIconTextLocator;
	[SerializeField]
	private PrefabLocator _hpIconTextLocator;
	[SerializeField]
	private PrefabLocator _defIconTextLocator;
	[SerializeField]
	private PrefabLocator _weaponSynergyTextLocator;
	[SerializeField]
	private PrefabLocator _headSynergyTextLocator;
	[SerializeField]
	private PrefabLocator _bodySynergyTextLocator;
  [SerializeField]
  private GameObject loadingIndicator;
  private UIPlayer uiPlayer;
  private bool enableFieldSynergy;

	private EquipmentStatusIconText atkIconText{
		get{
			return _atkIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}
	private EquipmentStatusIconText hpIconText{
		get{
			return _hpIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}
	private EquipmentStatusIconText defIconText{
		get{
			return _defIconTextLocator.GetInstance<EquipmentStatusIconText>();
		}
	}
	private EquipmentFieldSynergyIconText weaponSynergyText{
		get{
			return _weaponSynergyTextLocator.GetInstance<EquipmentFieldSynergyIconText>();
		}
	}
	private EquipmentFieldSynergyIconText headSynergyText{
		get{
			return _headSynergyTextLocator.GetInstance<EquipmentFieldSynergyIconText>();
		}
	}
	private EquipmentFieldSynergyIconText bodySynergyText{
		get{
			return _bodySynergyTextLocator.GetInstance<EquipmentFieldSynergyIconText>();
		}
	}
	private Transform uiPlayerLocator{
		get{
			return this._uiPlayerLocator.transform;
		}
	}
  public void Init(Action<LobbyCharacterSelectButton> onPressed)
  {
    this.SetSelected(LOBBY_CHARACTER_SELECT_STATUS.NON_SELECT);
    // Old delegates are removed so calling Init again does not fire onPressed more than once.
    this.selectButton.RemovelAllDelegate();
    this.selectButton.SetOnPressedDelegate((OnButtonPressedDelegate) (btn =>
    {
      if (onPressed == null)
        return;
      onPressed(this);
    }));
  }

  public void SetIsPlayer(bool isPlayer)
  {
    this.windowBgPlayer.gameObject.SetActive(isPlayer);
    this.windowBgFriend.gameObject.SetActive(!isPlayer);
    this.GetComponent<EX2D_Button>().ButtonEnable = isPlayer;
  }

  public void SetCharaModel(CharaModel charaModel, List<CharaModel> selectedCharas, UIPlayer uiPlayer, List<FieldSynergy> fieldSynergy = null)
  {
    this.uiPlayer = uiPlayer;
    // The player model is reparented under this slot and its local transform is reset so it sits
    // at the slot origin.
    uiPlayer.CacheTrans.parent = this.uiPlayerLocator.transform;
    uiPlayer.CacheTrans.localPosition = Vector3.zero;
    uiPlayer.CacheTrans.localRotation = Quaternion.identity;
    uiPlayer.CacheTrans.localScale = Vector3.one;
    // Passive-skill stats use the other selected characters. squadFlag tells whether this
    // character is one of them.
    CharaModel[] array = selectedCharas.FindAll((Predicate<CharaModel>) (x => x.charaId != charaModel.charaId)).ToArray();
    bool squadFlag = selectedCharas.Exists((Predicate<CharaModel>) (x => x.charaId == charaModel.charaId));
    this.atkIconText.SetIconIndex(StatusIconIndex.ATK);
		this.atkIconText.SetText(charaModel.GetAtkIncludingPassiveSkill(array, squadFlag).ToString(), false);
    this.hpIconText.SetIconIndex(StatusIconIndex.HP);
		this.hpIconText.SetText(charaModel.GetHpIncludingPassiveSkill(array, squadFlag).ToString(), false);
    this.defIconText.SetIconIndex(StatusIconIndex.DEF);
		this.defIconText.SetText(charaModel.GetDefIncludingPassiveSkill(array, squadFlag).ToString(), false);
    this.weaponSynergyText.SetSynergyInfo(EQUIPMENT_TYPE.WEAPON, charaModel.weapon.material, fieldSynergy);
    this.headSynergyText.SetSynergyInfo(EQUIPMENT_TYPE.HEAD, charaModel.head.material, fieldSynergy);
    this.bodySynergyText.SetSynergyInfo(EQUIPMENT_TYPE.BODY, charaModel.body.material, fieldSynergy);
    // With no field synergy only the stats are shown and LateUpdate stops switching.
    if (fieldSynergy == null || fieldSynergy.Count == 0)
    {
      this.enableFieldSynergy = false;
      this.parameterPart.SetActive(true);
      this.fieldSynergyPart.SetActive(false);
    }
    else
      this.enableFieldSynergy = true;
  }

  public void EnableLoadingIndicator(bool enable)
  {
    this.loadingIndicator.SetActive(enable);
  }

  public void SetSelected(LOBBY_CHARACTER_SELECT_STATUS selectionStatus)
  {
    // MAIN shows marker one and SUB shows marker two. Any other status hides all the markers.
    bool flag1 = selectionStatus == LOBBY_CHARACTER_SELECT_STATUS.MAIN;
    bool flag2 = selectionStatus == LOBBY_CHARACTER_SELECT_STATUS.SUB;
    this.selectedMarker.gameObject.SetActive(flag1 || flag2);
    this.selectionNumberOne.gameObject.SetActive(flag1);
    this.selectionNumberTwo.gameObject.SetActive(flag2);
  }

  public UIPlayer GetUIPlayer()
  {
    return this.uiPlayer;
  }

  private void LateUpdate()
  {
    if (!this.enableFieldSynergy)
      return;
    // The stats and the synergy indicators take turns. The cosine period is 2π / 1.5, about 4.2 s,
    // so each one shows for about 2.1 s.
    float num = Mathf.Cos(Time.timeSinceLevelLoad * 1.5f);
    this.parameterPart.SetActive(0.0 <= (double) num);
    this.fieldSynergyPart.SetActive(0.0 > (double) num);
  }
}

/*
 * Lobby window for one participant's character slots. It resolves its select buttons and count
 * icons from PrefabLocators on first access and caches them. Init prepares the tweens and wires
 * each button so a press reports this window and the slot index. SetCharaModels, SetSelection and
 * SetIsPlayer then push data to every slot by index. The window and the ready label move between
 * the "Show" and "Initial" tween states, either animated or set instantly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LobbyRegularSelectWindow : MonoBehaviour
{
  [SerializeField]
  private TextMesh textPlayerName;
  [SerializeField]
  private PrefabLocator[] _characterSelectButtonLocators;
	/// <summary>
	/// Filled on the first read of characterSelectButtons and reused afterwards.
	/// </summary>
	private LobbyCharacterSelectButton[] __characterSelectButtons;
  [SerializeField]
  private PrefabLocator[] _lobbySelectCountIconLocators;
	private LobbySelectCountIcon[] __lobbySelectCountIcons;
  [SerializeField]
  private GameObject readyTextLocator;
  [SerializeField]
  private ToggleTransformTweener characterSelectTween;
  [SerializeField]
  private ToggleTransformTweener playerNameTween;
  [SerializeField]
  private ToggleTransformTweener readyTextTween;
  private bool isPlayer;

	private LobbyCharacterSelectButton[] characterSelectButtons{
		get{
			// The buttons are resolved once, so later changes to the locator array are not picked
			// up.
			if (this.__characterSelectButtons == null){
				this.__characterSelectButtons = Array.ConvertAll<PrefabLocator, LobbyCharacterSelectButton>(this._characterSelectButtonLocators, e => e.GetInstance<LobbyCharacterSelectButton>());
			}
			return this.__characterSelectButtons;
		}
	}
	private LobbySelectCountIcon[] lobbySelectCountIcons{
		get{
			if (this.__lobbySelectCountIcons == null){
				this.__lobbySelectCountIcons = Array.ConvertAll<PrefabLocator, LobbySelectCountIcon>(this._lobbySelectCountIconLocators, e => e.GetInstance<LobbySelectCountIcon>());
			}
			return this.__lobbySelectCountIcons;
		}
	}
  public void Init(Action<LobbyRegularSelectWindow, int> onCharacterPressed = null)
  {
    this.characterSelectTween.Init();
    this.playerNameTween.Init();
    this.readyTextTween.Init();
    foreach (LobbyCharacterSelectButton charaSelectButton in this.characterSelectButtons)
		{
			// The slot index is looked up when a press happens, by matching the pressed button in
			// the cached array, rather than being captured in the loop.
			Action<LobbyCharacterSelectButton> onPressed = delegate(LobbyCharacterSelectButton btn){
				if (onCharacterPressed != null){
					int slotIndex = Array.FindIndex<LobbyCharacterSelectButton>(this.characterSelectButtons, (LobbyCharacterSelectButton b) => b == btn);
					onCharacterPressed(this, slotIndex);
				}
			};
      charaSelectButton.Init(onPressed);
		}
    // The ready label starts hidden until SetReady(true, ...).
    this.readyTextLocator.SetActive(false);
  }

  public void SetPlayerInfo(QuestFriendModel friendModel)
  {
    this.textPlayerName.text = friendModel == null ? string.Empty : friendModel.name;
  }

  public void SetCharaModels(List<CharaModel> charaModels, List<CharaModel> selectedCharas, UIPlayer[] uiPlayers, List<FieldSynergy> fieldSynergy = null)
  {
    // The loop runs over the buttons, so charaModels and uiPlayers need at least that many
    // entries; slot i gets model i and UIPlayer i.
    for (int index = 0; index < this.characterSelectButtons.Length; ++index)
    {
      CharaModel charaModel = charaModels[index];
      LobbyCharacterSelectButton charaSelectButton = this.characterSelectButtons[index];
      charaSelectButton.SetCharaModel(charaModel, selectedCharas, uiPlayers[index], fieldSynergy);
    }
  }

  public void EnableLoadingIndicator(int index, bool enable)
  {
    this.characterSelectButtons[index].EnableLoadingIndicator(enable);
  }

  public void SetIsPlayer(bool isPlayer)
  {
    foreach (LobbyCharacterSelectButton characterSelectButton in this.characterSelectButtons)
      characterSelectButton.SetIsPlayer(isPlayer);
    foreach (LobbySelectCountIcon selectCountIcon in this.lobbySelectCountIcons)
      selectCountIcon.Init(isPlayer);
  }

  public void SetSelection(List<LOBBY_CHARACTER_SELECT_STATUS> selectionStatusList)
  {
    for (int index = 0; index < this.characterSelectButtons.Length; ++index)
    {
      LobbyCharacterSelectButton characterSelectButton = this.characterSelectButtons[index];
      LOBBY_CHARACTER_SELECT_STATUS selectionStatus = selectionStatusList[index];
      characterSelectButton.SetSelected(selectionStatus);
    }
    // Count icons light up from the first one, matching the number of MAIN or SUB entries. For
    // example, [MAIN, NON_SELECT, SUB] gives 2, so icons 0 and 1 show as selected.
    int count = selectionStatusList.FindAll((Predicate<LOBBY_CHARACTER_SELECT_STATUS>) (e => e == LOBBY_CHARACTER_SELECT_STATUS.MAIN || e == LOBBY_CHARACTER_SELECT_STATUS.SUB)).Count;
    for (int index = 0; index < this.lobbySelectCountIcons.Length; ++index)
    {
      LobbySelectCountIcon selectCountIcon = this.lobbySelectCountIcons[index];
      selectCountIcon.SetSelected(index < count);
    }
  }

  public void SetReady(bool ready, bool withAnimation)
  {
    if (ready)
      this.readyTextLocator.SetActive(true);
    string tweenName = !ready ? "Initial" : "Show";
    if (withAnimation)
      this.readyTextTween.PlayTween(tweenName, (Action<GameObject>) (obj =>
      {
        if (ready)
          return;
        this.readyTextLocator.SetActive(false);
      }));
    else
    {
      this.readyTextTween.Set(tweenName);
      if (ready)
        return;
      this.readyTextLocator.SetActive(false);
    }
  }

  public void Show(bool withAnimation)
  {
    this.PlayWindowTween("Show", withAnimation);
  }

  public void Hide(bool withAnimation)
  {
    this.PlayWindowTween("Initial", withAnimation);
  }

  private void PlayWindowTween(string tweenName, bool withAnimation)
  {
    if (withAnimation)
    {
      this.characterSelectTween.PlayTween(tweenName, null);
      this.playerNameTween.PlayTween(tweenName, null);
    }
    else
    {
      this.characterSelectTween.Set(tweenName);
      this.playerNameTween.Set(tweenName);
    }
  }

  public UIPlayer GetUIPlayerIndexAt(int index)
  {
    // For an index at or past the button count, null is returned instead of indexing the array.
    if (this.characterSelectButtons.Count<LobbyCharacterSelectButton>() <= index)
      return null;
    return this.characterSelectButtons[index].GetUIPlayer();
  }

  private void RequestAllAssetBundles(List<CharaModel> charaModels, Action onCompleted)
  {
    // A null or empty list completes at once. Otherwise every character's load commands go into
    // one ResourceManager.Load, and onCompleted runs when it finishes, with the loaded holders
    // discarded.
    if (charaModels == null || charaModels.Count <= 0)
    {
      onCompleted();
    }
    else
    {
      List<LoadCommand> loadCommands = new List<LoadCommand>();
      foreach (CharaModel charaModel in charaModels)
        loadCommands.AddRange(charaModel.GetLoadCommandList());
      Singleton<ResourceManager>.I.Load(loadCommands, (Action<Dictionary<string, ResourceHolder>>) (holders => onCompleted()), null, null);
    }
  }
}

/*
 * Loading-tips overlay that survives scene loads as a single instance. Awake keeps the first
 * instance, destroys later copies, and starts the root hidden. After each scene load the window is
 * re-centred on that scene's "GUI" object. Show picks a random tip by key, first from
 * showMessageLists, whose encoded strings can be replaced through SetMessageLists, and otherwise
 * from the serialized messageLists, whose entries name Message.Common_msg values. ShowImpl then
 * reveals the root, word-wraps the text, and shows or hides the character face.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadingTipsWindow : MonoBehaviour
{
  [SerializeField]
  private UICharaFace uiCharaFace;
  [SerializeField]
  private TextMesh textTips;
  [SerializeField]
  private List<LoadingTipsWindow.MessageList> messageLists;
  [SerializeField]
  private List<LoadingTipsWindow.MessageList> showMessageLists;
  [SerializeField]
  private GameObject root;
	private static LoadingTipsWindow _instance;

  private void Awake()
  {
    if (LoadingTipsWindow._instance != null)
    {
      UnityEngine.Object.Destroy(this.gameObject);
    }
    else
    {
      LoadingTipsWindow._instance = this;
      UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
      this.root.SetActive(false);
    }
  }

  private void OnLevelWasLoaded(int level)
  {
    GameObject guiObject = GameObject.Find("GUI");
    if (guiObject == null)
    {
      Debug.LogError("GUI does not exist in this scene...");
    }
    else
    {
      // The window takes its x and y from GUI's local position and keeps its own z.
      this.transform.localPosition = Vector3Utils.MergeZ(guiObject.transform.localPosition, this.transform.localPosition.z);
    }
  }

  public void Show(string tipsKey, UICharaFace.FACE_TYPE faceType)
  {
    this.ShowImpl(this.GetRandomMessage(tipsKey), faceType);
  }

  public void ShowSpecificText(string tipsText, UICharaFace.FACE_TYPE faceType)
  {
    this.ShowImpl(tipsText, faceType);
  }

  private void ShowImpl(string text, UICharaFace.FACE_TYPE faceType)
  {
    this.root.SetActive(true);
    // Wrapping needs a TextWordWrapper component on the same object as the TextMesh.
    this.textTips.text = this.textTips.GetComponent<TextWordWrapper>().WrapText(text);
    // FACE_TYPE.NONE hides the face; any other type shows it with that icon.
    if (faceType != UICharaFace.FACE_TYPE.NONE)
    {
      this.uiCharaFace.gameObject.SetActive(true);
      this.uiCharaFace.SetIcon(faceType, null);
    }
    else
      this.uiCharaFace.gameObject.SetActive(false);
  }

  public void Hide()
  {
    this.root.SetActive(false);
  }

  public void SetMessageLists(List<LoadingTipsWindow.MessageList> messages)
  {
    // A null or empty list is ignored, so the previous override stays in place.
    if (messages == null || messages.Count == 0)
      return;
    this.showMessageLists = messages;
  }

  private string GetRandomMessage(string tipsKey)
  {
    if (this.showMessageLists != null && this.showMessageLists.Count > 0)
    {
      // If the override has no entry for the key, lookup falls through to the built-in lists.
      LoadingTipsWindow.MessageList messageList = this.showMessageLists.Find((Predicate<LoadingTipsWindow.MessageList>) (e => e.key == tipsKey));
      if (messageList != null)
      {
        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // Count - 1.
        int index = UnityEngine.Random.Range(0, messageList.messages.Count);
        return GameString.DecodeString(messageList.messages[index]);
      }
    }
    LoadingTipsWindow.MessageList tipsList = this.messageLists.Find((Predicate<LoadingTipsWindow.MessageList>) (e => e.key == tipsKey));
    if (tipsList == null)
    {
      // For an unknown key, the error is logged and empty text is returned, so the window shows no
      // tip.
      Debug.LogError("[LoadingTipsWindow] Unkown key : " + tipsKey);
      return string.Empty;
    }
    int tipsIndex = UnityEngine.Random.Range(0, tipsList.messages.Count);
    // Built-in entries must be exact Message.Common_msg names, because Enum.Parse throws on any
    // other string.
    Message.Common_msg result = (Message.Common_msg) Enum.Parse(typeof (Message.Common_msg), tipsList.messages[tipsIndex]);
    return GameString.GetString(result, -1);
  }

  [Serializable]
  public class MessageList
  {
    public string key;
    public List<string> messages;
  }
}

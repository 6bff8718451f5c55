/*
 * Holds editor-set data for one tutorial step: the target menu and button, the talk message keys
 * and face, balloon offsets, and optional arrow and frame placement for portrait and landscape.
 * UITutTalk pairs a face type with a message key.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 1チュートリアル項目のパラメータ.
/// </summary>
public class UITutorialParam : ScriptableObject
{
	// メニュー
	public string targetMenuName = string.Empty;
	public int levelLimit = -1;
	public bool isEnableControll = true;
	public bool isEnableEscape = false;
	
	// 表示位置情報
	public string targetButtonName = string.Empty;			//指定ボタンの名前
	public string childSpriteName = string.Empty;			//指定ボタン内の子スプライトの名前(ナビキャラ)

	// キャラボイス
	public UICharaFace.FACE_TYPE faceType;
	public List<string> talkMessageKeyList = new List<string>();
	public float ofsTalkZ = 0.0f;
	public bool isTalkedClose = false;
	public bool nextToOpen = false;					// 「そのままの流れで会話を繋げる(終わった後一定時間たったら次が始まる)」ために必要
	public float nextOpenWaitSec = 0.0f;			// nextToOpenの時、次の吹き出しを開けるまで数秒待つ
	public bool isTalkeToNext = false;				// 会話を繋げる(何かタップすると吹き出しを閉じて、新しい吹き出しを開く)のに必要
	public Vector2 ofsPortraitTalk = new Vector2(0.5f, 0.7f);		//キャラ画像基準の吹き出し原点
	public Vector2 ofsLandscapeTalk = new Vector2(0.5f, 0.75f);

	// 矢印表示
	public bool isArrow = false;
	/// <summary>
	/// Portrait and landscape each have their own anchor and offset, so the arrow is placed
	/// separately for each orientation.
	/// </summary>
	public ARROW_ANCHOR anchorPortrait;
	public ARROW_ANCHOR anchorLandscape;
	public Vector3 offsetPortraitArrow = Vector3.zero;
	public Vector3 offsetLandscapeArrow = Vector3.zero;

	// フレーム表示
	public bool isFrame = false;
	/// <summary>
	/// Frame offsets are likewise kept apart for portrait and landscape.
	/// </summary>
	public Vector3 offsetPortraitFrame = Vector3.zero;
	public Vector3 offsetLandscapeFrame = Vector3.zero;
	
	// 以下は特殊なものが参照するもの
	public bool onEndRequestAPILoginbonus = false;		// API実行を待って処理を走らせる型
	
	// デバッグ
	[Multiline] public string memo;
}

/// <summary>
/// 吹き出しチャットを制御する一連のデータ.
/// </summary>
[System.Serializable]
public class UITutTalk
{
	public UICharaFace.FACE_TYPE faceType;
	public string msgKey = string.Empty;

	/// <summary>
	/// The parameterless constructor leaves msgKey empty and faceType at the enum's default value.
	/// </summary>
	public UITutTalk()
	{
	}
}

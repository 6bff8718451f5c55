/*
 * Builds image paths for equipment-slot graphics and drives a slot widget that shows an equipped
 * piece, a lock mark, a selection frame and a slot frame, each loaded asynchronously through
 * HTTPRequest2. SetSlotData hides every icon, bumps a load generation counter, then starts the
 * loads. Each LoadIcon callback drops its result if SetSlotData has run again since, so a reused
 * slot never receives a stale image. The slot-frame load also sizes the collider and an invisible
 * ripple copy of the frame, exposed through RippleSprite. Button presses reach the callback stored
 * by the latest SetSlotData call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentSlotIcon : MonoBehaviour {
    // 装備枠タイプ
    public enum Type {
        Lock,

        Select,

        Slot
    }

    // サイズ
    public enum Size {
        Large,

        Small
    }

    // 装備枠タイプ別のファイル名
    private static string sfx_lock = "lock";

    private static string sfx_select = "select";

    private static string sfx_slot = "slot";

    // 装備枠タイプ別のファイル名辞書
    private static Dictionary<Type, string> typeSuffixDictionary = new Dictionary<Type, string>() {
        { Type.Lock,    sfx_lock },
        { Type.Select,  sfx_select },
        { Type.Slot,    sfx_slot },
    };

    // サイズ別のファイル名
    private static string sfx_large = "m";

    /// <summary>
    /// Size suffixes are "m" for Large and "s" for Small, so a Small piece named "sword" resolves
    /// to "element/sword_s".
    /// </summary>
    private static string sfx_small = "s";

    // サイズ別のファイル名辞書
    private static Dictionary<Size, string> sizeSuffixDictionary = new Dictionary<Size, string>() {
        { Size.Large,   sfx_large },
        { Size.Small,   sfx_small },
    };

    /// <summary>
    /// パーツ画像のパスを取得
    /// </summary>
    /// <param name="imageName">画像名</param>
    /// <param name="size">サイズ</param>
    /// <returns>パーツ画像のパス</returns>
    public static string GetElementPieceImagePath(string imageName, Size size) {
        // A null or empty name yields string.Empty instead of a path. Otherwise the size suffix is
        // appended, e.g. ("sword", Size.Large) gives "element/sword_m".
        if (string.IsNullOrEmpty(imageName)) {
            return string.Empty;
        } else {
            return "element/" + string.Join("_", new string[] { 
                imageName,
                sizeSuffixDictionary[size]
            });
        }
    }

    /// <summary>
    /// サムネイル画像のパスを取得
    /// </summary>
    /// <param name="elementImageNamePrefix">画像名プレフィックス</param>
    /// <returns>サムネイル画像のパス</returns>
    public static string GetElementThumbnailImagePath(string elementImageNamePrefix) {
        if (string.IsNullOrEmpty(elementImageNamePrefix)) {
            return string.Empty;
        } else {
            // Joining a one-element array adds no separator, so the result is just "element/"
            // followed by the prefix.
            return "element/" + string.Join("_", new string[] {
                elementImageNamePrefix,
            });
        }
    }

    /// <summary>
    /// 装備枠画像のパスを取得
    /// </summary>
    /// <param name="slotImageNamePrefix">装備枠画像名プレフィックス</param>
    /// <param name="type">装備枠タイプ</param>
    /// <param name="size">サイズ</param>
    /// <returns>装備枠画像のパス</returns>
    public static string GetSlotImagePath(string slotImageNamePrefix, Type type, Size size) {
        if (string.IsNullOrEmpty(slotImageNamePrefix)) {
            return string.Empty;
        } else {
            // Prefix, type suffix and size suffix are joined by "_", e.g. ("frame", Type.Select,
            // Size.Small) gives "element/frame_select_s".
            return "element/" +string.Join("_", new string[] {
                slotImageNamePrefix,
                typeSuffixDictionary[type],
                sizeSuffixDictionary[size]
            });
        }
    }

    [SerializeField]
    private exSprite m_LockIconSprite;

    [SerializeField]
    private exSprite m_ElementIconSprite;

    [SerializeField]
    private exSprite m_SlotIconSprite;

    [SerializeField]
    private exSprite m_SelectIconSprite;

    [SerializeField]
    private exSpriteBorder m_LeftArm;

    [SerializeField]
    private exSpriteBorder m_LeftArmS;

    [SerializeField]
    private EX2D_Button m_Button;

    private Action m_OnButtonPressed;

    /// <summary>
    /// An invisible copy of the slot frame, created in SetSlotData and parented under the frame;
    /// each later call destroys and replaces it.
    /// </summary>
    private exSprite m_RippleSprite;

    /// <summary>
    /// Incremented on each SetSlotData call; LoadIcon captures it so callbacks from superseded
    /// calls are ignored.
    /// </summary>
    private int m_LoadGeneration;

    public exSprite RippleSprite {
        get { return m_RippleSprite; }
    }

    private void Awake() {
        // Routes the button's press to OnButtonPressed, which forwards it to whatever callback the
        // latest SetSlotData stored.
        m_Button.SetOnPressedDelegate(OnButtonPressed);
    }

    public void SetSlotData(string elementImageName, int elementImageVersion, string slotImageNamePrefix, int slotImageVersion, Size size, bool isLocked, bool isSelected, bool isEnableLeft, float leftWidth, Action onPressed = null) {
        // Bumping the generation first invalidates every load still pending from an earlier call,
        // before the icons are hidden and reloaded.
        m_LoadGeneration++;
        m_ElementIconSprite.gameObject.SetActive(false);
        m_LockIconSprite.gameObject.SetActive(false);
        m_SelectIconSprite.gameObject.SetActive(false);
        m_SlotIconSprite.gameObject.SetActive(false);

        // This replaces any earlier press callback rather than adding to it; null leaves presses
        // with no effect.
        this.m_OnButtonPressed = onPressed;

        // 装備武器
        if (!string.IsNullOrEmpty(elementImageName)) {
            // 武器
            LoadIcon(
                m_ElementIconSprite,
                GetElementPieceImagePath(elementImageName, size),
                elementImageVersion);

            // 鍵
            // 通常サイズじゃない場合は鍵は表示しない
            if (size == Size.Large) {
                // The lock is loaded only when a piece is equipped, the slot is Large and isLocked
                // is set.
                if (isLocked) {
                    LoadIcon(
                        m_LockIconSprite,
                        GetSlotImagePath(slotImageNamePrefix, Type.Lock, size),
                        slotImageVersion);
                }
            }
        }

        // 装備選択中
        m_SelectIconSprite.gameObject.SetActive(isSelected);

        // 通常サイズじゃない場合は選択枠は表示しない
        if (size == Size.Large) {
            // enableOnLoadSuccess is false so that finishing the load does not override the
            // isSelected state set just above; only the texture and size change.
            LoadIcon(
                m_SelectIconSprite,
                GetSlotImagePath(slotImageNamePrefix, Type.Select, size),
                slotImageVersion,
                delegate {
                    // onSuccess
                },
                false);
        }

        // エフェクトが残っている場合はここで削除する
        if(m_RippleSprite != null) {
            // Deactivating and detaching the old ripple takes it out of the frame's hierarchy at
            // once, because Destroy only completes at the end of the frame.
            m_RippleSprite.gameObject.SetActive(false);
            m_RippleSprite.transform.parent = null;
            GameObject.Destroy(m_RippleSprite.gameObject);
            m_RippleSprite = null;
        }

        // 装備枠
        GameObject go = Instantiate(m_SlotIconSprite.gameObject) as GameObject;
        // The clone is made from the slot frame while that frame is inactive, so the clone starts
        // inactive. It sits as a child at local z -1 with zero x/y scale, and only the load
        // callback below activates it.
        go.transform.parent = m_SlotIconSprite.transform;
        go.transform.ClearLocal();
        go.transform.localPosition = new Vector3(0, 0, -1);
        go.transform.localScale = new Vector3(0, 0, 1);  // スケールを0にする

        m_RippleSprite = go.GetComponent<exSprite>();
        LoadIcon(
            m_SlotIconSprite,
            GetSlotImagePath(slotImageNamePrefix, Type.Slot, size),
            slotImageVersion,
            delegate {
                // サイズ変更
                GetComponent<BoxCollider>().size = new Vector3(m_SlotIconSprite.width, m_SlotIconSprite.height, 0);

                // リップル側にプロパティだけコピー
                exSprite rippleSprite = m_RippleSprite;
                // The callback sizes the collider from the frame's committed width and height,
                // then gives the ripple the loaded texture's pixel size and a white colour.
                Texture texture = m_SlotIconSprite.renderer.sharedMaterial.mainTexture;

                // 色変更
                rippleSprite.color = Color.white;

                // サイズ変更
                rippleSprite.width = texture.width;
                rippleSprite.height = texture.height;
                rippleSprite.Commit();

                // 表示
                m_RippleSprite.gameObject.SetActive(true);
            }, true
        );

        // Large uses m_LeftArm and Small uses m_LeftArmS. The arm's x is set to -leftWidth/2 while
        // its y and z are kept, e.g. a leftWidth of 40 gives x -20.
        exSpriteBorder leftArm = (size == Size.Large ? m_LeftArm : m_LeftArmS);
        leftArm.gameObject.SetActive(isEnableLeft);
        leftArm.transform.localPosition = leftArm.transform.localPosition.MergeX(-leftWidth / 2);
        leftArm.width = leftWidth;
        leftArm.Commit();

        // 使わない方の腕は非表示
        exSpriteBorder leftArmForLevel = (size != Size.Small ? m_LeftArmS : m_LeftArm);
        leftArmForLevel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 装備枠上にカーソルを置く
    /// </summary>
    /// <param name="isSelected">選択したかどうか</param>
    public void Select(bool isSelected) {
        // ///////////////////////////////////////////////////
        // ボタンの輪郭の強調
        // ///////////////////////////////////////////////////
        m_SelectIconSprite.gameObject.SetActive(isSelected);
    }

    private void LoadIcon(
        exSprite sprite,
        string path,
        int version,
        Action onSuccess = null,
        bool enableOnLoadSuccess = true
    ) {
        // Captures the generation at request time. The callback discards the texture if
        // SetSlotData has run again or the sprite is gone.
        int generation = m_LoadGeneration;
        // A failed load runs an empty handler, so the sprite stays as SetSlotData left it.
        HTTPRequest2.I.LoadImage(
            path,
            version,
            (Texture2D texture, string image_path) => {
                if (sprite == null || generation != m_LoadGeneration) {
                    return;
                }

                if (enableOnLoadSuccess) {
                    sprite.gameObject.SetActive(true);
                }

                // キャッシュから探す
                TextureMemcache c = TextureMemcacheManager.I.GetCache(image_path);
                // A cache hit shares the cached material and texture. A miss writes to
                // renderer.material, which gives this renderer its own material instance, and sets
                // the blending shader and a white tint.
                if (c != null && c.material != null) {
                    Debug.Log("[Texture:g]Hit Cache " + image_path);
                    sprite.renderer.sharedMaterial = c.material;
                    sprite.renderer.sharedMaterial.mainTexture = c.texture;
                } else {
                    Debug.Log("[Texture:y]NOT Hit Cache " + image_path);
                    sprite.renderer.material.shader = Shader.Find("ex2D/Alpha Blended Custom");
                    sprite.renderer.material.color = Color.white;
                    sprite.renderer.material.mainTexture = texture;
                    sprite.color = Color.white;
                }

                // The sprite takes the texture's pixel size before Commit, and onSuccess runs only
                // after that, so callbacks can read the new width and height.
                sprite.width = texture.width;
                sprite.height = texture.height;
                sprite.Commit();

                // 汎用コールバック
                if (onSuccess != null) {
                    onSuccess();
                }
            },
            www => {
            }
        );
    }

    private void OnButtonPressed(EX2D_Button btn) {
        // 汎用ボタン
        if (m_OnButtonPressed != null) {
            m_OnButtonPressed();
        }
    }
}

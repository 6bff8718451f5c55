/*
 * Shows one status line made of an icon, a colon and either a single value or a min/slash/max
 * pair, optionally laid out centred. SetEquipmentInfo picks the model field to show from the icon
 * index and passes the text to SetText, which chooses the single or pair layout by splitting on
 * "/". For attack, defence and HP with an awakening bonus, the bonus goes into a separate swap
 * text. LateUpdate then cross-fades that text with the main value until StopSwapAnimation, Reset
 * or OnDisable clears the flag. The blink methods drive a TextMeshColorTween on whichever text is
 * active.
 */
using UnityEngine;

public class EquipmentStatusIconText : MonoBehaviour {
    [SerializeField]
    TextMesh textValue;

    [SerializeField]
    TextMesh textValueMin;

    [SerializeField]
    TextMesh textValueMax;

    [SerializeField]
    TextMesh textColon;

    [SerializeField]
    TextMesh textSlash;

    [SerializeField]
    PrefabLocator statusIconLocator;

    [SerializeField]
    Transform locator;

    [SerializeField]
    TextMesh textValueForSwap;

    /// <summary>
    /// These are the blink tween endpoints; StopBlink also restores the text colour to
    /// blinkFromColor.
    /// </summary>
    public Color blinkFromColor;
    public Color blinkToColor;

    /// <summary>
    /// When set, every layout change recomputes the locator's x so the icon and text are centred.
    /// </summary>
    public bool centering = false;

    /// <summary>
    /// スワッププレビューモードかどうか
    /// </summary>
    bool isRunnningSwapAnimation = false;

    /// <summary>
    /// スワッププレビューモードを止める
    /// </summary>
    public void StopSwapAnimation() {
        // Only clears the flag; both texts keep the alpha that LateUpdate last gave them.
        isRunnningSwapAnimation = false;
    }

    /// <summary>
    /// 内容をクリア
    /// </summary>
    public void Reset() {
        // アイコン
        statusIconLocator.GetInstance<UIStatusIcon>().gameObject.SetActive(false);

        // 数値
        textValue.text = string.Empty;

        // 最大値、最小値
        textValueMin.text = string.Empty;
        // The min and max objects keep their active state; only their text is cleared.
        textValueMax.text = string.Empty;

        // コロン
        textColon.gameObject.SetActive(false);

        // スラッシュ
        textSlash.gameObject.SetActive(false);

        // スワップ時に表示する文字列
        textValueForSwap.gameObject.SetActive(false);

        // スワッププレビューモードを止める
        StopSwapAnimation();
    }

    /// <summary>
    /// 装備情報を設定
    /// </summary>
    /// <param name="equipmentModel"></param>
    /// <param name="iconIndex"></param>
    public void SetEquipmentInfo(EquipmentModel equipmentModel, StatusIconIndex iconIndex) {
        // アイコン
        statusIconLocator.GetInstance<UIStatusIcon>().gameObject.SetActive(true);
        // The icon is shown and set before the switch, so an index with no case below still gets
        // the icon and colon but no new text.
        statusIconLocator.GetInstance<UIStatusIcon>().SetStatusIconIndex(iconIndex);

        // 値
        switch(iconIndex) {
            case StatusIconIndex.ATK:
                SetText(equipmentModel.atk.ToString());

                // The bonus goes to the swap text and starts the cross-fade. With no bonus the
                // animation is stopped, so a reused line stops fading an earlier bonus.
                if (equipmentModel.addedParamByAwake > 0) {
                    SetText("+" + equipmentModel.addedParamByAwake.ToString(), true);
                    StartSwapAnimation();
                } else {
                    StopSwapAnimation();
                }
                break;

            case StatusIconIndex.DEF:
                SetText(equipmentModel.def.ToString());

                if( equipmentModel.addedParamByAwake > 0 ){
                    SetText("+" + equipmentModel.addedParamByAwake.ToString(), true);
                    StartSwapAnimation();
                } else {
                    StopSwapAnimation();
                }
                break;

            case StatusIconIndex.HP:
                SetText(equipmentModel.hp.ToString());

                if (equipmentModel.addedParamByAwake > 0) {
                    SetText("+" + equipmentModel.addedParamByAwake.ToString(), true);
                    StartSwapAnimation();
                } else {
                    StopSwapAnimation();
                }
                break;

            // Lv
            case StatusIconIndex.LEVEL:
                // The "/" makes SetText use the min/slash/max layout, e.g. level 12 of 50 shows
                // "12", "/" and "50".
                SetText(equipmentModel.level.ToString() + "/" + equipmentModel.maxLevel.ToString());
                break;

            // コスト値
            case StatusIconIndex.COST:
                SetText(equipmentModel.cost.ToString());
                break;

            // 値段
            case StatusIconIndex.PRICE:
                SetText(equipmentModel.price.ToString());
                break;

            // 覚醒
            case StatusIconIndex.AWAKE:
                // With a maximum of zero or less, the whole object is hidden rather than showing a
                // zero maximum.
                if (equipmentModel.maxAwakeNum <= 0) {
                    // 非表示にする
                    gameObject.SetActive(false);
                } else {
                    gameObject.SetActive(true);
                    SetText(equipmentModel.awake.ToString() + "/" + equipmentModel.maxAwakeNum.ToString());
                }
                break;

            // スキルLv
            case StatusIconIndex.SKILLLEVEL:
                SetText(equipmentModel.skillLevel.ToString() + "/" + equipmentModel.maxSkillLevel.ToString());
                break;
        }

        //コロンを表示
        textColon.gameObject.SetActive(true);

        if (centering) {
            Centering();
        }
    }

    /// <summary>
    /// Sets only the icon and leaves the texts as they are; a caller then supplies its own value
    /// through SetText.
    /// </summary>
    public void SetIconIndex(StatusIconIndex iconIndex) {
        // アイコン
        statusIconLocator.GetInstance<UIStatusIcon>().gameObject.SetActive(true);
        statusIconLocator.GetInstance<UIStatusIcon>().SetStatusIconIndex(iconIndex);
    }

    /// <summary>
    /// テキストを設定
    /// なお、「/」が含まれている場合は、
    /// 自動的に最小値表示・最大値表示にする。
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text, bool for_swap = false) {
        // 点滅を止める
        StopBlink(for_swap);

        // /を含んでいるかどうか調べる
        string[] texts = text.Split('/');

        // 通常値
        if (texts.Length == 1) {
            // One part means the text has no "/". The value goes to the main text, or to the swap
            // text when for_swap is set, and the other of the two is hidden.
            textValueMin.gameObject.SetActive(false);
            textValueMax.gameObject.SetActive(false);

            // スラッシュ表示しない
            textSlash.gameObject.SetActive(false);

            // スワップ時
            if (for_swap) {
                textValue.gameObject.SetActive(false);

                textValueForSwap.gameObject.SetActive(true);
                textValueForSwap.text = text;
            } else {
                textValue.gameObject.SetActive(true);
                textValueForSwap.gameObject.SetActive(false);

                textValue.text = text;
            }
        }
        // min/maxパラメータ
        // スワップ時の表示非対応
        else if (texts.Length > 1) {
            // Only the first two parts are used, so "1/2/3" shows 1 and 2. for_swap has no effect
            // here and the swap text is hidden.
            textValueForSwap.gameObject.SetActive(false);

            // 通常値非表示
            textValue.gameObject.SetActive(false);

            // 最大値・最小値表示
            textValueMin.gameObject.SetActive(true);
            textValueMax.gameObject.SetActive(true);

            // スラッシュ表示
            textSlash.gameObject.SetActive(true);

            // 最小値
            textValueMin.text = texts[0];

            // 最大値
            textValueMax.text = texts[1];

            // The positions depend on the widths of the texts just assigned, so the layout runs
            // after they are set.
            LevelTextPositionFix();
        }

        if (centering) {
            Centering();
        }
    }

    /// <summary>
    /// 強調表示をする
    /// </summary>
    public void StartBlink(bool forswap = false, bool ismax = false) {
        // The priority is the swap text (when forswap is set and it is visible), then the main
        // value, then max (when ismax is set), then min. If none is active, nothing blinks.
        TextMeshColorTween tween;

        if (forswap && textValueForSwap.gameObject.activeInHierarchy) {
            tween = textValueForSwap.GetComponent<TextMeshColorTween>();
        } else if (textValue.gameObject.activeSelf) {
            tween = textValue.GetComponent<TextMeshColorTween>();
        } else if (ismax && textValueMax.gameObject.activeSelf) {
            tween = textValueMax.GetComponent<TextMeshColorTween>();
        } else if (textValueMin.gameObject.activeSelf) {
            tween = textValueMin.GetComponent<TextMeshColorTween>();
        } else {
            return;
        }

        tween.fromColor = blinkFromColor;
        tween.toColor = blinkToColor;
        tween.Play();
    }

    /// <summary>
    /// 強調表示を止める
    /// </summary>
    public void StopBlink(bool forswap = false, bool ismax = false) {
        // forswap wins over ismax. With neither, both the main value and min are stopped, so the
        // max text is reset only when ismax is passed without forswap.
        if (forswap) {
            textValueForSwap.GetComponent<TextMeshColorTween>().Stop();
            textValueForSwap.color = blinkFromColor;
        } else if (ismax) {
            textValueMax.GetComponent<TextMeshColorTween>().Stop();
            textValueMax.color = blinkFromColor;
        } else {
            textValue.GetComponent<TextMeshColorTween>().Stop();
            textValue.color = blinkFromColor;

            textValueMin.GetComponent<TextMeshColorTween>().Stop();
            textValueMin.color = blinkFromColor;
        }
    }

    private void LevelTextPositionFix()
    {
        // Each width is the world-space bounds divided by world scale, giving a width in local
        // units. Slash and max are placed after min, measured from min's position: widths of 20, 6
        // and 20 put the slash at +23 and max at +36.
        float w0 = textValueMin.renderer.bounds.size.x/textValueMin.transform.lossyScale.x;
        float w1 = textSlash.renderer.bounds.size.x/textSlash.transform.lossyScale.x;
        float w2 = textValueMax.renderer.bounds.size.x/textValueMax.transform.lossyScale.x;
        textSlash.transform.localPosition = textValueMin.transform.localPosition.AddX(w0 + w1/2);
        textValueMax.transform.localPosition = textValueMin.transform.localPosition.AddX(w0 + w1 + w2/2);
    }
    
    private void Centering()
    {
        float width = 0;

        UIStatusIcon statusIcon = statusIconLocator.GetInstance<UIStatusIcon>();
        // The total width is the icon plus whichever text layout is active, and the locator moves
        // left by half of the text part. E.g. an icon of 10 and a value of 30 give a width of 40
        // and a shift of -(20 - 5) = -15, before dividing by this object's scale.
        float wIcon = statusIcon.renderer.bounds.size.x / statusIcon.transform.lossyScale.x;
        width += wIcon;

        if (textValue.gameObject.activeSelf)
        {
            float wValue = textValue.renderer.bounds.size.x/textValue.transform.lossyScale.x;
            width += wValue;
        }
        else if (textValueMin.gameObject.activeSelf)
        {
            float wMin = textValueMin.renderer.bounds.size.x/textValueMin.transform.lossyScale.x;
            float wSlash = textSlash.renderer.bounds.size.x/textSlash.transform.lossyScale.x;
            float wMax = textValueMax.renderer.bounds.size.x/textValueMax.transform.lossyScale.x;
            width += wMin;
            width += wSlash;
            width += wMax;
        }
        locator.localPosition = locator.localPosition.MergeX(-(width/2 - wIcon/2) / this.transform.lossyScale.x);
    }

    /// <summary>
    /// スワッププレビューモードを開始し、文字列を交互に点滅させるアニメーション
    /// </summary>
    public void StartSwapAnimation() {
        if (!isRunnningSwapAnimation) {
            isRunnningSwapAnimation = true;
        }
        // SetText for the swap value hid the main text, so it is reactivated here for LateUpdate
        // to fade.
        textValue.gameObject.SetActive(true);
        if (centering) {
            Centering();
        }
    }

    /// <summary>
    /// 文字列のアルファ値の設定
    /// </summary>
    /// <param name="alpha"></param>
    void SetAlpha(float alpha, bool is_swap) {
        // Activates the chosen text each time, so a text that has faded out is still active at
        // alpha 0.
        if (is_swap) {
            textValueForSwap.gameObject.SetActive(true);
            textValueForSwap.color = new Color(
                textValueForSwap.color.r,
                textValueForSwap.color.g,
                textValueForSwap.color.b,
                alpha);
        } else {
            textValue.gameObject.SetActive(true);
            textValue.color = new Color(
                textValue.color.r,
                textValue.color.g,
                textValue.color.b,
                alpha);
        }
    }

    void LateUpdate() {
        // スワッププレビューモード
        if (isRunnningSwapAnimation) {
            // cos(t*1.5) repeats about every 4.19 seconds. While it is positive, the main value
            // shows at that alpha and the swap text is transparent; while it is negative, the
            // reverse. Only one text is visible at a time, and each reaches full alpha once per
            // cycle.
            float waveY = Mathf.Cos(Time.timeSinceLevelLoad * 1.5f);

            if (waveY > 0) {
                SetAlpha(0, true);
                SetAlpha(waveY, false);
            } else {
                SetAlpha(-waveY, true);
                SetAlpha(0, false);
            }
        }
    }

    void OnEnable() {
        if (centering) {
            Centering();
        }

        // When the main value is not active, the pair layout may be showing, so its positions are
        // recomputed on enable.
        if (!textValue.gameObject.activeInHierarchy) {
            LevelTextPositionFix();
        }
    }
    
    void OnDisable() {
        // Disabling ends the cross-fade; StartSwapAnimation must be called again after
        // re-enabling.
        StopSwapAnimation();
    }
}

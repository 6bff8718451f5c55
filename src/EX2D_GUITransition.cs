/*
 * Panel transitions are chosen by name. ExecAnimation finds a public static method of this class
 * with that name through reflection and calls it with the target GameObject, logging any exception
 * instead of rethrowing it. Each In transition ends by sending OnOpened to the object and each Out
 * transition ends with OnClosed, either through SendMessage directly, a 0.5 s coroutine, or
 * iTween's oncomplete message. Slides move the object by 1000 units on one axis, scale transitions
 * tween localScale, and fades tween the alpha of every exSprite, exSpriteBorder and TextMesh
 * beneath the object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class EX2D_GUITransition
{
    // 印象を壊さず、しばらく使いまわしてみます。
    public static iTween.EaseType EaseType = iTween.EaseType.easeInOutQuad;

    /// <summary>
    /// Message names the panel receives when a transition finishes.
    /// </summary>
    public static string OnOpened = "OnOpened";
    public static string OnClosed = "OnClosed";

    public static void ExecAnimation(this GameObject aObject, string iAnimation)
    {
        try
        {
            // GetMethod with only a name searches public methods, so "Delay" resolves to the
            // single public overload; an unknown name gives null and the resulting exception is
            // caught and logged.
            typeof(EX2D_GUITransition).GetMethod(iAnimation).Invoke(null, new object[] { aObject });
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public static void ExecAnimation(GameObject aObject, GUI_TRANSITION iAnimation)
    {
        // The enum member's name must match a method name in this class.
        ExecAnimation(aObject, iAnimation.ToString());
    }

    // 何もしないトランスション
    public static void DefaultClose(GameObject aObject)
    {
        // Finishes at once with no animation.
        aObject.SendMessage(OnClosed);
    }

    public static void DefaultOpen(GameObject aObject)
    {
        aObject.SendMessage(OnOpened);
    }

    public static void Delay(GameObject aObject)
    {
        // The coroutine waits, then sends OnClosed to a closing panel and OnOpened otherwise; the
        // object needs a MonoBehaviour component or this throws.
        aObject.GetComponent<MonoBehaviour>().StartCoroutine(Delay(aObject.GetComponent<EX2D_GUIController>()));
    }

    private static IEnumerator Delay(EX2D_GUIController aPanel)
    {
        yield return new WaitForSeconds(0.5f);
        // The panel's state when the wait ends picks the message, so the same transition serves
        // opening and closing.
        aPanel.gameObject.SendMessage(aPanel.CurrentState == EX2D_GUIController.State.Closing ? OnClosed : OnOpened);
    }

    public static void FadeIn(GameObject aObject)
    {
        // Alpha is zeroed first so the object does not show at full opacity before the first tween
        // update.
        SetAlphaToUIParts(aObject, 0f);

        // ValueTo interpolates 0 to 1 over 0.25 s and passes each value to the onupdate delegate,
        // which reapplies alpha to all parts.
        Hashtable lIt = iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", 0.25f,
            "easetype", iTween.EaseType.linear,
            "onupdate", (Action<float>)((val) => SetAlphaToUIParts(aObject, val)),
            "oncomplete", OnOpened
            );

        iTween.ValueTo(aObject, lIt);
    }

    public static void FadeOut(GameObject aObject)
    {
        // Starts from 1 whatever the current alpha is.
        Hashtable lIt = iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", 0.25f,
            "easetype", iTween.EaseType.linear,
            "onupdate", (Action<float>)((val) => SetAlphaToUIParts(aObject, val)),
            "oncomplete", OnClosed
            );

        iTween.ValueTo(aObject, lIt);
    }

    public static void LeftIn(GameObject aObject)
    {
        // Example: the panel starts at local x = 1000 and MoveBy of -1000 ends it at x = 0,
        // entering from the right.
        aObject.transform.localPosition = Vector3.right * 1000f;

        Hashtable lIt = iTween.Hash(
            "amount", Vector3.right * -1000f,
            "time", 0.5f,
            "easetype", EaseType,
            "oncomplete", OnOpened
            );

        iTween.MoveBy(aObject, lIt);
    }

    public static void LeftOut(GameObject aObject)
    {
        // MoveBy is relative: from x = 0 the panel ends at x = -1000.
        Hashtable lIt = iTween.Hash(
            "amount", Vector3.right * -1000f,
            "time", 0.5f,
            "easetype", EaseType,
            "oncomplete", OnClosed
            );

        iTween.MoveBy(aObject, lIt);
    }

    public static void RightIn(GameObject aObject)
    {
        // Starts at x = -1000 and moves +1000 to end at 0.
        aObject.transform.localPosition = Vector3.left * 1000f;

        Hashtable lIt = iTween.Hash(
            "amount", Vector3.left * -1000f,
            "time", 0.5f,
            "easetype", EaseType,
            "oncomplete", OnOpened
            );

        iTween.MoveBy(aObject, lIt);
    }

    public static void RightOut(GameObject aObject)
    {
        Hashtable lIt = iTween.Hash(
            "amount", Vector3.left * -1000f,
            "time", 0.5f,
            "easetype", EaseType,
            "oncomplete", OnClosed
            );

        iTween.MoveBy(aObject, lIt);
    }

    public static void UpIn(GameObject aObject)
    {
        // Starts at y = -1000 and moves +1000 to end at 0.
        aObject.transform.localPosition = Vector3.down * 1000f;

        Hashtable lIt = iTween.Hash(
            "amount", Vector3.down * -1000f,
            "time", 0.5f,
            "easetype", EaseType,
            "oncomplete", OnOpened
            );

        iTween.MoveBy(aObject, lIt);
    }

    public static void UpOut(GameObject aObject)
    {
        Hashtable lIt = iTween.Hash(
            "amount", Vector3.down * -1000f,
            "time", 0.5f,
            "easetype", EaseType,
            "oncomplete", OnClosed
            );

        iTween.MoveBy(aObject, lIt);
    }

    public static void DownIn(GameObject aObject)
    {
        // Starts at y = 1000 and moves -1000 to end at 0.
        aObject.transform.localPosition = Vector3.up * 1000f;

        Hashtable lIt = iTween.Hash(
            "amount", Vector3.up * -1000f,
            "time", 0.5f,
            "easetype", EaseType,
            "oncomplete", OnOpened
            );

        iTween.MoveBy(aObject, lIt);
    }

    public static void DownOut(GameObject aObject)
    {
        Hashtable lIt = iTween.Hash(
            "amount", Vector3.up * -1000f,
            "time", 0.5f,
            "easetype", EaseType,
            "oncomplete", OnClosed
            );

        iTween.MoveBy(aObject, lIt);
    }

    public static void ScaleHeightIn(GameObject aObject)
    {
        aObject.transform.localPosition = Vector3.zero;
        // Height grows from 0 to 1 while width stays 1.
        aObject.transform.localScale = new Vector3(1f, 0f, 1f);
        Hashtable lIt = iTween.Hash(
            "scale", Vector3.one,
            "time", 0.5f,
            "easetype", EaseType,
            "oncomplete", OnOpened
            );

        iTween.ScaleTo(aObject, lIt);
    }

    public static void ScaleHeightOut(GameObject aObject)
    {
        Hashtable lIt = iTween.Hash(
            "scale", new Vector3(1f, 0f, 0f),
            "time", 0.5f,
            "easetype", EaseType,
            "oncomplete", OnClosed
            );

        iTween.ScaleTo(aObject, lIt);
    }

    public static void ScaleIn(GameObject aObject)
    {
        aObject.transform.localPosition = Vector3.zero;
        // easeOutBack overshoots past scale 1 briefly before settling.
        aObject.transform.localScale = Vector3.zero;
        Hashtable lIt = iTween.Hash(
            "scale", Vector3.one,
            "time", 0.2f,
            "easetype", iTween.EaseType.easeOutBack,
            "oncomplete", OnOpened
            );

        iTween.ScaleTo(aObject, lIt);
    }

    public static void ScaleOut(GameObject aObject)
    {
        Hashtable lIt = iTween.Hash(
            "scale", Vector3.zero,
            "time", 0.2f,
            "easetype", iTween.EaseType.easeOutBack,
            "oncomplete", OnClosed
            );

        iTween.ScaleTo(aObject, lIt);

    }

    //アルファ値を設定
    private static void SetAlphaToUIParts(GameObject aObject, float alpha)
    {
        //オブジェクト以下の子を全て取得
        List<exSprite> spriteComps = TransformExtension.GetAllComponents<exSprite>(aObject.transform);
        // All three part types are collected on each call, so parts added during a fade are still
        // covered.
        List<exSpriteBorder> borderComps = TransformExtension.GetAllComponents<exSpriteBorder>(aObject.transform);
        List<TextMesh> labelComps = TransformExtension.GetAllComponents<TextMesh>(aObject.transform);

        SetAlphaToExSprites(spriteComps, alpha);
        SetAlphaToExBorders(borderComps, alpha);
        SetAlphaToTextMesh(labelComps, alpha);
    }

    //EX2D_Spriteにアルファ値をセット
    private static void SetAlphaToExSprites(List<exSprite> sprites, float alpha)
    {
        foreach (exSprite parts in sprites)
        {
            Color col = parts.color;
            col.a = alpha;
            parts.color = col;
            // Commit is called after each color change; TextMesh below gets no such call.
            parts.Commit();
        }
    }

    //EX2D_SpriteBorderにアルファ値をセット
    private static void SetAlphaToExBorders(List<exSpriteBorder> borders, float alpha)
    {
        foreach (exSpriteBorder parts in borders)
        {
            Color col = parts.color;
            col.a = alpha;
            parts.color = col;
            parts.Commit();
        }
    }

    //EX2D_TextMeshにアルファ値をセット
    private static void SetAlphaToTextMesh(List<TextMesh> labels, float alpha)
    {
        foreach (TextMesh parts in labels)
        {
            Color col = parts.color;
            col.a = alpha;
            parts.color = col;
        }
    }
}

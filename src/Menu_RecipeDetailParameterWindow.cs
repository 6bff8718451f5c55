/*
 * Holds the recipe detail parameter panel. On Awake it builds its widget list, which holds only
 * the window background, then records the panel's local position and each widget's own. Reset
 * later moves the panel and every widget back to those recorded positions. SetParameters fills the
 * reward text with the recipe name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Menu_RecipeDetailParameterWindow : MonoBehaviour
{
    /////////////////////////////////////////////////////////////////////////

    public class Widget
    {
        [SerializeField]
        public GameObject root; // 画面上に存在するオブジェクト

        Vector3 defaultPos;

        public virtual void Init()
        {
            defaultPos = root.transform.localPosition;
        }

        public virtual void Reset()
        {
            root.transform.localPosition = defaultPos;
        }

        /// <summary>
        /// Does nothing here; the WindowBg override only forwards to it.
        /// </summary>
        public virtual void SetParameters(
            EquipmentModel equipment,
            Menu_GachaEquipmentDetail owner)
        {}

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }
    }

    /////////////////////////////////////////////////////////////////////////

    [System.Serializable]
    public class WindowBg : Widget
    {
        [SerializeField]
        public exSpriteBorder windowFrame;
        [SerializeField]
        public exSprite windowBg;
        [SerializeField]
        public exSprite windowBgFade;

        public override void SetParameters(
            EquipmentModel equipment,
            Menu_GachaEquipmentDetail owner)
        {
            base.SetParameters(equipment, owner);
        }
    }

    /////////////////////////////////////////////////////////////////////////
    [SerializeField]
    protected WindowBg windowBg;

    [SerializeField]
    public TextMesh textRecipeReward;

    [SerializeField]
    public TextMesh textCompleteInfo;

    /// <summary>
    /// Filled by SetWidgetsList in Awake and walked by Reset, so a widget has to be added there for
    /// its position to be restored.
    /// </summary>
    protected List<Widget> widgets = new List<Widget>();
    protected Vector3 rootDefautlPos;

    /// <summary>
    /// The list is built before Init runs on each entry, and all positions are captured here,
    /// before anything has moved.
    /// </summary>
    void Awake()
    {
        SetWidgetsList();
        rootDefautlPos = this.transform.localPosition;

        widgets.ForEach(e =>
        {
            e.Init();
        });
    }

    void SetWidgetsList()
    {
        widgets.Clear();
        widgets.Add(windowBg);
    }

    public void Reset()
    {
        this.transform.localPosition = rootDefautlPos;

        widgets.ForEach(e =>
        {
            e.Reset();
        });
    }

    /// <summary>
    /// Only the reward text is written; owner and textCompleteInfo are left untouched.
    /// </summary>
    public void SetParameters(RecipeModel recipe, Menu_RecipeDetail owner)
    {
        textRecipeReward.text = recipe.name;
    }
}

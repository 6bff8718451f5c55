/*
 * Shows the chosen base equipment: its icon, its level, awake and main-stat icons, and an
 * experience gauge with the expected gain. Init resets everything to an empty placeholder and
 * hides the detail objects. SetEquipmentInfo fills them in and caches the model and owner
 * controller. SetExpectedExp shows the expected gain and plays a punch animation when the value
 * changes. The detail button opens the equipment detail menu and hands it the favorite callback
 * stored by SetOnFavorite. The attraction animation pulses the icon and prompt text, and their
 * scale is restored shortly after it stops.
 */
using System;
using UnityEngine;

public class SingleEquipmentSelectionWindow : MonoBehaviour
{
    // Textメッシュに表示する概要テキスト
    [SerializeField] private TextMesh textDescription = null;
    // リストアイテムを指定するLocator
    [SerializeField] private PrefabLocator listItemEquipmentLocator = null;

    [SerializeField] private PrefabLocator LevelIconTextLocator = null;
    [SerializeField] private PrefabLocator equipmentStatusIconTextLocator = null;
    [SerializeField] private PrefabLocator costIconTextLocator = null;
    [SerializeField] private GameObject bgGroup = null;
    [SerializeField] private TextMesh textExpectedExpValue = null;
    [SerializeField] private TextMesh textNextExpValue = null;
    [SerializeField] private GouseiExpGaugeController expGauge = null;
    [SerializeField] private TextMesh textSelectBaseMessage = null;
    /// <summary>
    /// Hidden by Init and shown by SetEquipmentInfo, so these objects appear only once an equipment
    /// is set.
    /// </summary>
    [SerializeField] private GameObject[] initialDisabledObjects = null;

    [SerializeField] private EX2D_Button buttonDetail = null;

    private EX2D_GUIController ownerController;
    private EquipmentModel cachedEquipmentModel;

    /// <summary>
    /// Holds the last value passed to SetExpectedExp; the punch animation plays only when a new
    /// value differs from it.
    /// </summary>
    private float previousExp = 0;

    private Action<bool> OnSetFavoriteAction;

    public void Init()
    {
        // If the locator is missing, the whole reset is skipped, including the detail button
        // binding and the clearing of the stored controller and callback.
        if (listItemEquipmentLocator != null)
        {
            var li = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
            li.Reset();
            li.DeactivateAllCaption();
            li.SetCountText(string.Empty);
            li.SetEmptyEquipment();

            LevelIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();
            equipmentStatusIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();
            costIconTextLocator.GetInstance<EquipmentStatusIconText>().Reset();
            expGauge.Init();
            textExpectedExpValue.text = "0";
            textNextExpValue.text = string.Empty;
            textSelectBaseMessage.gameObject.SetActive(true);
            foreach (var obj in initialDisabledObjects)
            {
                obj.SetActive(false);
            }

            buttonDetail.SetOnPressedDelegate(OnButtonDetailPressed);

            // Drops the controller and favorite callback of any earlier selection.
            ownerController = null;
            OnSetFavoriteAction = null;
        }
    }

    public void SetDescription(string text)
    {
        textDescription.text = text;
    }
    public EquipmentModel GetEquipmentInfo()
    {
        return cachedEquipmentModel;
    }
    public void SetEquipmentInfo(EX2D_GUIController ownerController, EquipmentModel equipment)
    {
        this.ownerController = ownerController;
        cachedEquipmentModel = equipment;
        foreach (var obj in initialDisabledObjects)
        {
            obj.SetActive(true);
        }

        var li = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        li.SetEquipmentData(null, equipment);
        li.SetNoText();
        li.SetCountText(string.Empty);

        LevelIconTextLocator.GetInstance<EquipmentStatusIconText>().SetEquipmentInfo(equipment, StatusIconIndex.LEVEL);
        costIconTextLocator.GetInstance<EquipmentStatusIconText>().SetEquipmentInfo(equipment, StatusIconIndex.AWAKE);
        // The main-stat icon is the first positive value among atk, def and hp, in that order.
        // With atk 0, def 120 and hp 300 it shows DEF; when all three are zero it stays NONE.
        StatusIconIndex attr = StatusIconIndex.NONE;
        if (equipment.atk > 0) attr = StatusIconIndex.ATK;
        else if (equipment.def > 0) attr = StatusIconIndex.DEF;
        else if (equipment.hp > 0) attr = StatusIconIndex.HP;
        equipmentStatusIconTextLocator.GetInstance<EquipmentStatusIconText>().SetEquipmentInfo(equipment, attr);

        textNextExpValue.text = equipment.GetNecessaryExpForNextLevel().ToString();
        // The gauge maximum is the total experience for the current level. With 300 already
        // acquired and 200 still needed, the maximum is 500 and the current mark is 300.
        expGauge.SetMaxExp(equipment.GetNecessaryExpForNextLevel() + equipment.GetCurrentAcquiredExpInCurrentLevel());
        expGauge.SetNextExp(equipment.GetCurrentAcquiredExpInCurrentLevel());

        textSelectBaseMessage.gameObject.SetActive(false);
    }
    public void SetExpectedExp(int expected)
    {
        textExpectedExpValue.text = expected.ToString();
        // Compared before previousExp is overwritten.
        var play = previousExp != expected;
        previousExp = expected;
        // Animates only while the window's own object is active, and activates the text first so
        // the tween is visible.
        if (play && gameObject.activeSelf)
        {
            textExpectedExpValue.gameObject.SetActive(true);
            textExpectedExpValue.GetComponent<PunchScaleTween>().Play();
        }
        expGauge.SetExpectedExp(expected);
    }

    public void SetSynergy(bool enable)
    {
        var li = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        li.SetSynergy(enable);
    }

    public void SetOnIconTappedDelegate(EX2D_GUIController controller, Action onIconTapped)
    {
        EX2D_Button button = listItemEquipmentLocator.GetInstance<ListItemEquipment>().GetComponent<EX2D_Button>();
        button.CallBackClass = controller.gameObject;
        // The pressed button is ignored, and only onIconTapped is called.
        button.SetOnPressedDelegate((btn) =>
        {
            onIconTapped();
        });
    }

    public void StartAttractionAnimation()
    {
        // Invoke finds the method by name after 0.3 seconds, so renaming
        // StartAttractionAnimationImpl stops it from running without any compile error.
        Invoke("StartAttractionAnimationImpl", 0.3f);
    }
    private void StartAttractionAnimationImpl()
    {
        var li = listItemEquipmentLocator.GetInstance<ListItemEquipment>();

        iTweenEvent.GetEvent(listItemEquipmentLocator.gameObject, "Attraction").Play();
        iTweenEvent.GetEvent(textSelectBaseMessage.gameObject, "Attraction").Play();
    }
    public void StopAttractionAnimation()
    {
        var li = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        li.SetCountText(string.Empty);

        iTweenEvent.GetEvent(listItemEquipmentLocator.gameObject, "Attraction").Stop();
        iTweenEvent.GetEvent(textSelectBaseMessage.gameObject, "Attraction").Stop();

        // Waits 0.1 seconds after the tweens stop, then puts both objects back at unit scale from
        // wherever the tween left them.
        Invoke("StopAttractionAnimationImpl", 0.1f);
    }
    private void StopAttractionAnimationImpl()
    {
        listItemEquipmentLocator.transform.localScale = Vector3.one;
        textSelectBaseMessage.transform.localScale = Vector3.one;
    }

    public void SetOnFavorite(Action<bool> onSetFavorite)
    {
        OnSetFavoriteAction = onSetFavorite;
    }

    private void OnButtonDetailPressed(EX2D_Button btn)
    {
        var listItem = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        // Does nothing until the list item holds an equipment.
        if (listItem != null && listItem.equipment != null)
        {
            var menu = GUIManager.GetMenu<Menu_EquipmentDetail>();
            menu.SetEquipmentInfo(ownerController, listItem.equipment, false);
            menu.OpenPanel();
            // The favorite callback is passed to the menu after OpenPanel.
            menu.OnSetFavorite = OnSetFavoriteAction;
        }
    }
}

/*
 * Shows an equipment evolution pair: the base equipment with its name and level icon, the masked
 * target equipment, a progress arrow and a halo. SetEquipmentInfo and SetProgression each store
 * their part, then call CheckCanEvolve, which combines both. Evolution counts as possible only
 * when progress reaches 1 and the base is at its max level. Pressing the cell raises
 * ShinkaEquipmentSelected with the base model.
 */
using UnityEngine;

public class ListItemShinkaEquipment : MonoBehaviour {

    #region SerializeFiled

    [SerializeField]
    private PrefabLocator baseListItemEquipmentLocator;

    [SerializeField]
    private TextMesh textBaseEquipmentName;

    [SerializeField]
    private PrefabLocator baseEquipmentLevelIconTextLocator;

    [SerializeField]
    private PrefabLocator targetListItemEquipmentLocator;

    [SerializeField]
    private TextMesh textTargetEquipmentName;

    [SerializeField]
    private exSprite spriteAvailableHalo;

    [SerializeField]
    private PrefabLocator progressionArrowLocator;

    [SerializeField]
    private GameObject m_FavoiteMark;

    #endregion

    #region Private Members

    private EquipmentModel cachedBaseEquipmentModel;

    /// <summary>
    /// Starts at 0, so CanEvolve is false until SetProgression reports full progress.
    /// </summary>
    private float cachedProgression;

    private EX2D_Button button;

    #endregion

    #region Events

    public event System.Action<EquipmentModel> ShinkaEquipmentSelected;

    #endregion

    #region Monobehaviour Methods

	void Awake() {
		button = GetComponent<EX2D_Button>();
	    button.resetTransfromOnEnable = false;

	    button.SetOnPressedDelegate(btn => {
	        if (ShinkaEquipmentSelected != null)
	            ShinkaEquipmentSelected(cachedBaseEquipmentModel);
	    });
    }
    #endregion

    #region Public Methods

    public EquipmentModel GetBaseEquipmentInfo() {
        return cachedBaseEquipmentModel;
    }

    public void SetEquipmentInfo(EquipmentModel baseEquipmentModel, EquipmentModel targetEquipmentModel) {
        cachedBaseEquipmentModel = baseEquipmentModel;

        // The favorite mark shows only for favorite status 1.
        m_FavoiteMark.SetActive(cachedBaseEquipmentModel.favoriteStatus == 1);

        SetupListItemEquipment(baseListItemEquipmentLocator, baseEquipmentModel, true);
        textBaseEquipmentName.text = baseEquipmentModel.name;
        EquipmentStatusIconText bsc = baseEquipmentLevelIconTextLocator.GetInstance<EquipmentStatusIconText>();
        bsc.SetEquipmentInfo(baseEquipmentModel, StatusIconIndex.LEVEL);

        // The target is set up with enable false, which masks it under its frame.
        SetupListItemEquipment(targetListItemEquipmentLocator, targetEquipmentModel, false);
        textTargetEquipmentName.text = targetEquipmentModel.name;

        CheckCanEvolve();
    }

    public void SetProgression(float progress) {
        cachedProgression = progress;
        ShinkaProgressionArrow arrow = progressionArrowLocator.GetInstance<ShinkaProgressionArrow>();
        arrow.SetRatio(progress);
        CheckCanEvolve();
    }

    public void SetGUIControllerToDelegate( EX2D_GUIController controller) {
        button.CallBackClass = controller.gameObject;
    }

    public bool CanEvolve() {
        if (cachedBaseEquipmentModel == null) 
            return false;
        // Progress 1.0 with level 50 of max 50 gives true; level 49 of 50 gives false whatever the
        // progress.
        return cachedProgression >= 1.0f && cachedBaseEquipmentModel.level == cachedBaseEquipmentModel.maxLevel;
    }

    /// <summary>
    /// Changes only the mark; the cached model's favorite status is untouched.
    /// </summary>
    public void SetFavoriteBaseEquipment(bool isFavorite) {
        m_FavoiteMark.SetActive(isFavorite);
    }

    #endregion

    #region Private Methods

    private void CheckCanEvolve() {
        bool hoge = CanEvolve();
        // The halo and the arrow's scrolling both follow the same CanEvolve result.
        spriteAvailableHalo.gameObject.SetActive(hoge);
        ShinkaProgressionArrow arrow = progressionArrowLocator.GetInstance<ShinkaProgressionArrow>();
        arrow.Scroll(hoge);
    }

    private void SetupListItemEquipment(PrefabLocator listItemEquipmentLocator, EquipmentModel equipmentModel, bool enable) {
		var itemEquipmentInstance = listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        itemEquipmentInstance.SetNoText();
        itemEquipmentInstance.SetEquipmentData(null, equipmentModel, null, false, true);
        itemEquipmentInstance.ButtonEnable(false);
        // The mask is the inverse of enable, so the base (true) is unmasked.
        itemEquipmentInstance.SetMaskUnderFrame(!enable);
    }

    #endregion

}

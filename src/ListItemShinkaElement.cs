/*
 * Shows one element as an evolution target. SetElementInfo caches the model, fills an embedded
 * equipment cell and names it after its first skill when one exists. It also shows the owned count
 * and fills a progress arrow from how much of each required material the player owns. Presses and
 * long presses on the cell's button raise events that carry the cached model. The empty-element id
 * hides both count and progress and returns early.
 */
using UnityEngine;

public class ListItemShinkaElement : MonoBehaviour {

    #region SerializeFiled

    [SerializeField] private PrefabLocator m_TargetListItemEquipmentLocator;
    [SerializeField] private TextMeshHelper m_TextTargetName;
    [SerializeField] private TextMesh m_TextOwnCount;
    [SerializeField] private GameObject m_CountRoot;
    [SerializeField] private GameObject m_TextPossible;
    [SerializeField] private PrefabLocator m_ProgressLocator;
    #endregion

	#region Private Members

	/// <summary>
	/// The button delegates send this model, so events carry whatever was last set, or null before
	/// the first SetElementInfo.
	/// </summary>
	private ElementModel cachedModel;

    private float cachedProgression;

	private EX2D_Button button;

    #endregion

    #region Events

    public event System.Action<ElementModel> EquipmentSelected;
    public event System.Action<ElementModel> EquipmentSelectedLong;

    /// <summary>
    /// Drops every subscriber of both events at once.
    /// </summary>
    public void RemoveEquipmentSelectEvent() {
        EquipmentSelected = null;
        EquipmentSelectedLong = null;
    }

    #endregion

    #region Monobehaviour Methods
    void Awake() {
		button = GetComponent<EX2D_Button>();
	    button.resetTransfromOnEnable = false;

	    button.SetOnPressedDelegate(btn => {
	        if (EquipmentSelected != null) EquipmentSelected(cachedModel);
	    });
	    button.SetOnLongPressDelegate(btn => {
	        if (EquipmentSelectedLong != null) EquipmentSelectedLong(cachedModel);
	    });

	    SetActivePossibleText(false);
    }
    
    #endregion

    #region Private Methods

    private void ResetCaption() {
        m_TextTargetName.text = string.Empty;
        m_TextOwnCount.text = string.Empty;
    }

    #endregion

    #region Public Methods
    public ElementModel GetElementInfo() {
        return cachedModel;
    }

    public void SetElementInfo ( ElementModel targetModel, bool enable, bool isMask, int ownCount = 0, ElementModels ownElements = null) {
        cachedModel = targetModel;

        // The cell is set up with enable fixed to true, so it is never grayed here; only isMask
        // varies.
        SetupListItem(m_TargetListItemEquipmentLocator, targetModel, true, isMask);
        m_TextTargetName.text = targetModel.name;
        
        // A first skill's decoded name replaces the model name.
        if (targetModel.skills != null && targetModel.skills.Count > 0) {
            string skillName = GameString.DecodeString(targetModel.skills[0].name);
            m_TextTargetName.text = skillName;
        }

        if (targetModel.id == ElementModel.EMPTY_ELEMENT_ID)
        {
            m_CountRoot.SetActive(false);
            if (Progress != null) Progress.gameObject.SetActive(false);
            return;
        }

        if (m_CountRoot.activeInHierarchy == false) m_CountRoot.SetActive(true);
        if (ownCount >= 0) {
            // Counts of 10000 and above read "9999+", so 9999 shows as is and 10000 does not;
            // negative counts show "0".
            string countStr = ownCount >= 10000 ? "9999+" : ownCount.ToString();
            m_TextOwnCount.text = countStr;
        } else {
            m_TextOwnCount.text = "0";
        }

        // 進捗ゲージの設定
        SetActivePossibleText(false);
        if (Progress != null) {
            // Progress is computed only when an owned list is given and the model has a skill;
            // otherwise the arrow is hidden.
            if (ownElements != null && targetModel.skills != null && targetModel.skills.Count > 0) {
                float max = cachedModel.evolves.Count;
                float progress = 0;
                // Each requirement adds at most 1: owning 3 of 5 adds 0.6, owning 7 of 5 adds 1,
                // and unowned materials add 0. Two requirements at 0.6 and 1 give a ratio of 0.8.
                cachedModel.evolves.ForEach(require => {
                    var hasElement = ownElements.elements.Find(e => e.id == require.id);
                    if (hasElement != null) {
                        progress += Mathf.Min(1f, (float)hasElement.count / (float)require.evolveCount);
                    }
                });

                float ratio = progress / max;
                // The arrow scrolls only when every requirement is fully met.
                Progress.Scroll(ratio >= 1.0f);
                Progress.SetRatio(ratio);
                Progress.SetColor(ratio);

                // An element with no evolve requirements hides the arrow.
                Progress.gameObject.SetActive(max >= 1.0f);
            } else {
                Progress.gameObject.SetActive(false);
            }
        }
    }

    private void SetupListItem(PrefabLocator listItemLocator, ElementModel targetModel, bool enable, bool isMask) {
		var itemEquipmentInstance = listItemLocator.GetInstance<ListItemEquipment>();
        itemEquipmentInstance.SetNoText();
        itemEquipmentInstance.SetElementData(targetModel, true);
        itemEquipmentInstance.ButtonEnable(false);
        itemEquipmentInstance.SetMaskUnderFrame(isMask);
        itemEquipmentInstance.SetGrayScale( !enable );
    }

    public void SetActivePossibleText(bool active) {
        if (m_TextPossible != null) m_TextPossible.SetActive(active);
    }

    public void SetGUIControllerToDelegate(EX2D_GUIController controller) {
        button.CallBackClass = controller.gameObject;
    }

    public ListItemEquipment TargetListItemEquipment {
        get {
            return m_TargetListItemEquipmentLocator.GetInstance<ListItemEquipment>();
        }
    }

    /// <summary>
    /// Null when no locator is assigned, which is why callers check it first.
    /// </summary>
    private ShinkaProgressionArrow Progress {
        get {
            if(m_ProgressLocator == null) return null;
            return m_ProgressLocator.GetInstance<ShinkaProgressionArrow>();
        }
    }
    #endregion
}

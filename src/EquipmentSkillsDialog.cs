/*
 * Lists a character's skills in a scroll view and opens a detail window for a tapped skill.
 * SetEquipmentData(CharaModel) builds the list with SetDetail as the tap callback, then passes the
 * weapon, head and body on as equipment models. SetDetail ignores taps during scrolling, closes
 * the window for null or none skills, and otherwise opens and repositions it with the decoded name
 * and description. Scrolling, tapping the window button or enabling the dialog closes the window.
 */
using Message;
using UnityEngine;

public class EquipmentSkillsDialog : MonoBehaviour
{
	[SerializeField]
	private SkillList_ScrollView scrollView;

	[SerializeField]
	private EX2D_Button skillDetailWindowButton;

	[SerializeField]
	private PositionOrientationHandler skillDetailPositioner;

	[SerializeField]
	private GameObject skillDetailWindow;

	[SerializeField]
    private TextMeshHelper skillName;

	[SerializeField]
	private TextMeshHelper skillDescription;

    [SerializeField]
    private PrefabLocator _weaponPlate;

    private ListItemEquipment WeaponItem
    {
        get
        {
            return _weaponPlate.GetInstance<ListItemEquipment>();
        }
    }
    [SerializeField]
    private PrefabLocator _headPlate;

    private ListItemEquipment HeadItem
    {
        get
        {
            return _headPlate.GetInstance<ListItemEquipment>();
        }
    }

    [SerializeField]
    private PrefabLocator _bodyPlate;

    private ListItemEquipment BodyItem
    {
        get
        {
            return _bodyPlate.GetInstance<ListItemEquipment>();
        }
    }

    [SerializeField]
    private EX2D_Button m_CloseButton;

    [SerializeField]
    private PrefabLocator _skillGroup;

    private SkillInfoGroup SkillGroup
    {
        get
        {
            return _skillGroup.GetInstance<SkillInfoGroup>();
        }
    }

    public void SetParentGUIController(EX2D_GUIController parent)
    {
        scrollView.scrollView.Panel = parent;
    }

	public void SetEquipmentData(CharaModel charaModel)
	{
		scrollView.CreateSkillList(charaModel, SetDetail);

        SetEquipmentData(charaModel.weapon.ToEquipmentModel(), charaModel.head.ToEquipmentModel(), charaModel.body.ToEquipmentModel());
	}

	public void SetEquipmentData(EquipmentModel weapon, EquipmentModel head, EquipmentModel body)
	{
	}

    public void SetCloseDelegate(System.Action<EX2D_Button> onPress)
    {
        // Does nothing if the button is unassigned or onPress is null.
        if (m_CloseButton != null && onPress != null)
        {
            m_CloseButton.SetOnPressedDelegate((EX2D_Button btn) =>
            {
                onPress(btn);
            });
        }
    }



	/// <summary>
	/// Forwards the drag to the inner scroll view and closes any open detail window.
	/// </summary>
	public void Scroll(Vector3 inputPosition, Vector3 deltaPosition)
	{
		scrollView.scrollView.Scroll(inputPosition, deltaPosition);

		if (skillDetailWindow.activeInHierarchy)
		{
			skillDetailWindow.SetActive(false);
		}
	}
    
	private void SetDetail(SkillModel skill)
	{
		// Ignoring taps during scrolling keeps a drag from opening details.
		if (scrollView.scrollView.IsScrolling())
		{
			return;
		}

		if (skill == null || skill.IsNone)
		{
			skillDetailWindow.SetActive(false);
			return;
		}

		skillDetailWindow.SetActive(true);
		skillDetailPositioner.Reposition();

        SkillGroup.SetInfo(GameString.DecodeString(skill.name), GameString.DecodeString(skill.description), skill.IsSlingSkill);
        
	}

	public void OnUpdateTween()
	{
		scrollView.helper.UpdateClipper(false);
	}

	/// <summary>
	/// Closes the window on every enable and registers the button's touch delegate again.
	/// </summary>
	void OnEnable()
	{
		skillDetailWindow.SetActive(false);

		skillDetailWindowButton.SetOnTouchedDelegate(delegate(EX2D_Button button)
		{
			if (skillDetailWindow.activeInHierarchy)
			{
				skillDetailWindow.SetActive(false);
			}
		});
	}
}

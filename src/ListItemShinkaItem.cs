/*
 * Shows one evolution material with owned and required counts. Item or element data goes into an
 * embedded equipment cell. The owned count tweens to an "enough" or "short" color, and the cell is
 * grayed when short. Init resets the cell and sets the tween back to the plain color. SetNoItem
 * shows an empty cell and hides both counts.
 */
using UnityEngine;

public class ListItemShinkaItem : MonoBehaviour {

    #region SerializeFiled
	[SerializeField] private PrefabLocator _listItemEquipmentLocator;

    [SerializeField] private TextMesh textCountOwn;
    
    [SerializeField] private TextMesh textCountNecessary;

    [SerializeField] private TextMeshColorTween textCountOwnColorTween;

    [SerializeField] private GameObject countOwnPart;

    [SerializeField] private GameObject countNecessaryPart;

    /// <summary>
    /// These colors can be changed in the Inspector; the values here are only defaults.
    /// </summary>
    [SerializeField] private Color colorCountPlain = Color.white;

    [SerializeField] private Color colorCountShort = Color.red;

    [SerializeField] private Color colorCountEnough = Color.blue;

    #endregion

    #region Privante Members

    #endregion

    #region Public Methods

    public void Init() {
        listItemEquipment.Reset();
        listItemEquipment.SetNoText();
        listItemEquipment.SetCountText( string.Empty );
        listItemEquipment.ButtonEnable( false );
        // Later Play calls start from the plain color set here.
        textCountOwnColorTween.fromColor = colorCountPlain;
        textCountOwnColorTween.Stop();
    }

    public void SetItemInfo(ItemModel itemModel, int own, int necessary) {
        // The texture cache is turned off only on the item path; SetElementInfo leaves whatever
        // value was set before.
        listItemEquipment.UseTextureCache = false;
        listItemEquipment.SetItemData(itemModel, true);
        listItemEquipment.Reset();

        countOwnPart.SetActive(true);
        countNecessaryPart.SetActive(true);

        textCountOwn.text = own.ToString();
        textCountNecessary.text = necessary.ToString();

        // Equal counts count as enough: 5 of 5 turns blue with full color, while 4 of 5 turns red
        // and grays the cell.
        if (own >= necessary) {
            textCountOwnColorTween.toColor = colorCountEnough;
            textCountOwnColorTween.Play();
            listItemEquipment.SetGrayScale(false);
        } else {
            textCountOwnColorTween.toColor = colorCountShort;
            textCountOwnColorTween.Play();
            listItemEquipment.SetGrayScale(true);
        }
    }

    public void SetElementInfo(ElementModel elementModel, int own, int necessary) {
        listItemEquipment.SetElementData(elementModel, true);
        listItemEquipment.Reset();

        countOwnPart.SetActive(true);
        countNecessaryPart.SetActive(true);

        textCountOwn.text = own.ToString();
        textCountNecessary.text = necessary.ToString();

        if (own >= necessary) {
            textCountOwnColorTween.toColor = colorCountEnough;
            textCountOwnColorTween.Play();
            listItemEquipment.SetGrayScale(false);
        } else {
            textCountOwnColorTween.toColor = colorCountShort;
            textCountOwnColorTween.Play();
            listItemEquipment.SetGrayScale(true);
        }
    }

    public void SetNoItem() {
        listItemEquipment.SetEmptyEquipment();
        countOwnPart.SetActive(false);
        countNecessaryPart.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Looks up the locator's instance on every access.
    /// </summary>
    public ListItemEquipment listItemEquipment
    {
        get{
			return _listItemEquipmentLocator.GetInstance<ListItemEquipment>();
        }
    }
}

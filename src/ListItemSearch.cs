/*
 * Fills a friend-search result row. SetData writes the user's name, level, last login, attack,
 * defence and appeal text, then builds a character preview from head, body and weapon assets. It
 * moves that preview to the GUI layer and activates it one physics step later. The AssetBundle
 * overload unwraps each bundle's main asset and forwards to the object overload. SetCallBackClass
 * routes the follow button to a given object.
 */
using UnityEngine;
using System.Collections;

public class ListItemSearch : MonoBehaviour {

    #region Public Members

    public Transform CharaLocator;
    public TextMesh TextName;
    public TextMesh TextLevel;
    public TextMesh TextLastLoginAt;
    public TextMesh TextCharaHp;
    public TextMesh TextCharaAttack;
    public TextMesh TextCharaDefence;
    public TextMesh TextComment;

    public CharacterGenerator CharacterGenerator;

    #endregion

    [SerializeField] private EX2D_Button FollowButton;

    #region Public Methods

    public void SetData( FriendSearchModel search, UnityEngine.Object head, UnityEngine.Object body, UnityEngine.Object weapon ) {
        this.TextName.text = search.user.name;
        this.TextLevel.text = string.Concat(
            GameString.GetString(Message.Common_msg.EQUIPMENT_DETAIL_LV),
            search.user.lv
        );
        this.TextLastLoginAt.text = search.user.lastLoginAt.ToString();
        // HP is left blank; only attack and defence are shown.
        this.TextCharaHp.text = string.Empty;
        this.TextCharaAttack.text = search.chara.weapon.atk.ToString();
        // Defence is the body plus head defence, so 12 and 8 show "20"; attack comes from the
        // weapon alone.
        this.TextCharaDefence.text = (search.chara.body.def + search.chara.head.def).ToString();
        this.TextComment.text = search.user.appeal;

        // Generate takes body, head and weapon in that order, which differs from this method's
        // parameter order.
        this.CharacterGenerator.Generate( body, head, weapon, true );

        this.CharacterGenerator.SkeletonClone.layer = LayerMask.NameToLayer("GUI");
        this.CharacterGenerator.SetMotion( WeaponParameter.TYPE.BLADE );
		this.CharacterGenerator.gameObject.SetLayer (LayerMaskDef.GUI);
	
        this.CharaLocator.gameObject.SetActive(true);
        this.gameObject.SetActive(true);

		// The generator object is activated in ShowObject only after waiting for the next fixed
		// update.
		StartCoroutine (ShowObject ());
    }

    public void SetData( FriendSearchModel search, AssetBundle headAsset, AssetBundle bodyAsset, AssetBundle weaponAsset ) {
        this.SetData (
            search, 
            headAsset.mainAsset, 
            bodyAsset.mainAsset, 
            weaponAsset.mainAsset
        );
    }

    #endregion

    IEnumerator ShowObject() {
		yield return new WaitForFixedUpdate();
		this.CharacterGenerator.gameObject.SetActive(true);
	}

	public virtual void SetCallBackClass(GameObject go) {
		FollowButton.CallBackClass = go;
	}
}

/*
 * Shows a sub-quest's description and its completion icon. An empty description becomes "???", and
 * a quest with view status 1 shows a run of question marks instead of its text. StartTextScrol
 * starts scrolling the description.
 */
using UnityEngine;

public class ListItemSubQuestInfo : MonoBehaviour {

    #region SerializeField

    [SerializeField] private ToggleActiveObject m_Icon;

    [SerializeField] protected TextMeshHelper m_Description;
	
	[Header("英語版")]
	[SerializeField] protected TextMeshScroller m_ScrollText;

    #endregion

    public void SetData(SubQuestModel model, bool showDesc = true) {
        if (showDesc) {
            // 返却されるmodelのdescは空欄になる場合がある。
            // 該当する場合は"???"と置き換える。
            if (string.IsNullOrEmpty(model.desc))
            {
                // The placeholder is written back to the model, so the caller's model keeps "???"
                // afterwards.
                model.desc = "???";
            }
            
            // 表示切り替え
            string viewDesc = model.desc;
            if(model.viewStatus == 1) {
                string replaceToText = string.Empty;
                // The run is half the description's length with a minimum of 8: 30 characters give
                // 15 marks and 10 give 8.
                for (int i = 0; i < Mathf.Max(model.desc.Length / 2, 8); ++i) {
                    replaceToText += "?";
                }
                if (!string.IsNullOrEmpty(replaceToText))
                {
                    viewDesc = replaceToText;
                }
            }
            m_Description.SetText(GameString.DecodeString(viewDesc));
        } else {
            m_Description.SetText(string.Empty);
        }

        // The icon follows completion whether or not the description is shown.
        m_Icon.Set (model.IsComplete ? "Active" : "Deactive", false);
    }

    public void SetIconScale(float scale) {
        m_Icon.transform.localScale = new Vector3(scale, scale, 1.0f);
    }
	
	public void StartTextScrol(){
		m_ScrollText.Init();
		m_ScrollText.CheckAndStartScroll();
	}
}

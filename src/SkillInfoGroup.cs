/*
 * Shows a skill's name and description after decoding them through GameString, and switches the
 * background and caption toggles to a SLING or PASSIVE state. Awake resets the group to empty text
 * in the PASSIVE state. Each missing reference is skipped on its own.
 */
using UnityEngine;

public class SkillInfoGroup : MonoBehaviour
{
	[SerializeField]
	TextMeshHelper m_SkillName = null;

	[SerializeField]
	TextMeshHelper m_SkillDescription = null;

	[SerializeField]
	ToggleActiveObject m_BgToggle = null;

	[SerializeField]
	ToggleActiveObject m_CaptionToggle = null;

	void Awake()
	{
		SetInfo( string.Empty, string.Empty, false );
	}

	public void SetInfo( string name, string description, bool is_sling = true )
	{
		if ( m_SkillName != null )
		{
			m_SkillName.text = GameString.DecodeString( name );
		}
		if ( m_SkillDescription != null )
		{
			m_SkillDescription.text = GameString.DecodeString( description );
		}

		// is_sling false selects PASSIVE; the default, true, selects SLING.
		var toggle_name = ( !is_sling ) ? "PASSIVE" : "SLING";
		if ( m_BgToggle != null ) { m_BgToggle.Set( toggle_name, true ); }
		if ( m_CaptionToggle != null ) { m_CaptionToggle.Set( toggle_name, true ); }
	}
}

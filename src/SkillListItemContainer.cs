/*
 * Builds a vertical column of skill rows for one equipment slot, stacking them downward by
 * itemHeight and recording the column's total height. The width comes from the serialized m_Width,
 * and the setter discards any write.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillListItemContainer : ListItemContainer
{
	[SerializeField]
	SkillListItem itemPrefab = null;
	[SerializeField]
	int m_Width;
	[SerializeField]
	float itemHeight = 70;
	public override int width
	{
		get { return m_Width; }
		protected set { }
	}

	public void Initialize( EQUIPMENT_TYPE equipmentType, List<SkillModel> skills, System.Action<SkillModel> onSelectCallback )
	{
		// A null or empty list is replaced by a single placeholder skill named NONE, so the column
		// always has at least one row.
		if ( skills == null || skills.Count == 0 )
		{
			var skill = new SkillModel();
			skill.name = GameString.GetString( Message.Common_msg.NONE );
			skill.description = string.Empty;

			skills = new List<SkillModel>();
			skills.Add( skill );
		}
		var y = 0f;
		var tform = transform;

		foreach ( var skill in skills )
		{
			var item = GameObject.Instantiate( itemPrefab ) as SkillListItem;
			item.Initialize( equipmentType, skill, onSelectCallback );

			var itemTform = item.transform;
			itemTform.parent = tform;
			itemTform.localPosition = new Vector3( 0, y, 0 );

			y -= itemHeight;
		}
		// For example, 3 skills at 70 give a height of 210, with rows at y 0, -70 and -140.
		height = ( int )( itemHeight * skills.Count );
	}
}

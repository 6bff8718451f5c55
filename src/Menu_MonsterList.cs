/*
 * Lists the enemies on stage, one row per distinct display name and level, highest level first.
 * Open builds the rows and sizes the background from the group count. Close destroys the rows, so
 * each opening rebuilds the list. Each row shows its group's first member, and in a battle's final
 * phase its level label is replaced.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Menu_MonsterList : EX2D_GUIController {
	[SerializeField]
	private exSprite bg;
	[SerializeField]
	private GameObject listItemPrefab;

	List<GameObject> listItems = new List<GameObject>();
	float margin = 50f;

	public override void Open(string animationName = "None")
	{
		base.Open(animationName);
		Initialize();
		Menu_InfoDialog infoDialog = GUIManager.GetMenu<Menu_InfoDialog>();
		// Closes the info dialog unless it is already closed.
		if(infoDialog != null && infoDialog.CurrentState != State.Closed) infoDialog.CloseTrasition("None");
	}

	public override void Close(string animationName = "None")
	{
		ClearListItems();
		base.Close(animationName);
	}

	void Initialize ()
	{
		var groups = GetGroups();
		
		// Centres the column: with 3 groups top is (3-1)/2*50 = 50, so rows sit at 50, 0 and -50;
		// with 2 groups float division gives 25 and -25.
		Vector3 top = Vector3.up * (groups.Count-1) / 2 * margin;
		int count = 0;
		foreach(var mg in groups)
		{
			var go = Instantiate(listItemPrefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.down * count * margin + top;

			go.GetComponent<MonsterListItem>().Initialize(mg);
			listItems.Add(go);
			count++;

		}

		// The background grows 80 units per group, separately from the 50-unit row spacing.
		bg.height = 80f * groups.Count;
		bg.Commit();
	}

	void ClearListItems()
	{
		foreach(var go in listItems)
		{
			Destroy(go);
		}
		listItems.Clear();
	}

	List<MonsterGroup> GetGroups ()
	{
		List<MonsterGroup> result = new List<MonsterGroup>();
		var enemies = StageObjectManager.I.NonReserveCharacters.Enemies<CharacterBase>().ToArray();
		var name_group = enemies.GroupBy(c => c.DisplayName).ToArray();
		foreach(var ng in name_group)
		{
			// The same name at two levels yields two rows.
			var level_group = ng.GroupBy(c => ( c.Parameter as MonsterParameter).Level).ToArray();
			foreach(var lg in level_group)
			{
				MonsterGroup mg = new MonsterGroup();
				mg.members = new List<CharacterBase>();
				mg.members.AddRange(lg);
				result.Add(mg);
			}
		}

		// OrderByDescending is stable, so equal levels keep their grouping order; every group has
		// a member, so First cannot throw.
		return result.OrderByDescending(m => (m.members.First().Parameter as MonsterParameter).Level).ToList();
	}

	public struct MonsterGroup
	{
		public List<CharacterBase> members;
	}

}

[System.Serializable]
public class MarginSet
{
    public float left;
    public float top;
    public float right;
    public float bottom;
}

public class MonsterListItem : MonoBehaviour
{
    [SerializeField]
    private TextMesh nameText;

    [SerializeField]
    private TextMesh levelText;

    [SerializeField]
    private TextMesh countText;

    [SerializeField]
    private exSprite enemyThumb;

    CharacterBase owner;

    public void Initialize(Menu_MonsterList.MonsterGroup group)
    {
        // Every member of a group shares its name and level, so the first one stands for the
        // group.
        owner = group.members.First();

        nameText.text = owner.DisplayName;
        levelText.text = "Lv" + (owner.Parameter as MonsterParameter).Level;
        countText.text = "x" + group.members.Count();

        SetEnemyThumbnail(owner.CharacterType);

        if (IsFinalPhase)
        {
            SetLastEnemiesText();
        }
    }

    private void SetEnemyThumbnail(CHARA_TYPE type)
    {
        Texture2D tex2d = owner.GetThumbnail();

        if (tex2d != null)
        {
            enemyThumb.renderer.material.mainTexture = tex2d;
            enemyThumb.width = tex2d.width;
            enemyThumb.height = tex2d.height;
            enemyThumb.Commit();
        }
    }

    private bool IsFinalPhase
    {
        get
        {
            // The final phase means the current phase id equals the last index of the phase list.
            if (Singleton<BattleManager>.I.CurrentPhaseId != Singleton<BattleManager>.I.BattleData.Phases.Count - 1)
            {
                return false;
            }
            return true;
        }
    }

    private void SetLastEnemiesText()
    {
        // Rows for the phase's main monster type show a red BOSS label; all others hide their
        // level.
        if (Singleton<BattleManager>.I.CurrentPhaseData.MainMonster != owner.CharacterType)
        {
            levelText.text = "Lv???";
        }
        else
        {
            levelText.color = Color.red;
            levelText.text = "BOSS";
        }
    }
}

using System.Linq;
using UnityEngine;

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
            if (Singleton<BattleManager>.I.CurrentPhaseId != Singleton<BattleManager>.I.BattleData.Phases.Count - 1)
            {
                return false;
            }
            return true;
        }
    }

    private void SetLastEnemiesText()
    {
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

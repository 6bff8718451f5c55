/*
 * Keeps its own copy of a character's equipment context and recomputes the synergy rate, the
 * synergy material and the final atk, def and hp whenever the context is set or one equipment slot
 * changes. SetSynergyRateList and SetSynergyTable should be called before SetContext, since
 * SetContext computes at once. The Change methods require SetContext first because they write into
 * context. Final stats come from PassiveSkillUtils.ApplyPassiveSkill, which receives the synergy
 * rate.
 */
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// キャラクターステータス計算のクラス
/// </summary>
public class CharacterStatusCalculator
{
    private CharacterStatusContext context;

    // IDで[一致, けんけい, 合わない]のステータス変更値の定義
    private List<int> synergyRateList = null;

    // IDで[一致する能力], [ボーナスが付与されているID](具体的な値はJSONを参照)
    private List<SynergyCombinationModel> synergyTable;

    public CharacterStatusCalculator()
    {
    }

    public int atk { get; private set; }

    public int def { get; private set; }

    public int hp { get; private set; }

    public int synergyMaterial { get; private set; }

    public int synergyRate { get; private set; }

    /// <summary>
    /// シナジーレートを設定
    /// </summary>
    /// <param name="_synergyRateList"></param>
    public void SetSynergyRateList(List<int> _synergyRateList)
    {
        synergyRateList = _synergyRateList;
    }

    /// <summary>
    /// シナジーテーブルを設定
    /// </summary>
    /// <param name="_synergyTable"></param>
    public void SetSynergyTable(List<SynergyCombinationModel> _synergyTable)
    {
       synergyTable = _synergyTable;
    }


    /// <summary>
    /// ステータス計算に必要な情報を設定して初期化
    /// </summary>
    /// <param name="context"></param>
    public void SetContext(CharacterStatusContext context)
    {
        // Copies the context so later Change calls do not alter the caller's object; the equipment
        // and friends references are still shared.
        this.context = new CharacterStatusContext(context);
        Calculate();
    }

    /// <summary>
    /// 武器を変更してステータスを計算
    /// </summary>
    /// <param name="weapon"></param>
    public void ChangeWeapon(EquipmentModel weapon)
    {
        context.weapon = weapon;
        Calculate();
    }

    /// <summary>
    /// 頭を変更してステータスを計算
    /// </summary>
    /// <param name="head"></param>
    public void ChangeHead(EquipmentModel head)
    {
        context.head = head;
        Calculate();
    }

    /// <summary>
    /// 体を変更してステータスを計算
    /// </summary>
    /// <param name="body"></param>
    public void ChangeBody(EquipmentModel body)
    {
        context.body = body;
        Calculate();
    }

    /// <summary>
    /// シナジー結合効果があるかどうかを調べる
    /// </summary>
    /// <param name="material1"></param>
    /// <param name="material2"></param>
    /// <returns></returns>
    private bool CheckSynergyEffectivePair(int material1, int material2)
    {
        if (synergyTable != null)
        {
            // Direction matters: only entries with baseMaterial equal to material1 and
            // pairMaterial equal to material2 count, so (a,b) and (b,a) differ unless the table
            // lists both.
            foreach (var synergde in synergyTable.Where(x => x.baseMaterial == material1))
            {
                if (material2 == synergde.pairMaterial)
                {
                    return true;
                }
            }
            return false;
        }

        UnityEngine.Debug.LogError("No synergyTable");
        return false;
    }

    private void CalculateSynergyRate()
    {
        if (synergyRateList == null)
        {
            this.synergyRate = 0;
            return;
        }

        // Empty slots report 99 from the context, so they pair only if the table lists 99.
        int[] materials = new int[3] { context.weaponMaterial, context.headMaterial, context.bodyMaterial };

        int synergyPairCount = 0;
        // Checks the three pairs weapon-head, weapon-body and head-body.
        for (int i = 0; i < materials.Length; i++)
        {
            for (int j = i + 1; j < materials.Length; j++)
            {
                if (CheckSynergyEffectivePair(materials[i], materials[j]))
                {
                    synergyPairCount++;
                }
            }
        }

        // Zero pairs use index 0, one or two use index 2, three use index 3; index 1 is not read
        // here, and the list needs at least four entries.
        switch (synergyPairCount)
        {
            case 1:
            case 2:  
                this.synergyRate = synergyRateList[2]; // 結合あり
                break;
            case 3:
                this.synergyRate = synergyRateList[3]; // 完全結合
                break;
            default:
                this.synergyRate = synergyRateList[0]; // 結合なし
                break;
        }
    }

    private void UpdateSynergyMaterial()
    {
        Dictionary<int, int> counter = new Dictionary<int, int>();

        int[] materials = new int[3] { context.weaponMaterial, context.headMaterial, context.bodyMaterial };

        int maxCount = 0;
        // Ties keep the material that first reached the highest count because of the strict >;
        // e.g. weapon 2, head 3, body 3 yields 3, while three different materials yield the
        // weapon's.
        for (int i = 0; i < materials.Length; i++)
        {
            // 武器・頭・体のどれかが万能ならマテリアルが一致する
            if (materials[i] == 5)
            {
                this.synergyMaterial = 5;
                break;
            }

            int count;
            if (!counter.TryGetValue(materials[i], out count))
            {
                count = 0;
            }

            count += 1;
            counter[materials[i]] = count;

            // 最もカウントされたマテリアルを保持
            if (count > maxCount)
            {
                maxCount = count;
                this.synergyMaterial = materials[i];
            }
        }
    }

    /// <summary>
    /// ステータスの計算処理をする
    /// </summary>
    private void Calculate()
    {
        // 計算に必要な情報がない場合は計算しない
        if (context == null)
        {
            // Without a context the previous stats are left unchanged.
            return;
        }

        // The rate must be computed first because ApplyPassiveSkill takes it as input.
        CalculateSynergyRate();
        UpdateSynergyMaterial();

        // パッシブスキルを反映
        PassiveSkillUtils.SkillAppliedStatus skillApplied = PassiveSkillUtils.ApplyPassiveSkill(context.GetWeapon(), context.GetHead(), context.GetBody(),
            PassiveSkillUtils.GetPartySkills(context.GetFriends(), context.GetWeapon(), context.GetHead(), context.GetBody()),
            this.synergyRate);

        this.atk = skillApplied.atk;
        this.def = skillApplied.def;
        this.hp = skillApplied.hp;
    }
}

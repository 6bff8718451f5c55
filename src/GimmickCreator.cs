/*
 * Builds stage gimmicks from their resources. The type-based overload looks up a GimmickResource
 * by numeric type id, the resource overload instantiates its prefab, places it and calls Init, and
 * the parameter overload then assigns a GimmickTypeParameter and variation number and calls
 * SetParameter. The static table maps gimmick types to prefab paths for callers of GetPrefabPath;
 * Create does not read it.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickCreator : MonoBehaviour
{
    static Dictionary<GIMMICK_TYPE, string> m_PrefabPath = new Dictionary<GIMMICK_TYPE,string>()
    {
        {GIMMICK_TYPE.SMALLMUSHROOM, "Prefabs/Battle/StageGimmicks/SmallMushroom"},
        {GIMMICK_TYPE.BUBBLE, "Prefabs/Battle/Other/Bubble"},
        {GIMMICK_TYPE.BUBBLE_BOMB, "Prefabs/Battle/Other/Bubble_Bomb"},
        {GIMMICK_TYPE.BUBBLE_POISON, "Prefabs/Battle/Other/Bubble_Poison"},
        {GIMMICK_TYPE.DRAGON_STONE, "Prefabs/Battle/Monster/Dragon/DragonStone"},
        {GIMMICK_TYPE.GOLEMTONE, "Prefabs/Battle/Monster/Golem/GolemStone"},
        {GIMMICK_TYPE.BARREL, "Prefabs/Battle/Monster/Ballista/Barrel"},
        {GIMMICK_TYPE.BLUE_DRAGON_STONE, "Prefabs/Battle/Monster/BlueDragon/BlueDragonStone"},
        {GIMMICK_TYPE.WOLF_SOUL, "Prefabs/Battle/Monster/Wolf/Wolf_Soul"},
        {GIMMICK_TYPE.FIRE_GOLEMSTONE, "Prefabs/Battle/Monster/FireGolem/FireGolemStone"},
        {GIMMICK_TYPE.DARK_LIGHT_DEMON_POINTER, "Prefabs/Battle/Monster/DarkLightDemon/LightningRod"},
        {GIMMICK_TYPE.DARK_LIGHT_DEMON_CORE, "Prefabs/Battle/Other/DemonCore"},
        {GIMMICK_TYPE.FIRE_WOLF_SOUL, "Prefabs/Battle/Wolf/Wolf_Soul"},
        {GIMMICK_TYPE.SLIDER_SLOW, "Prefabs/Battle/StageGimmicks/SliderSlow"},
        {GIMMICK_TYPE.TORNADO, "Prefabs/Battle/StageGimmicks/SliderTornado"},
        {GIMMICK_TYPE.BOOSTER, "Assets/Brarovik/Resources/Prefabs/Battle/StageGimmicks/Booster.prefab"},
        {GIMMICK_TYPE.TREASUREBOX, "Assets/Brarovik/Prefabs/GimmickModel/TreasureBox.prefab"},
        {GIMMICK_TYPE.BLOCK, "Assets/Brarovik/Prefabs/GimmickModel/Block.prefab"},
    };

    /// <summary>
    /// ギミックのプレハブパスを取得
    /// </summary>
    public static string GetPrefabPath(GIMMICK_TYPE type)
    {
        return m_PrefabPath.GetValueOrDefault(type);
    }

    /// <summary>
    /// プレハブをもとにギミック作成
    /// </summary>
    public static StageGimmickBase Create(GIMMICK_TYPE type, Vector3 pos, CharacterBase owner)
    {
        GimmickResource resource = StageObjectResourceProvider.GetGimmickResource((int)type);
        // An unknown type id yields null rather than a gimmick.
        if (resource == null)
        {
            return null;
        }

        return Create(resource, pos, owner);
    }

    /// <summary>
    /// プレハブをもとにギミック作成
    /// </summary>
    public static StageGimmickBase Create(GimmickResource resource, Vector3 pos, CharacterBase owner)
    {
        GameObject obj = (GameObject)Instantiate(resource.GetPrefab());
        // If the prefab has no StageGimmickBase component this stays null and is returned without
        // Init.
        StageGimmickBase gimmick = obj.GetComponent<StageGimmickBase>();

        if (gimmick != null)
        {
            gimmick.transform.position = pos;
            // The gimmick type is the resource id cast back to GIMMICK_TYPE.
            gimmick.Init(owner, (GIMMICK_TYPE)resource.id, resource);
        }
        return gimmick;
    }

    /// <summary>
    /// プレハブとephyの情報をもとにギミック作成
    /// </summary>
    public static StageGimmickBase Create(GIMMICK_TYPE type, Vector3 pos, CharacterBase owner, GimmickTypeParameter parameter, int variationNo)
    {
        // The type must resolve to a StageGimmick prefab, since Parameter, VariationNo and
        // SetParameter belong to StageGimmick.
        var stageGimmick = Create(type, pos, owner) as StageGimmick;
        stageGimmick.Parameter = parameter;
        stageGimmick.VariationNo = variationNo;
        // SetParameter has to run after Init: Block.SetParameter sizes the wall collider that
        // Block.Init creates.
        stageGimmick.SetParameter();

        return stageGimmick;
    }
}

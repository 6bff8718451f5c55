/*
 * Keeps one shared copy of the battle equipment-type parameters, which are the combo damage rates
 * and skill points for five weapon types, and lets it be refreshed from the server. The cache
 * starts from values in a bundled PlayerParameter asset, marked as version 3. Callers read the
 * current values through equipTypeParam and refresh them through equipTypeParamUpdater, which is
 * the same cache object seen as an ICacheUpdater. A successful refresh replaces the bundled values
 * with the server's.
 */
using UnityEngine;
using System;

public class BattleMasterDataCache
{
    private BattleMasterDataCache()
    {
    }

    /// <summary>
    /// Built eagerly with the class, so the bundled asset is loaded on first use of any static
    /// member.
    /// </summary>
    private static BattleMasterDataCache instance = new BattleMasterDataCache();

    private BattleEquipParamDataCache battleEquipTypeParam = new BattleEquipParamDataCache();
    public static BattleEquipParamData equipTypeParam { get { return instance.battleEquipTypeParam.data; } }
    /// <summary>
    /// Same object that backs equipTypeParam, so a successful update through this interface changes
    /// what equipTypeParam returns.
    /// </summary>
    public static ICacheUpdater equipTypeParamUpdater { get { return instance.battleEquipTypeParam; } }
}


public class BattleEquipParamDataCache : VersionedCache<BattleEquipParamData>
{
    /// <summary>
    /// Version of the bundled seed. With it, ShouldUpdate(3) is false and ShouldUpdate(4) is true,
    /// so only a newer server version replaces these values.
    /// </summary>
    static readonly int INITIAL_PARAM_VERSION = 3;

    public BattleEquipParamDataCache()
    {
        PlayerParameter originParam = Resources.Load("Data/Character/Player/Player", typeof(PlayerParameter)) as PlayerParameter;
        // Reads from a clone of the loaded asset, so the values are taken from a separate instance
        // rather than from the shared resource.
        PlayerParameter param = PlayerParameter.Instantiate(originParam) as PlayerParameter;

        var comboRates = new ComboRates(new ComboRate[] {
            new ComboRate((int)WeaponType.Sword, ComboType.MAX, param.BladeComboDamageUpRate),
            new ComboRate((int)WeaponType.Hammer, ComboType.MAX, param.HammerComboDamageUpRate),
            new ComboRate((int)WeaponType.Lance, ComboType.MAX, param.LanceComboDamageUpRate),
            new ComboRate((int)WeaponType.Spear, ComboType.MAX, param.RodComboDamageUpRate),
            new ComboRate((int)WeaponType.Glove, ComboType.MAX, param.GloveComboDamageUpRate),
        });

        var skillPoints = new SkillPointsList(new SkillPoints[] {
            new SkillPoints((int)WeaponType.Sword, ComboType.MAX, param.BladeSkillPoints),
            new SkillPoints((int)WeaponType.Hammer, ComboType.MAX, param.HammerSkillPoints),
            new SkillPoints((int)WeaponType.Lance, ComboType.MAX, param.LanceSkillPoints),
            new SkillPoints((int)WeaponType.Spear, ComboType.MAX, param.RodSkillPoints),
            new SkillPoints((int)WeaponType.Glove, ComboType.MAX, param.GloveSkillPoints),
        });

        // Setting data here means the cache is never empty, and GetData compares requested
        // versions against 3 from the start.
        this.data = new BattleEquipParamData(INITIAL_PARAM_VERSION, comboRates, skillPoints);
    }

    protected override void SendRequest(Action<BattleEquipParamData, IErrorResponseModel> onComplete)
    {
        Singleton<HTTPRequest2>.I.RequestAPI<BattleEquipParamDataModel>("/quest/equiptypeparam", (model) =>
        {
            if (model.IsError())
            {
                // On error the data argument is null; VersionedCache.Update checks the model's
                // error state before storing, so the current data stays in place.
                onComplete(null, model);
                return;
            }

            else
            {
                var param = new BattleEquipParamData(model);
                onComplete(param, model);
                return;
            }
        });
    }
}

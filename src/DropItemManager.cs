/*
 * Spawns the flying pickup effects for coins, materials and treasure boxes, and credits each one
 * to the in-game face menu when it arrives. Init takes the menu's three icon transforms as flight
 * targets and must succeed before anything drops. LoadDropEffects calls Init and then preloads
 * effects for each phase. Each Drop method creates effects, locks them in DropItemLocker and
 * throws them at an icon. The arrival callback raises the matching menu counter and unlocks the
 * effect, so the locker holds whatever is still in flight.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DropItemManager : Singleton<DropItemManager> {

    /// <summary>
    /// Number of coin effects preloaded, which is more than the cap of 120 coin effects shown for
    /// one drop.
    /// </summary>
    public const int CACHED_COIN_COUNT = 300;

    public const int DROP_COIN_COUNT_LIMIT = 120;
    public const int DROP_MATERIAL_COUNT_LIMIT = 20;

    /// <summary>
    /// These caps replace the two above when high-quality effects are off.
    /// </summary>
    public const int LOW_DOROP_COUNT_LIMIT = 2;
    public const int LOW_MATERIAL_COUNT_LIMIT = 2;


    /// <summary>
    /// Holds each drop effect from its creation until its arrival callback runs, so an empty locker
    /// means no pickup is still flying.
    /// </summary>
    public Locker DropItemLocker = new Locker();

    private List<string> coin_se_list = new List<string>();

    public UnityEngine.Transform CoinUIIcon;
    public UnityEngine.Transform BoxUIIcon;
    public UnityEngine.Transform MaterialUIIcon;

    bool initialized;
    /// <summary>
    /// Returns early and leaves initialized false while the face menu is absent, so a later call
    /// can retry. The flag also keeps the sound list from gaining its five entries twice.
    /// </summary>
    public void Init() {
        if( initialized) {
            return;
        }
        if( GUIManager.GetMenu<Menu_FaceInGame>(false) == null ) {
            return;
        }

        coin_se_list.Add(Singleton<Sounds>.I.BattleSE.Coin_to_UI_1);
        coin_se_list.Add(Singleton<Sounds>.I.BattleSE.Coin_to_UI_2);
        coin_se_list.Add(Singleton<Sounds>.I.BattleSE.Coin_to_UI_3);
        coin_se_list.Add(Singleton<Sounds>.I.BattleSE.Coin_to_UI_4);
        coin_se_list.Add(Singleton<Sounds>.I.BattleSE.Coin_to_UI_5);


        CoinUIIcon = GUIManager.GetMenu<Menu_FaceInGame>(false).coinIcon.transform;
        BoxUIIcon = GUIManager.GetMenu<Menu_FaceInGame>(false).itemIcon.transform;
        MaterialUIIcon = GUIManager.GetMenu<Menu_FaceInGame>(false).materialIcon.transform;

        effMng = Singleton<EffectManager>.I;
        initialized = true;
    }

    protected override void Initialize() {
    }

    EffectManager effMng;

    public void LoadDropEffects(List<PhaseData> phases) {

        // must be called, before drop item.
        // must be called, after set center menu.

        if (!initialized) {
            Init();
        }

        // Init can still fail here when the menu is absent, and in that case nothing is preloaded.
        if (initialized) {
            StartCoroutine(LoadDropEffectsImpl(phases));
        }
    }

    /// <summary>
    /// Preloads the coin effects first. Then, for each phase, it preloads one box of the
    /// equipment's rarity and, when the phase has items, 15 material effects plus five pooled
    /// models per item. Yielding after each phase spreads the loading over frames.
    /// </summary>
    IEnumerator LoadDropEffectsImpl(List<PhaseData> phases) {
        effMng.LoadEffect(effMng.EffectParam.Coin_Drop, CACHED_COIN_COUNT);

        foreach (PhaseData phase in phases) {
            if (phase.Equipment != null) {
                // A rarity value outside the six listed cases preloads no box.
                switch (phase.Equipment.rarity) {
                    case (int)RARITY_TYPE.C:
                        effMng.LoadEffect(effMng.EffectParam.TreasureBox_Drop_BasePath + RARITY_TYPE.C, 1);
                        break;
                    case (int)RARITY_TYPE.B:
                        effMng.LoadEffect(effMng.EffectParam.TreasureBox_Drop_BasePath + RARITY_TYPE.B, 1);
                        break;
                    case (int)RARITY_TYPE.A:
                        effMng.LoadEffect(effMng.EffectParam.TreasureBox_Drop_BasePath + RARITY_TYPE.A, 1);
                        break;
                    case (int)RARITY_TYPE.S:
                        effMng.LoadEffect(effMng.EffectParam.TreasureBox_Drop_BasePath + RARITY_TYPE.S, 1);
                        break;
                    case (int)RARITY_TYPE.SS:
                        effMng.LoadEffect(effMng.EffectParam.TreasureBox_Drop_BasePath + RARITY_TYPE.SS, 1);
                        break;
                    case (int)RARITY_TYPE.LE:
                        effMng.LoadEffect(effMng.EffectParam.TreasureBox_Drop_BasePath + RARITY_TYPE.LE, 1);
                        break;
                }
            }

            if (phase.Items.Any()) {
                effMng.LoadEffect(effMng.EffectParam.MaterialItem_Drop, 15);

                foreach (ItemModel item in phase.Items) {
                    Singleton<DropItemPool>.I.Prepare(item, 5);
                }
            }

            yield return null;
        }

    }

    public void DropMaterial(ItemModel item, Vector3 startPos) {

        // only call when precathed.

        int realCount = item.count;
        int dispCount = DROP_MATERIAL_COUNT_LIMIT;
        if( !Singleton<UserSettings>.I.IsHighQualityEffect ) {
            dispCount = LOW_MATERIAL_COUNT_LIMIT;
        }

        // When more items drop than can be shown, each effect stands for several and the last also
        // takes the remainder. For example, 45 items at the cap of 20 give 19 effects worth 2 and
        // one worth 2 + 5 = 7, a total of 45. With 5 items, five effects worth 1 each are thrown.
        bool divide = realCount > dispCount;


        int loop = Mathf.Clamp(realCount, 0, dispCount);
        for (int i = 0; i < loop; i++) {

            int divCount = 1;
            if (divide) {
                divCount = realCount / dispCount;
                if (i == loop - 1) {
                    divCount += realCount % dispCount;
                }
            }
            
            string path = effMng.EffectParam.MaterialItem_Drop;
            EffectBase effect = effMng.CreateEffect(path);
            DropItemEffect effDrop = effect as DropItemEffect;

            effDrop.SetItem(item);
            effDrop.transform.position = startPos;

            // The callback receives the effect and the count it carries, and adds that count to
            // the material counter on arrival.
            effDrop.ThrowTo(MaterialUIIcon, divCount, (e, c) => {
                CountUpMaterialCountText(c);
                DropItemLocker.Unlock(e);
            });

            DropItemLocker.Lock(effDrop);

            // A random delay of up to one second staggers the drop sound of each effect.
            UnityUtils.InvokeAfterSeconds(this, UnityEngine.Random.Range(0f, 1f), () => {
                Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_DropMaterial);
            });
        }
    }

    /// <summary>
    /// The effect path ends in the rarity's enum name, which matches the paths preloaded in
    /// LoadDropEffectsImpl.
    /// </summary>
    public void DropBox(RARITY_TYPE rarity, Vector3 startPos) {
        string path = effMng.EffectParam.TreasureBox_Drop_BasePath + rarity.ToString();
        DropItemEffect effDrop = effMng.CreateEffect(path) as DropItemEffect;

        effDrop.transform.position = startPos;

        effDrop.ThrowTo(BoxUIIcon,1, (e, i) => {
            CountUpTreasureBoxCountText();
            DropItemLocker.Unlock(e);
        });

        DropItemLocker.Lock(effDrop);

        UnityUtils.InvokeAfterSeconds(this, .35f, () => {
            Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_DropTreasureBox);
        });
    }

    /// <summary>
    /// This overload flies an existing treasure box object. The box is parented under a gimmick
    /// effect at its origin, its Rigidbody loses its constraints, and the effect moves to the GUI
    /// layer before the throw. On arrival the box is killed with chara passed to KillBase.
    /// </summary>
    public void DropBox(RARITY_TYPE rarity, Vector3 startPos, TreasureBox box, CharacterBase chara) {


        string path = effMng.EffectParam.TreasureBoxGimmick;
        DropItemEffect effDrop = effMng.CreateEffect(path) as DropItemEffect;

        effDrop.DropItemTrans = box.CacheTrans;
        
        box.CacheTrans.parent = effDrop.gameObject.transform;
        box.CacheTrans.localPosition = Vector3.zero;

        Rigidbody rig = box.gameObject.GetComponent<Rigidbody>();

        rig.constraints = RigidbodyConstraints.None;
        effDrop.DropType = DropItemEffect.DropItemType.Material;

        effDrop.gameObject.SetLayer( LayerMaskDef.GUI );

        effDrop.transform.position = startPos;

        effDrop.ThrowToGimmick(BoxUIIcon, 1, (e, i) => {
            CountUpTreasureBoxCountText();
            DropItemLocker.Unlock(e);
            box.KillBase(chara);
        });

        DropItemLocker.Lock(effDrop);
    }

    public void DropCoin(int count, Vector3 startPos ) {
        StartCoroutine(DropCoinImpl(count, startPos));
    }
    IEnumerator DropCoinImpl(int count, Vector3 startPos ) {
        int limit = Mathf.Max(count / 8, 1);
        bool divide = count > limit;
        divide = true;
        int coin_limit = DROP_COIN_COUNT_LIMIT;
        if( !Singleton<UserSettings>.I.IsHighQualityEffect ) {
            coin_limit = LOW_DOROP_COUNT_LIMIT;
        }

        // Fewer coins are shown than are earned: at most one per 8 coins (but at least one), capped
        // by the quality limit. For example, 100 coins on high quality give min(12, 120) = 12 effects; on low
        // quality they give 2.
        int displayCount = Mathf.Clamp(Mathf.Clamp(count, 0, limit), 0, coin_limit);
        string path = effMng.EffectParam.Coin_Drop;
        // Each effect carries count / displayCount coins, and the last one adds the remainder. For
        // example, 100 coins over 12 effects give eleven effects of 8 and one of 8 + 4 = 12. A
        // count of 0 gives no effects, so no division by zero occurs.
        for (int i = 0; i < displayCount; i++) {

            int divCount = 1;
            if (divide) {
                divCount = count / displayCount;
                if (i == displayCount - 1) {
                    divCount += count % displayCount;
                }
            }
            DropItemEffect effect = effMng.CreateEffect(path) as DropItemEffect;
            effect.transform.position = startPos;
            DropItemLocker.Lock(effect);


            effect.ThrowTo(CoinUIIcon, divCount, (e, c) => {
                CountUpCoinCountText(c);
                DropItemLocker.Unlock(e);
            });

            // After every 20 effects, at i = 20, 40 and so on, the loop waits one frame to spread
            // out the creation.
            if (i % DROP_MATERIAL_COUNT_LIMIT == 0 && i != 0) {
                yield return null;
            }
        }
        // The drop sound plays once per call, not once per coin.
        UnityUtils.InvokeAfterSeconds (this, 0.35f , () => {
            Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_DropCoin);
        });
    }

    private void CountUpCoinCountText(int count) {

        // Picks one of the coin arrival sounds at random, which needs Init to have filled the list
        // first.
        Singleton<Sounds>.I.PlayBattleSE(
            coin_se_list[
                UnityEngine.Random.Range(0, coin_se_list.Count())
        ]);

        Menu_FaceInGame MenuFace = GUIManager.GetMenu<Menu_FaceInGame>(false);

        // The collect animation plays only while the menu is active, but the counter is raised
        // either way.
        if( MenuFace.gameObject.activeInHierarchy ) {
            MenuFace.PlayDropItemCollectedAnim(DropItemEffect.DropItemType.Coin);
        }

        MenuFace.MoneyCount += count;
    }

    private void CountUpMaterialCountText(int count) {
        Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_GetItem);

        Menu_FaceInGame MenuFace = GUIManager.GetMenu<Menu_FaceInGame>(false);
        if( MenuFace.gameObject.activeInHierarchy ) {
            MenuFace.PlayDropItemCollectedAnim(DropItemEffect.DropItemType.Material);
        }

        MenuFace.materialCount += count;
        
    }

    /// <summary>
    /// Each box adds exactly one to the counter, whatever count was passed to its throw.
    /// </summary>
    private void CountUpTreasureBoxCountText() {
        Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Player_GetItem);
        Menu_FaceInGame MenuFace = GUIManager.GetMenu<Menu_FaceInGame>(false);

        if (MenuFace.gameObject.activeInHierarchy) {
            MenuFace.PlayDropItemCollectedAnim(DropItemEffect.DropItemType.Box);
        }
        MenuFace.itemCount++;
    }

}

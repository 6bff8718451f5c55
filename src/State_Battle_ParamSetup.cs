/*
 * Prepares a battle by filling player parameters, tutorials, phase data and downloads before
 * handing over to the SET_UP_PLAYER state. OnEnter fills the player list either from server battle
 * data through ParameterSetUp or from local PlayerParameter assets, then preloads tutorial event
 * bundles. Control then passes along a chain of callbacks: fetch equip-type master data, set up
 * the stage, preload bonus stage textures, collect the bundles needed by players, skills,
 * extra-phase bosses and the equipment of human-type enemies, and load them. Each network or load
 * step runs inside UnityUtils.RetryUntilSuccess, and its callback reports success or failure.
 * Phases form chains through ExtraPhaseData, and several helpers walk those chains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class State_Battle_ParamSetup : State<BattleManager>
{
    /// <summary>
    /// Indexed by tutorial player slot 0–2 in OnEnter, so the order must match the
    /// TutorialPlayer_0..2 resources.
    /// </summary>
    Message.Common_msg[] TUTORIAL_SKILL_NAME_KEY = new []{
        Message.Common_msg.FIREBIRD, //次のターンのみ、プレイヤーを空にダメージなしで押し上げる
        Message.Common_msg.ICICLE, //次のターンのみ、プレイヤーを落としダメージを与えて押し下げる
        Message.Common_msg.MEGATON //次のターンのみ、プレイヤーを全方位にダメージを与えて押し上げる
    };
    
    /// <summary>
    /// Parallel to TUTORIAL_SKILL_NAME_KEY: the same index gives the description for the same
    /// tutorial player.
    /// </summary>
    Message.Common_msg[] TUTORIAL_SKILL_DESC_KEY = new []{
        Message.Common_msg.FIREBIRD_EX, //次のターンのみ、プレイヤーを空にダメージなしで押し上げる
        Message.Common_msg.ICICLE_EX, //次のターンのみ、プレイヤーを落としダメージを与えて押し下げる
        Message.Common_msg.MEGATON_EX //次のターンのみ、プレイヤーを全方位にダメージを与えて押し上げる
    };

    public State_Battle_ParamSetup()
    {
    }

    public override void OnEnter()
    {
        Owner.TakeNextTurn(0.0f);
        // Quest help appears only outside coop and outside the first battle, and only for quest
        // ids up to 4. QuestId is a string, so int.Parse throws FormatException on a non-numeric
        // id.
        if(!Singleton<DataTransferManager>.I.CoopMode && !Singleton<DataTransferManager>.I.IsFirstBattle)
        {
            if(Singleton<DataTransferManager>.I.QuestInfo != null)
            {
                int questId = int.Parse(Singleton<DataTransferManager>.I.QuestInfo.QuestId);
                if (questId <= 4)
                {
                    Singleton<TutorialManager>.I.SetHelp(questId);
                }
            }
        }
        // With server battle data, ParameterSetUp builds everything. Otherwise slots 0–2 of the
        // existing PlayerParamList are overwritten in place, so that list must already hold at
        // least three entries.
        if(Singleton<DataTransferManager>.I.BattleData != null)
        {
            this.ParameterSetUp();
        }
        else
        {
            if (Singleton<DataTransferManager>.I.IsFirstBattle)
            {
                Singleton<TutorialManager>.I.SetOpTutorialParam();
                var tutorialPath = "Data/Character/Player/TutorialPlayer_{0}";
                for (var i = 0; i < 3; i++)
                {
                    // Instantiate returns a copy of the loaded asset, and the skill text is
                    // written to that copy. For example, i = 1 loads
                    // "Data/Character/Player/TutorialPlayer_1" and takes the ICICLE name and
                    // description.
                    Owner.PlayerParamList[i] = (PlayerParameter)UnityEngine.Object.Instantiate(Resources.Load(string.Format(tutorialPath,i), typeof(PlayerParameter)) );
                    Owner.PlayerParamList[i].WeaponParam.Skills[0].name = GameString.GetString(TUTORIAL_SKILL_NAME_KEY[i]);
                    Owner.PlayerParamList[i].WeaponParam.Skills[0].description = GameString.GetString(TUTORIAL_SKILL_DESC_KEY[i]);
                    Owner.PlayerParamList[i].TakeWeaponRates();
                }
            }
            else
            {
                var tutorialPath = "Data/Character/Player/Player";
                for (var i = 0; i < 3; i++)
                {
                    // All three slots get separate copies of the same Player asset.
                    Owner.PlayerParamList[i] = (PlayerParameter)UnityEngine.Object.Instantiate(Resources.Load(tutorialPath, typeof(PlayerParameter)) );
                }
            }
            
            // The fallback path always uses the Normal quest type. ParameterSetUp takes the quest
            // type from the server data instead.
            Owner.SetVictoryOrDefeatCondition(QuestType.Normal);
        }
        
        // The list stays null for the first battle or when there is no battle data.
        // PreLoadTutorial then goes straight to StartMainLogic.
        List<BattleTutorialModel> tutorials = null;
        if(!Singleton<DataTransferManager>.I.IsFirstBattle && Singleton<DataTransferManager>.I.BattleData != null)
        {
            tutorials = Singleton<DataTransferManager>.I.BattleData.tutorials;
        }
        PreLoadTutorial(tutorials, () =>
        {
            StartMainLogic();
        });
    }

    /// <summary>
    /// Registers the tutorials and downloads only the event bundles that have a path and are not
    /// already present at that version. It then queues this phase's FirstTurnSetup tutorials and
    /// continues. A null list skips registration and queueing. An empty list still queues but
    /// downloads nothing.
    /// </summary>
    void PreLoadTutorial(List<BattleTutorialModel> tutorials, Action _onComplete)
    {
        if (tutorials != null)
        {
            Singleton<TutorialManager>.I.SetBattleTutorials(tutorials);
            List<LoadCommand> commands = new List<LoadCommand>();
            foreach (var tutorial in tutorials)
            {
                if (!String.IsNullOrEmpty(tutorial.evPath) && !Singleton<ResourceManager>.I.CheckFileExists(tutorial.evPath, tutorial.evVersion))
                {
                    LoadCommand command = new LoadCommand(tutorial.evPath, tutorial.evVersion);
                    commands.Add(command);
                }
            }

            if (commands.Any())
            {
                UnityUtils.RetryUntilSuccess(this, retryCallback =>
                {
                    Singleton<ResourceManager>.I.Load(commands,
                        (holders) =>
                        {
                            // A missing dictionary or any null holder counts as a failure, and the
                            // retry reruns the whole Load with the same commands.
                            if (holders == null || holders.Values.Any(holder => holder == null))
                            {
                                Debug.LogError("Tutorial Event AssetBundle Load Error!!");
                                retryCallback(false);
                                return;
                            }
                            
                            // Success is reported first. Queueing tutorials and continuing then
                            // happen inside the same load callback, so they run once, after the
                            // successful attempt.
                            retryCallback(true);

                            Singleton<TutorialManager>.I.EnqueueEnabledTargetPointTutorials(Owner.CurrentPhaseId, Owner.CurrentPhaseData.ExtraCount, BattleTutorialPoint.FirstTurnSetup);

                            _onComplete();
                        });
                });
            }
            else
            {
                Singleton<TutorialManager>.I.EnqueueEnabledTargetPointTutorials(Owner.CurrentPhaseId, Owner.CurrentPhaseData.ExtraCount, BattleTutorialPoint.FirstTurnSetup);
                _onComplete();
            }
        }
        else
        {
            _onComplete();
        }
    }

    /// <summary>
    /// Starts the MainLogic coroutine, then runs the synchronous setup. Drop effects are loaded for
    /// the phases held in BattleManager's BattleData.
    /// </summary>
    void StartMainLogic()
    {
        StartCoroutine(MainLogic());
        GUIManager.GetMenu<Menu_FaceInGame>().Open();
        GUIManager.GetMenu<Menu_FaceInGame>().Close();
        Singleton<DropItemManager>.I.Init();
        Singleton<DropItemManager>.I.LoadDropEffects(Singleton<BattleManager>.I.BattleData.Phases);

    }

    private
    IEnumerator MainLogic()
    {
        // The coroutine runs up to this yield immediately, so waiting one frame lets the rest run
        // after StartMainLogic's remaining calls, including the DropItemManager setup.
        yield return null;
        
        //各フェーズで共通利用するものは予めここで取得しておく
        if (!Singleton<DataTransferManager>.I.IsFirstBattle && Singleton<DataTransferManager>.I.BattleData != null)
        {
            // Retries fetching equip-type parameters for the battle's version. Only a non-null
            // model that reports IsError causes a retry, so a null model is treated as success.
            yield return UnityUtils.RetryUntilSuccess(this, retryCallback =>
            {
                UserBattleModel userBattle = Singleton<DataTransferManager>.I.BattleData;
                
                BattleMasterDataCache.equipTypeParamUpdater.GetData(userBattle.equiptypeparamVersion, model =>
                {
                    if (model != null && model.IsError())
                    {
                        retryCallback(false);
                    }
                    else
                    {
                        retryCallback(true);
                    }
                });
            });
        }

        // The stage setup callback starts the loading camera and begins the chain: bonus textures,
        // then result textures, then monster bundles.
        Singleton<Stage>.I.SetUpStage(() =>
        {
            Singleton<BattleManager>.I.LoadingCamera.OnStart();
            
            PreLoadBonusStageTexture();
        });
    }

    private
    void PreLoadBonusStageTexture()
    {
        // Bonus stage textures are preloaded only when the current phase has an extra phase and
        // the battle has bonus data with at least one model. Otherwise the chain skips to the
        // result textures.
        if (Singleton<BattleManager>.I.CurrentPhaseData.ExtraPhaseData != null &&
            Singleton<BattleManager>.I.BattleData.BonusData != null)
        {
            var bonusData = Singleton<BattleManager>.I.BattleData.BonusData;
            if (bonusData != null && bonusData.models != null && bonusData.models.Count > 0)
            {
                PreLoadBonusStageTextureSeq(0, () =>
                {
                    DownloadBonusStageResultTexture();
                });
                // Returns so that DownloadBonusStageResultTexture runs only once, from the
                // sequence's completion callback.
                return;
            }
        }
            
        DownloadBonusStageResultTexture();
    }
        
    private
    void DownloadBonusStageResultTexture()
    {
        if (Singleton<BattleManager>.I.CurrentPhaseData.ExtraPhaseData != null &&
            Singleton<BattleManager>.I.BattleData.BonusData != null)
        {
            var bonusData = Singleton<BattleManager>.I.BattleData.BonusData;
            // Builds parallel lists, one path and one version per turn item, so that index n in
            // both lists describes the same item.
            if (bonusData.bonusReward != null && bonusData.bonusReward.turnItems != null && bonusData.bonusReward.turnItems.Count > 0)
            {
                List<string> texList = new List<string>();
                List<int> versionList = new List<int>();
                foreach (var item in bonusData.bonusReward.turnItems)
                {
                    texList.Add(item.model);
                    versionList.Add(item.modelVersion);
                }
                
                PreLoadBonusStageTextureList(texList, versionList, 0, () =>
                {
                    DownloadMonsterAssetBundle();
                });
                return;
            }
        }
            
        DownloadMonsterAssetBundle();
    }

    /// <summary>
    /// Loads the bonus models one at a time, all with the shared modelVersion, and recurses from
    /// each load callback. With two models it loads 0, then 1, and then _no = 2 reaches Count and
    /// completes. A null texture still advances the sequence.
    /// </summary>
    void PreLoadBonusStageTextureSeq(int _no, Action _onComplete)
    {
        var bonusData = Singleton<BattleManager>.I.BattleData.BonusData;
        if (_no >= bonusData.models.Count)
        {
            _onComplete();
            return;
        }
        
        Singleton<HTTPRequest2>.I.LoadImage(bonusData.models[_no], bonusData.modelVersion, (_tex,_path)=>
        {
            if (_tex != null)
            {
                // The texture is destroyed at once, so the only lasting effect is whatever the
                // LoadImage call itself keeps.
                UnityEngine.Object.Destroy(_tex);
            }
                
            PreLoadBonusStageTextureSeq(_no+1, _onComplete);
        });
    }

    /// <summary>
    /// Same sequential pattern as PreLoadBonusStageTextureSeq, but each item has its own version.
    /// The sequence stops at the length of the shorter list.
    /// </summary>
    void PreLoadBonusStageTextureList(List<string> texList, List<int> versionList, int _no, Action _onComplete)
    {
        if (_no >= texList.Count || _no >= versionList.Count)
        {
            _onComplete();
            return;
        }
        
        Singleton<HTTPRequest2>.I.LoadImage(texList[_no], versionList[_no], (_tex,_path)=>
        {
            if (_tex != null)
            {
                UnityEngine.Object.Destroy(_tex);
            }
                
            PreLoadBonusStageTextureList(texList, versionList, _no+1, _onComplete);
        });
    }

    /// <summary>
    /// Converts one server battle model into PhaseData and recurses into its ExtraPhase. A null
    /// model returns null, which ends the chain. extra_phase_count is 0 for a top-level phase, 1
    /// for its first extra phase, and so on.
    /// </summary>
    PhaseData CreatePhaseData(BattleDataModel model, int extra_phase_count = 0)
    {
        if (model == null)
        {
            return null;
        }
        
        PhaseData phase = new PhaseData();

               
        phase.MainMonster = (CHARA_TYPE) model.mainEnemy;
        phase.MonsterLevel = model.level;
        phase.PlaceType = model.layoutNo;
        phase.PlaceNo = model.no;
        phase.PhaseType = (PhaseIconController.PHASE_TYPE) model.phaseType;
        // Money and experience stay at their default values when the reward block is missing.
        phase.AllowEnemyFirstAttack = model.enemyFirstAttack;
        // Money and experience are left at their defaults when the reward block is missing.
        if (model.reward != null)
        {
            phase.Money = model.reward.money;
            phase.Exp = model.reward.experience;
        }
        phase.Items = new List<ItemModel>();
        if (model.reward != null && model.reward.items != null)
        {
            foreach (var item in model.reward.items)
            {                
                // Drops items whose model already appears and keeps the first occurrence. Rewards
                // with models A, B, A become A, B.
                if (!phase.Items.Select(s => s.model).Contains(item.model)) 
                {
                    phase.Items.Add(item);
                }
            }
        }
        else
        {
            Debug.LogWarning("Reward item is not set!");
        }

        phase.ExtraCount = extra_phase_count;
        // Recursion depth equals the length of the extra-phase chain. A deeper phase gets
        // ExtraCount one higher than its parent.
        phase.ExtraPhaseData = CreatePhaseData(model.ExtraPhase ,extra_phase_count+1);
        phase.turnLimit = model.turnLimit;
        phase.turnType = model.turnType;
        if (model.reward != null)
        {
            phase.Equipment = model.reward.equipment;
        }

        WallData wall = new WallData();
        if (model.wall != null)
        {
            wall.Path = model.wall.modelName;
            wall.Version = model.wall.version;
            wall.LocalPosition = model.wall.xzTransform.localPosition;
            wall.LocalRotation = model.wall.xzTransform.localRotation;
            wall.LocalScale = model.wall.xzTransform.localScale;
        }
        else
        {
            // With no wall in the model, a default "wall_square" at the origin with no rotation
            // and unit scale is used.
            wall.Path = "wall_square";
            wall.Version = 0;
            wall.LocalPosition = Vector2.zero;
            wall.LocalRotation = 0.0f;
            wall.LocalScale = Vector2.one;
        }
        wall.Index = 0;
        phase.Wall = wall;

        return phase;
    }

    /// <summary>
    /// Loads the parameter index resource and stores it in both DataTransferManager and
    /// BattleManager. A null userBattle completes at once. Otherwise onCompleted runs only after a
    /// successful attempt, because a null holder triggers a retry.
    /// </summary>
    private
    void LoadParameterIndex(UserBattleModel userBattle, Action onCompleted)
    {
        if( userBattle == null )
        {
            onCompleted();
            return;
        }
        
        UnityUtils.RetryUntilSuccess(this, retryCallback =>
        {
            List<LoadCommand> commands = new List<LoadCommand>();
            commands.Add(new LoadCommand(userBattle.parameterIndexPath, userBattle.parameterIndexCK, userBattle.parameterIndexVersion ));
            // The connecting indicator is requested on every attempt, before the load starts.
            Singleton<GUIManager>.I.DispConnecting(true);
            Singleton<ResourceManager>.I.Load(commands, delegate(Dictionary<string, ResourceHolder> holders)
            {
                if (holders[userBattle.parameterIndexPath] != null)
                {
                    Singleton<DataTransferManager>.I.ParameterIndex = (ParameterIndex) holders[userBattle.parameterIndexPath].Resource;
                    Singleton<BattleManager>.I.ParameterIndex = Singleton<DataTransferManager>.I.ParameterIndex;
                    retryCallback(true);
                    onCompleted();
                }
                else
                {
                    retryCallback(false);
                }
            });
        });
    }

    /// <summary>
    /// Builds BattleData, the player list and the offset resists from DataTransferManager's
    /// BattleData. OnEnter calls this only when that data is non-null.
    /// </summary>
    public
    void ParameterSetUp()
    {
        #region 全プレイヤーのパラメーター格納

        Singleton<BattleManager>.I.ParameterIndex = Singleton<DataTransferManager>.I.ParameterIndex;

        UserBattleModel userBattle = Singleton<DataTransferManager>.I.BattleData;
        BattleData battleData = new BattleData();

        Owner.SetVictoryOrDefeatCondition(userBattle.battle.GetQuestType());

        // The previous user models are stored through callbacks, so they are filled in only once
        // those callbacks run.
        Singleton<LocalCacheManager>.I.My.@get(my =>
        {
            battleData.PrevMyModel = my;
        });

        Singleton<LocalCacheManager>.I.MyExt.@get((ext) =>
        {
            battleData.PrevMyExt = ext;
        });

        battleData.EventToken = userBattle.eventToken;

        battleData.BattleToken = Singleton<DataTransferManager>.I.BattleToken;
        
        battleData.QuestName = userBattle.battle.questName;
        battleData.DungeonName = userBattle.battle.dungeonName;
        battleData.MapPath = userBattle.environment.modelName;
        battleData.MapSphere = userBattle.environment.mapSphere.ToSphere();
        battleData.MapVersion = userBattle.environment.version;

        battleData.Phases = new List<PhaseData>();

        if(!Singleton<DataTransferManager>.I.CoopMode)
        {
            // Tutorial flags are applied only outside coop mode.
            Singleton<TutorialManager>.I.SetTutorialParams((uint)userBattle.tutorialFlag);
        }
        int phase_no = 0;
        // Each top-level server model becomes one phase at ExtraCount 0, and its extra phases hang
        // below it.
        foreach (BattleDataModel model in userBattle.battle.battle)
        {
            phase_no++;
            
            battleData.Phases.Add(CreatePhaseData(model,0));

        }


        // The player list is replaced with a new list built from the deck order. Slot i is passed
        // to ToPlayerParameter.
        Owner.PlayerParamList = new List<PlayerParameter>();
        // 渡されてきた00のカードスロットの配列の並びで調べる

        for (int i = 0; i < userBattle.deck.Count; i++)
        {
            CharaModel model=userBattle.deck[i];
            
            var playerParameter = model.ToPlayerParameter(i);
            // Outside coop, deck entries at index 3 and above are rescuers. In a five-card deck,
            // indices 3 and 4 are rescuers. In coop no entry is a rescuer.
            playerParameter.IsRescuer = !Singleton<DataTransferManager>.I.CoopMode && i >= 3;
            Owner.PlayerParamList.Add( playerParameter );
        }

        // Saved parameters overwrite players by index, so SaveData.PlayerParameters needs at least
        // as many entries as the deck.
        if( Owner.SaveData != null && Owner.SaveData.PlayerParameters != null )
        {
            for( var i = 0; i < Owner.PlayerParamList.Count(); i++ )
                Owner.PlayerParamList[i] = Owner.SaveData.PlayerParameters[i].OverWritePlayerParameter(Owner.PlayerParamList[i]);
        }
        
            battleData.disabledContinue = userBattle.battle.disabledContinue;
            battleData.BonusData = userBattle.battle.bonusData;
            battleData.QuestType = userBattle.battle.GetQuestType();
            battleData.FieldSynergy = userBattle.battle.fieldSynergy;
            
            battleData.BonusEnemy = userBattle.battle.bonusEnemy;

        // BattleManager's BattleData is published only after the phases are built and the bonus
        // and quest fields are copied.
        Singleton<BattleManager>.I.BattleData = battleData;
        #endregion

        int[] playerOffsetResist = userBattle.battle.playerOffsetResist;
        int[] enemyOffsetResist = userBattle.battle.enemyOffsetResist;
        // Resist offsets are applied after BattleData is set, using the arrays exactly as the
        // server sent them.
        Singleton<BattleManager>.I.SetOffsetResist(playerOffsetResist, enemyOffsetResist);
    }

    /// <summary>
    /// Collects body, head and weapon bundles for each non-null player, plus skill effect bundles,
    /// the skill sound bundle and extra-phase boss effects. If human-type enemies exist, it asks
    /// the server for their equipment and adds those bundles. It finishes through loadAssetBundle,
    /// which moves to SET_UP_PLAYER.
    /// </summary>
    public
    void DownloadMonsterAssetBundle()
    {
        //ロードに必要となるものを抽出
        List<LoadCommand> urlList = new List<LoadCommand>();
        foreach (PlayerParameter param in Owner.PlayerParamList)
        {
            if (param == null)
                continue;

            urlList.Add(new LoadCommand(param.BodyPath, param.BodyVersion));
            urlList.Add(new LoadCommand(param.HeadPath, param.HeadVersion));
            urlList.Add(new LoadCommand(param.WeaponParam.Name, param.WeaponParam.ModelVersion));

            foreach (var skillModel in param.Skills)
            {
                if (String.IsNullOrEmpty(skillModel.path))
                {
                    continue;
                }

                // Keeps one command per skill path, at the highest version seen. If X v2 is
                // already listed, skill X v3 replaces it and skill X v1 is ignored. The lookup
                // also matches body, head and weapon entries with the same path.
                var command = urlList.Find(c => c.Path == skillModel.path);
                if (command == null)
                {
                    urlList.Add(new LoadCommand(skillModel.path, skillModel.version));
                }
                else if (command.Version < skillModel.version)
                {
                    urlList.Remove(command);
                    urlList.Add(new LoadCommand(skillModel.path, skillModel.version));
                }
          }
        }

        //スキルのアセットバンドル
        urlList.Add(new LoadCommand(Singleton<Sounds>.I.SkillSE.ASSETBUNDLE_URL, Singleton<LoginManager>.I.SE_Version));

        urlList.AddRange(CreateExtraPhaseEffectLoadCommands());

        string enemiesParam = CreateEnemyEquipmentAssetBundleVersionParameter();
        Debug.Log("[Tutorial:g] DownloadMonsterAssetBundle : " + enemiesParam);
        // An empty parameter means no Human, UndeadKnight or FriendlyHuman enemies, so the
        // equipment request is skipped.
        if (string.IsNullOrEmpty(enemiesParam))
        {
            loadAssetBundle(urlList, () =>
            {
                
            });
        }
        else
        {
            UnityUtils.RetryUntilSuccess(this, retryCallback =>
            {
                Singleton<HTTPRequest2>.I.RequestAPI<EnemyEquipmentModel>("/quest/enemyequipment",
                    HTTP.MakePostParams2("enemies", enemiesParam),
                    (result) =>
                    {
                        // An empty error collection means success. The avatar list and NPC
                        // equipment are set before the equipment bundles are appended. Success is
                        // reported only after loadAssetBundle finishes. An error retries the
                        // request.
                        if (!result.error.Any())
                        {
                            Singleton<BattleManager>.I.ParameterIndex.HumanList.setAvatarList(result.enemyEquipmentList);

                            SetNPCFriendParameterEquipment(result.enemyEquipmentList);

                            foreach (var enemyEquipment in result.enemyEquipmentList)
                            {
                                if (!string.IsNullOrEmpty(enemyEquipment.WeaponName))
                                    urlList.Add(new LoadCommand(enemyEquipment.WeaponName, enemyEquipment.WeaponVersion));
                                if (!string.IsNullOrEmpty(enemyEquipment.HeadName))
                                    urlList.Add(new LoadCommand(enemyEquipment.HeadName, enemyEquipment.HeadVersion));
                                if (!string.IsNullOrEmpty(enemyEquipment.BodyName))
                                    urlList.Add(new LoadCommand(enemyEquipment.BodyName, enemyEquipment.BodyVersion));
                            }
                            loadAssetBundle(urlList,()=>
                            {
                                retryCallback(true);
                            });
                        }
                        else
                        {
                            retryCallback(false);
                        }
                    });
            });   
        }
    }
    
    /// <summary>
    /// Produces one effect load command for each extra phase at any depth, based on that phase's
    /// main monster.
    /// </summary>
    private IEnumerable<LoadCommand> CreateExtraPhaseEffectLoadCommands()
    {
        foreach (var exphase in GetExtraPhases())
        {
            yield return Singleton<ExtraPhaseBossEffect>.I.CreateLoadCommand(exphase.MainMonster);
        }
    }
    
    /// <summary>
    /// Walks each top-level phase's ExtraPhaseData chain lazily. It yields only the extra phases,
    /// never the top-level phases themselves.
    /// </summary>
    private IEnumerable<PhaseData> GetExtraPhases()
    {
        foreach (var phase in Owner.BattleData.Phases)
        {
            PhaseData p = phase.ExtraPhaseData;
            while (p != null)
            {
                yield return p;

                p = p.ExtraPhaseData;
            }
        }
    }

    /// <summary>
    /// ネット対戦時NPC選択時に設定される装備をAssetBundleがロードされた後に設定しておく
    /// </summary>
    private void SetNPCFriendParameterEquipment(List<EnemyEquipment> enemyEquipments)
    {
        // Covers every phase, including extra phases. For each FriendlyHuman monster, it looks up
        // the parameter at the phase level plus the monster's offset. It then takes the first
        // FriendlyHuman equipment entry with the same VariationNo and copies its weapon, head and
        // body paths.
        foreach (var phase in GetAllPhases())
        {
            foreach (var monster in phase.GetMonsterList().Where(x => StageObjectResourceProvider.GetCharacterResource((int)x.Monster).characterType == CharacterType.FriendlyHuman))
            {
                var param = (FriendlyNPCParameter)Singleton<BattleManager>.I.ParameterIndex.GetMonsterParameter(monster.Monster, phase.MonsterLevel+monster.LevelOffset, monster.VariationNo);
                bool FriendNpcPredicate(EnemyEquipment x) => StageObjectResourceProvider.GetCharacterResource(x.EnemyType).characterType == CharacterType.FriendlyHuman && x.VariationNo == monster.VariationNo; 
                var enemyEquipment = enemyEquipments.Where(FriendNpcPredicate).FirstOrDefault();
                if (enemyEquipment != null)
                {
                    param.WeaponPath = enemyEquipment.WeaponName;
                    param.HeadPath = enemyEquipment.HeadName;
                    param.BodyPath = enemyEquipment.BodyName;
                }
            }
        }
    }

    /// <summary>
    /// Distinct uses LoadCommand's default equality, so duplicate commands collapse only as far as
    /// that equality defines them. With nothing to load, the state changes without LoadedResources
    /// being assigned.
    /// </summary>
    private void loadAssetBundle(List<LoadCommand> commands, Action completed)
    {
        var urls = commands.Distinct().ToList();
        if(urls.Count <= 0)
        {
            Owner.ChangeState(BATTLE_STATE.SET_UP_PLAYER);
            completed();
            return;
        }
        
        UnityUtils.RetryUntilSuccess(this, retryCallback =>
        {
            Singleton<ResourceManager>.I.Load(urls, (resourceHolders) =>
            {
                var failed = false;
                if (resourceHolders == null || resourceHolders.Values.Any(holder => holder == null))
                {
                    failed = true;
                }
                
                if (failed)
                {
                    retryCallback(false);
                    return;
                }
                
                // LoadedResources is assigned before the state changes, so the next state can read
                // the loaded holders.
                Owner.LoadedResources = resourceHolders;
                Owner.ChangeState(BATTLE_STATE.SET_UP_PLAYER);
                retryCallback(true);
                
                completed();
            });
        });
    }

    /// <summary>
    /// Builds the request string for enemy equipment. Each entry is the character type number, "_",
    /// then its comma-separated variation numbers, and entries are joined by "|". Types 12 with
    /// variations 1 and 3 and type 20 with 0 give "12_1,3|20_0". Key order follows the Dictionary's
    /// enumeration.
    /// </summary>
    private string CreateEnemyEquipmentAssetBundleVersionParameter()
    {
        Dictionary<CHARA_TYPE, HashSet<string>> dic = new Dictionary<CHARA_TYPE, HashSet<string>>();
        foreach (var phase in GetAllPhases())
        {
            if (phase == null)
                continue;
            
            foreach (var monster in phase.GetMonsterList())
            {
                // Only Human, UndeadKnight and FriendlyHuman characters are included. Every other
                // type reaches the continue and is skipped.
                switch (StageObjectResourceProvider.GetCharacterResource((int)monster.Monster).characterType)
                {
                    case CharacterType.Human:
                    case CharacterType.UndeadKnight:
                    case CharacterType.FriendlyHuman:
                        break;
                    default:
                        continue;
                }

                // KING_SHADOW is grouped under the ENEMY key instead of its own type.
                if (monster.Monster == CHARA_TYPE.KING_SHADOW)
                {
                    if (!dic.ContainsKey(CHARA_TYPE.ENEMY))
                    {
                        dic[CHARA_TYPE.ENEMY] = new HashSet<string>();
                    }
                }
                else if (!dic.ContainsKey(monster.Monster))
                {
                    dic[monster.Monster] = new HashSet<string>();
                }

                var type = StageObjectResourceProvider.GetCharacterResource((int)monster.Monster).characterType;
                if (type == CharacterType.Human || type == CharacterType.FriendlyHuman)
                {
                    if (monster.Monster == CHARA_TYPE.KING_SHADOW)
                    {
                        dic[CHARA_TYPE.ENEMY].Add(monster.VariationNo.ToString());
                    }
                    else
                    {
                        dic[monster.Monster].Add(monster.VariationNo.ToString());
                    }
                }
                else
                {
                    // UndeadKnight variations come from the parameter looked up at the phase
                    // level, with no level offset, rather than from the monster entry.
                    var parameter = Singleton<BattleManager>.I.ParameterIndex.GetMonsterParameter(monster.Monster, phase.MonsterLevel, monster.VariationNo);
                    UndeadKnightParameter param = parameter as UndeadKnightParameter;
                    dic[monster.Monster].Add(param.variationNo.ToString());
                }
            }
        }
        
        List<string> list = new List<string>();
        foreach (var key in dic.Keys)
        {
            list.Add(((int)key).ToString() + "_" + string.Join(",", dic[key].ToArray()));
        }

        return string.Join("|", list.ToArray());
    }

    /// <summary>
    /// Flattens the phases in order: each top-level phase, then its extra chain. Phases A (with
    /// extras A1 and A2) and B give A, A1, A2, B.
    /// </summary>
    IEnumerable<PhaseData> GetAllPhases()
    {
        var phases = Owner.BattleData.Phases;
        List<PhaseData> myList = new List<PhaseData>();
        foreach (var phase in phases)
        {
            myList.AddRange(GetPhasesRecursively(phase));
        }

        return myList;
    }
    
    /// <summary>
    /// Appends the phase to one shared list and recurses down ExtraPhaseData. The first call
    /// creates the list, and the filled list is returned when the chain ends.
    /// </summary>
    private IEnumerable<PhaseData> GetPhasesRecursively(PhaseData phase, List<PhaseData> allPhases = null)
    {
        if (allPhases != null)
        {
            allPhases.Add(phase);
        }
        else
        {
            allPhases = new List<PhaseData>();
            allPhases.Add(phase);
        }
        
        if (phase.ExtraPhaseData != null)
        {
            return GetPhasesRecursively(phase.ExtraPhaseData, allPhases);
        }

        return allPhases;
    }
}

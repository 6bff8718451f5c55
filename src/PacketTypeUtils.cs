/*
 * Maps a PACKET_TYPE code to the Coop_Model class that carries its data. GetModelType, an
 * extension method on the enum, first looks for a PacketModelTypeAttribute on the enum member and
 * returns its ModelType. Only when no attribute is found does it fall through to a large switch of
 * fixed code-to-class pairs. Codes the switch does not list, and a few it lists explicitly,
 * resolve to the plain Coop_Model_Base, so those packets are described by the base header fields
 * alone. The method itself keeps no state.
 */
using System;
using System.Linq;

internal static class PacketTypeUtils
{
    /// <summary>
    /// Call it as packetType.GetModelType(). For example, SYNC_STATUS with no attribute on its
    /// member skips the attribute branch and reaches the case returning typeof(Coop_Model_Status),
    /// the class whose constructor stamps that same code. Because the class is internal, only code
    /// in the same assembly can call it.
    /// </summary>
    public static Type GetModelType(this PACKET_TYPE type)
    {
        // FirstOrDefault takes the first PacketModelTypeAttribute returned for this member, so if
        // several were attached only that first one counts. A member with no attribute yields
        // null.
        var attr = AttributeUtils.GetCustomAttributes<PacketModelTypeAttribute>(type).FirstOrDefault();
        // An attribute takes precedence over the switch. Giving a member a
        // PacketModelTypeAttribute changes its model type even when a case below names a different
        // class, and that case is then never reached.
        if (attr != null)
        {
            return attr.ModelType;
        }

        // Reached only for members without the attribute. Each case returns the class that holds
        // that packet's payload, but nothing checks that the returned type derives from
        // Coop_Model_Base, so every new case must name a model class by hand.
        switch (type)
        {
            // no params
            case PACKET_TYPE.REGISTER:
                // REGISTER resolves to Coop_Model_Base, the same result the default branch gives;
                // this case only makes that explicit.
                return typeof(Coop_Model_Base);

            // Coop_Model_ACK
            case PACKET_TYPE.ACK:
                return typeof(Coop_Model_ACK);

            // Coop_Model_BattleChange
            case PACKET_TYPE.BATTLE_CHANGE:
                // This is the same code that Coop_Model_BattleChange's full constructor stamps, so
                // the class that sends it is also the class named for it.
                return typeof(Coop_Model_BattleChange);

            // Coop_Model_Select
            case PACKET_TYPE.PLAYER_SELECT:
                // PLAYER_SELECT is also the value that the Coop_Model_Select constructor taking a
                // CoopManager writes into c.
                return typeof(Coop_Model_Select);

            // Coop_Model_UltimateSkillStart
            case PACKET_TYPE.ULTIMATE_SKILL_START:
                // ULTIMATE_SKILL_START and ULTIMATE_SKILL_END map to two separate classes, and
                // each class's constructor writes its own code into c and nothing else.
                return typeof(Coop_Model_UltimateSkillStart);

            // Coop_Model_UltimateSkillEnd
            case PACKET_TYPE.ULTIMATE_SKILL_END:
                return typeof(Coop_Model_UltimateSkillEnd);

            // Coop_Model_SlingSkillStart
            case PACKET_TYPE.SLING_SKILL_START:
                // The sling skill codes map to one class per phase: start, linear shot, shot and
                // end.
                return typeof(Coop_Model_SlingSkillStart);

            // Coop_Model_LinearSlingSkillShoot
            case PACKET_TYPE.LINEAR_SLING_SKILL_SHOOT:
                return typeof(Coop_Model_LinearSlingSkillShoot);

            // Coop_Model_SlingSkillShoot
            case PACKET_TYPE.SLING_SKILL_SHOOT:
                return typeof(Coop_Model_SlingSkillShoot);

            // Coop_Model_SlingSkillEnd
            case PACKET_TYPE.SLING_SKILL_END:
                return typeof(Coop_Model_SlingSkillEnd);

            // Coop_Model_ChangePlayer
            case PACKET_TYPE.PLAYER_CHANGE:
                // Coop_Model_ChangePlayer's constructor stamps no code, so the sender has to
                // assign PLAYER_CHANGE for this case to apply.
                return typeof(Coop_Model_ChangePlayer);

            // Coop_Model_Init
            case PACKET_TYPE.INIT:
                // INIT is stamped by Coop_Model_Init's constructor, together with the coop manager
                // destination.
                return typeof(Coop_Model_Init);

            // Coop_Model_Position
            case PACKET_TYPE.CHARACTER_POSITION:
                // Coop_Model_Position's Transform constructor sets CHARACTER_POSITION, which pairs
                // the position and rotation payload with this code.
                return typeof(Coop_Model_Position);

            // Coop_Model_PlayerRubberState
            case PACKET_TYPE.PLAYER_RUBBER_STATE:
                return typeof(Coop_Model_PlayerRubberState);

            // Coop_Model_PlayerStop
            case PACKET_TYPE.PLAYER_STOP:
                return typeof(Coop_Model_PlayerStop);

            // Coop_Model_PlayerAddCoopPoints
            case PACKET_TYPE.PLAYER_ADD_COOP_POINTS:
                return typeof(Coop_Model_PlayerAddCoopPoints);

            // Coop_Model_DamageByAttackPower
            case PACKET_TYPE.DAMAGE_BY_ATTACK_POWER:
                // From DAMAGE_BY_ATTACK_POWER to PLAYER_START_KNOCK_BACK_REBOUND, each code maps
                // to the one class named after it.
                return typeof(Coop_Model_DamageByAttackPower);

            // Coop_Model_DamageByAttackNumber
            case PACKET_TYPE.DAMAGE_BY_ATTACK_NUMBER:
                return typeof(Coop_Model_DamageByAttackNumber);

            // Coop_Model_PercentDamage
            case PACKET_TYPE.PERCENT_DAMAGE:
                return typeof(Coop_Model_PercentDamage);

            // Coop_Model_Recover
            case PACKET_TYPE.RECOVER:
                return typeof(Coop_Model_Recover);

            // Coop_Model_DirectDamage
            case PACKET_TYPE.DIRECT_DAMAGE:
                return typeof(Coop_Model_DirectDamage);

            // Coop_Model_SyncTransform
            case PACKET_TYPE.SYNC_TRANSFORM:
                return typeof(Coop_Model_SyncTransform);

            // Coop_Model_PlayerStartAttack
            case PACKET_TYPE.PLAYER_START_ATTACK:
                return typeof(Coop_Model_PlayerStartAttack);

            // Coop_Model_PlayerStartComboLink
            case PACKET_TYPE.PLAYER_START_COMBOLINK:
                return typeof(Coop_Model_PlayerStartComboLink);

            // Coop_Model_PlayerStartRunningRebound
            case PACKET_TYPE.PLAYER_START_RUNNING_REBOUND:
                return typeof(Coop_Model_PlayerStartRunningRebound);

            // Coop_Model_PlayerStartKnockBackRebound
            case PACKET_TYPE.PLAYER_START_KNOCK_BACK_REBOUND:
                return typeof(Coop_Model_PlayerStartKnockBackRebound);

            // Coop_Model_SyncPoint
            case PACKET_TYPE.SYNC_POINT:
                // SYNC_POINT uses Coop_Model_SyncPoint itself, so it carries only the sync number
                // and time on top of the base header. Subclasses such as Coop_Model_Status have
                // their own codes.
                return typeof(Coop_Model_SyncPoint);

            // Coop_Model_CharacterState
            case PACKET_TYPE.CHARACTER_STATE:
                return typeof(Coop_Model_CharacterState);

            // Coop_Model_FinishTurn
            case PACKET_TYPE.FINISH_TURN:
                return typeof(Coop_Model_FinishTurn);

            // Coop_Model_Status
            case PACKET_TYPE.SYNC_STATUS:
                // SYNC_STATUS matches the code that the Coop_Model_Status constructor stamps, so
                // the per-character status list and the coop point totals are part of this model
                // type.
                return typeof(Coop_Model_Status);

            // Coop_Model_BullSkillAttack
            case PACKET_TYPE.BULL_SKILL_ATTACK:
                return typeof(Coop_Model_BullSkillAttack);

            // Coop_Model_PlantSkillAttack
            case PACKET_TYPE.PLANT_SKILL_ATTACK:
                return typeof(Coop_Model_PlantSkillAttack);

            // Coop_Model_PlantSpitUp
            case PACKET_TYPE.PLANT_SPIT_UP:
                return typeof(Coop_Model_PlantSpitUp);

            // Coop_Model_Base
            case PACKET_TYPE.ALL_SLING_SKILL_BEGIN:
                // ALL_SLING_SKILL_BEGIN and ALL_SLING_SKILL_END both resolve to Coop_Model_Base,
                // so these two codes carry only the base header fields, just as the default branch
                // would give.
                return typeof(Coop_Model_Base);
            case PACKET_TYPE.ALL_SLING_SKILL_END:
                return typeof(Coop_Model_Base);

            // Coop_Model_MushroomJumpAttack
            case PACKET_TYPE.MUSHROOM_JUMP_ATTACK:
                // From here on, most cases are enemy-action codes grouped by enemy, each mapped to
                // its own class. A code added without a case here resolves to Coop_Model_Base
                // unless its member carries the attribute.
                return typeof(Coop_Model_MushroomJumpAttack);

            // Coop_Model_MushroomScatterAttack
            case PACKET_TYPE.MUSHROOM_SCATTER_ATTACK:
                return typeof(Coop_Model_MushroomScatterAttack);

            // Coop_Model_MushroomExplosionAttack
            case PACKET_TYPE.MUSHROOM_EXPLOSION_ATTACK:
                return typeof(Coop_Model_MushroomExplosionAttack);

            // Coop_Model_FrogJumpAttack
            case PACKET_TYPE.FROG_JUMP_ATTACK:
                return typeof(Coop_Model_FrogJumpAttack);

            // Coop_Model_FrogBubbleAttack
            case PACKET_TYPE.FROG_BUBBLE_ATTACK:
                return typeof(Coop_Model_FrogBubbleAttack);

            // Coop_Model_FrogTongueAttackWarning
            case PACKET_TYPE.FROG_TONGUE_ATTACK_WARNING:
                return typeof(Coop_Model_FrogTongueAttackWarning);

            // Coop_Model_FrogStickyAttack
            case PACKET_TYPE.FROG_STICKY_ATTACK:
                return typeof(Coop_Model_FrogStickyAttack);

            // Coop_Model_FrogNextTurn
            case PACKET_TYPE.FROG_NEXT_TURN:
                return typeof(Coop_Model_FrogNextTurn);

            // Coop_Model_GimmickDamage
            case PACKET_TYPE.GIMMICK_DAMAGE:
                return typeof(Coop_Model_GimmickDamage);

            // Coop_Model_GimmickKill
            case PACKET_TYPE.GIMMICK_KILL:
                return typeof(Coop_Model_GimmickKill);

            // Coop_Model_MiniDragonChargeMove
            case PACKET_TYPE.MINI_DRAGON_CHARGE_MOVE:
                // The MINI_DRAGON and DRAGON codes use separate class sets, so a mini dragon
                // action never resolves to a Coop_Model_Dragon class.
                return typeof(Coop_Model_MiniDragonChargeMove);

            // Coop_Model_MiniDragonChargeAttack
            case PACKET_TYPE.MINI_DRAGON_CHARGE_ATTACK:
                return typeof(Coop_Model_MiniDragonChargeAttack);

            // Coop_Model_MiniDragonTailAttack
            case PACKET_TYPE.MINI_DRAGON_TAIL_ATTACK:
                return typeof(Coop_Model_MiniDragonTailAttack);

            // Coop_Model_GolemChargeAttack
            case PACKET_TYPE.GOLEM_CHARGE_ATTACK:
                return typeof(Coop_Model_GolemChargeAttack);

            // Coop_Model_GolemChargeMove
            case PACKET_TYPE.GOLEM_CHARGE_MOVE:
                return typeof(Coop_Model_GolemChargeMove);

            // Coop_Model_GolemSmashWait
            case PACKET_TYPE.GOLEM_SMASH_WAIT:
                return typeof(Coop_Model_GolemSmashWait);

            // Coop_Model_GolemDestructionLevel
            case PACKET_TYPE.GOLEM_DESTRUCTION_LEVEL:
                return typeof(Coop_Model_GolemDestructionLevel);

            // Coop_Model_DragonFireBall
            case PACKET_TYPE.DRAGON_FIRE_BALL:
                return typeof(Coop_Model_DragonFireBall);

            // Coop_Model_DragonMeteor
            case PACKET_TYPE.DRAGON_METEOR:
                return typeof(Coop_Model_DragonMeteor);

            // Coop_Model_DragonTailAttack
            case PACKET_TYPE.DRAGON_TAIL_ATTACK:
                return typeof(Coop_Model_DragonTailAttack);

            // Coop_Model_DragonFlyingDown
            case PACKET_TYPE.DRAGON_FLYING_DOWN:
                return typeof(Coop_Model_DragonFlyingDown);

            case PACKET_TYPE.POSION:
                return typeof(Coop_Model_Poison);

                // Coop_Model_Continue
            case PACKET_TYPE.CONTINUE:
                // CONTINUE is written into c by Coop_Model_Continue's constructor, which also
                // stamps the current turn.
                return typeof(Coop_Model_Continue);

            // Coop_Model_PlayerEmote
            case PACKET_TYPE.EMOTION:
                // Coop_Model_PlayerEmote derives from Coop_Model_OperationPacket, yet it is listed
                // here by its EMOTION code like the plain models.
                return typeof(Coop_Model_PlayerEmote);

            // Coop_Model_UndeadKnightCharge
            case PACKET_TYPE.UNDEAD_KNIGHT_CHARGE:
                return typeof(Coop_Model_UndeadKnightCharge);

            // Coop_Model_UndeadKnightAttack
            case PACKET_TYPE.UNDEAD_KNIGHT_ATTACK:
                return typeof(Coop_Model_UndeadKnightAttack);

            // PLAYER_ADD_SKILL_POINTS, PLAYER_ADD_COMBO_COUNT and PLAYER_CHANGE_MOVE map to player
            // classes placed among the enemy cases. Their order in the switch does not matter,
            // because each case label is unique and the compiler rejects duplicates.
            case PACKET_TYPE.PLAYER_ADD_SKILL_POINTS:
                // Coop_Model_PlayerAddSkillPoints
                return typeof(Coop_Model_PlayerAddSkillPoints);

            case PACKET_TYPE.PLAYER_ADD_COMBO_COUNT:
                // Coop_Model_PlayerAddComboCount
                return typeof(Coop_Model_PlayerAddComboCount);

            // Coop_Model_PlayerChangeMove
            case PACKET_TYPE.PLAYER_CHANGE_MOVE:
                return typeof(Coop_Model_PlayerChangeMove);

            // Coop_Model_MimicAttack
            case PACKET_TYPE.MIMIC_ATTACK:
                return typeof(Coop_Model_MimicAttack);

            // Coop_Model_MimicCharge
            case PACKET_TYPE.MIMIC_CHARGE:
                return typeof(Coop_Model_MimicCharge);

            // Coop_Model_MimicClose
            case PACKET_TYPE.MIMIC_CLOSE:
                return typeof(Coop_Model_MimicClose);

            // Coop_Model_DLDemon...
            case PACKET_TYPE.DARK_LIGHT_DEMON_ENERGY_BALL:
                // The DARK_LIGHT_DEMON codes map to classes that use the shorter DLDemon prefix.
                return typeof(Coop_Model_DLDemonEnergyBall);
            case PACKET_TYPE.DARK_LIGHT_DEMON_STUN_BALL:
                return typeof(Coop_Model_DLDemonStunBall);
            case PACKET_TYPE.DARK_LIGHT_DEMON_SCATTER:
                return typeof(Coop_Model_DLDemonScatter);
            case PACKET_TYPE.DARK_LIGHT_DEMON_LIGHTNING:
                return typeof(Coop_Model_DLDemonLightning);
            case PACKET_TYPE.DARK_LIGHT_DEMON_EXHAUST:
                return typeof(Coop_Model_DLDemonExhaust);

            // The BAT, MINOTAUR, DRYARD, QUEEN, MOLE and COCKATRICE blocks follow the same
            // pattern, with one class per action code.
            case PACKET_TYPE.BAT_MOVE:
                return typeof(Coop_Model_BatMove);

            case PACKET_TYPE.BAT_ATTACK:
                return typeof(Coop_Model_BatAttack);

            case PACKET_TYPE.BAT_SP_ATTACK:
                return typeof(Coop_Model_BatSpAttack);

            case PACKET_TYPE.BAT_SONIC_ATTACK:
                return typeof(Coop_Model_BatSonicAttack);

            case PACKET_TYPE.MINOTAUR_ATTACK:
                return typeof(Coop_Model_MinotaurAttack);

            case PACKET_TYPE.MINOTAUR_MOVE:
                return typeof(Coop_Model_MinotaurMove);

            case PACKET_TYPE.MINOTAUR_CHARGE_ATTACK:
                return typeof(Coop_Model_MinotaurChargeAttack);

            case PACKET_TYPE.MINOTAUR_GUARD_LEVEL:
                return typeof(Coop_Model_MinotaurGuardLevel);

            case PACKET_TYPE.MINOTAUR_DARK_ATTACK:
                return typeof(Coop_Model_MinotaurDarkAttack);

            case PACKET_TYPE.MINOTAUR_GUARD:
                return typeof(Coop_Model_MinotaurGuard);

            case PACKET_TYPE.MINOTAUR_RAGE:
                return typeof(Coop_Model_MinotaurRage);

            case PACKET_TYPE.DRYARD_MOVE:
                return typeof(Coop_Model_DryardMove);
            case PACKET_TYPE.DRYARD_ATTACK:
                return typeof(Coop_Model_DryardAttack);
            case PACKET_TYPE.DRYARD_RECALL:
                return typeof(Coop_Model_DryardRecall);
            case PACKET_TYPE.DRYARD_RANGE_ATTACK:
                return typeof(Coop_Model_DryardRangeAttack);
            case PACKET_TYPE.DRYARD_STRAIGHT_ATTACK:
                return typeof(Coop_Model_DryardStraightAttack);

            case PACKET_TYPE.QUEEN_CHARGE:
                return typeof(Coop_Model_QueenCharge);

            case PACKET_TYPE.QUEEN_ATTACK:
                return typeof(Coop_Model_QueenAttack);

            case PACKET_TYPE.QUEEN_SPREAD_POISON:
                return typeof(Coop_Model_QueenSpreadPoison);

            case PACKET_TYPE.QUEEN_SUMMON:
                return typeof(Coop_Model_QueenSummon);

            case PACKET_TYPE.MOLE_MOVE:
                return typeof(Coop_Model_MoleMove);

            case PACKET_TYPE.MOLE_SCRATCH_ATTACK:
                return typeof(Coop_Model_MoleScratchAttack);

            case PACKET_TYPE.MOLE_GRAVE_ATTACK:
                return typeof(Coop_Model_MoleGraveAttack);

            case PACKET_TYPE.MOLE_CHANGE_COLLISION:
                return typeof(Coop_Model_MoleChangeCollision);

            case PACKET_TYPE.DRAGON_FLUTTER:
                return typeof(Coop_Model_DragonFlutter);

            case PACKET_TYPE.DRAGON_ROAR:
                return typeof(Coop_Model_DragonRoar);

            case PACKET_TYPE.DRAGON_BOMB:
                return typeof(Coop_Model_DragonBomb);

            case PACKET_TYPE.DRAGON_SUMMON:
                return typeof(Coop_Model_DragonSummon);

            case PACKET_TYPE.DRAGON_NEXT_TURN:
                return typeof(Coop_Model_DragonNextTurn);

            case PACKET_TYPE.COCKATRICE_MOVE:
                return typeof(Coop_Model_CockatriceMove);

            case PACKET_TYPE.COCKATRICE_PECK:
                return typeof(Coop_Model_CockatricePeck);

            case PACKET_TYPE.COCKATRICE_KICK:
                return typeof(Coop_Model_CockatriceKick);

            case PACKET_TYPE.COCKATRICE_TAIL:
                return typeof(Coop_Model_CockatriceTail);

            case PACKET_TYPE.COCKATRICE_PETRIFY_WAIT:
                return typeof(Coop_Model_CockatricePetrifyWait);

            case PACKET_TYPE.COCKATRICE_PETRIFY_BREATH:
                return typeof(Coop_Model_CockatricePetrifyBreath);

            // From PETRIFIED down, status-effect codes such as STUN, FROZEN, CLEAR_FROZEN and
            // SHIELD map to classes named after the effect rather than after an enemy.
            case PACKET_TYPE.PETRIFIED:
                return typeof(Coop_Model_Petrified);

            case PACKET_TYPE.STUN:
                return typeof(Coop_Model_Stun);

            case PACKET_TYPE.REVIVE_RESERVAION:
                return typeof(Coop_Model_ReviveReservation);

            case PACKET_TYPE.REDUCE_STATUS:
                return typeof(Coop_Model_ReduceStatus);

            case PACKET_TYPE.FROZEN:
                return typeof(Coop_Model_Frozen);

            case PACKET_TYPE.CLEAR_FROZEN:
                return typeof(Coop_Model_ClearFrozen);

            case PACKET_TYPE.COUNT_DOWN_DEATH:
                return typeof(Coop_Model_CountDownDeath);

            case PACKET_TYPE.SHIELD:
                return typeof(Coop_Model_Shield);

            case PACKET_TYPE.HIT_EFFECT:
                return typeof(Coop_Model_HitEffect);

            // The IRON_GIANT and GIANT_BIT codes form two parallel sets of magic, charge and
            // discharge classes; only the iron giant set also has sword and beam classes.
            case PACKET_TYPE.IRON_GIANT_SWORD:
                return typeof(Coop_Model_IronGiantSword);
            case PACKET_TYPE.IRON_GIANT_MAGIC:
                return typeof(Coop_Model_IronGiantMagic);
            case PACKET_TYPE.IRON_GIANT_BEAM:
                return typeof(Coop_Model_IronGiantBeam);
            case PACKET_TYPE.IRON_GIANT_CHARGE:
                return typeof(Coop_Model_IronGiantCharge);
            case PACKET_TYPE.IRON_GIANT_DISCHARGE:
                return typeof(Coop_Model_IronGiantDischarge);

            case PACKET_TYPE.GIANT_BIT_MAGIC:
                return typeof(Coop_Model_GiantBitMagic);
            case PACKET_TYPE.GIANT_BIT_CHARGE:
                return typeof(Coop_Model_GiantBitCharge);
            case PACKET_TYPE.GIANT_BIT_DISCHARGE:
                return typeof(Coop_Model_GiantBitDischarge);

            // PLAYER_START_LINKSKILL and the two BOMB codes are the last explicit mappings before
            // the default.
            case PACKET_TYPE.PLAYER_START_LINKSKILL:
                return typeof(Coop_Model_PlayerStartLinkLSkill);
            case PACKET_TYPE.BOMB_COUNTDOWN:
                return typeof(Coop_Model_BombCountDown);
            case PACKET_TYPE.BOMB_EXPLOSION:
                return typeof(Coop_Model_BombExplosion);

            // no params
            default:
                // Every other code lands here unless its member carries a
                // PacketModelTypeAttribute, and this includes the BALLISTA codes stamped by the
                // operation packets. Such codes get Coop_Model_Base, so the result describes no
                // payload fields beyond the base header.
                return typeof(Coop_Model_Base);
        }
    }
}

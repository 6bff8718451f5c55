/*
 * These serializable enemy classes hold data only. EnemyModel gives an id, model name and version.
 * HumanEnemyModel carries hp, avatar, synergy, equipment, a skill list and a money-and-item
 * reward. MonsterEnemyModel pairs a model name with a MonsterParameterModel stat block of hp, atk,
 * def, move and rapidity, plus a money reward.
 */
using System;

[Serializable]
public class EnemyModel
{
	public int id;
	public string model;
	public int modelVersion;
}

[Serializable]
public class HumanEnemyModel
{
    public int hp;
    public string name;
    public AvatarModel avatar;
    public SynergyModel synergy;
    public WeaponModel weapon;
    public HeadModel head;
    public BodyModel body;
    public System.Collections.Generic.List<SkillModel> skill;
    public string enemyType;
    public HumanRewardModel reward;
}

[Serializable]
public class HumanRewardModel
{
    public int money;
    public int item;
}

[Serializable]
public class MonsterEnemyModel
{
    public string name;
    public string model;
    public string enemyType;
    public MonsterRewardModel reward;
    public MonsterParameterModel parameter;
}

[Serializable]
public class MonsterParameterModel
{
    public int hp;
    public int atk;
    public int def;
    public int move;
    public int rapidity;
}

[Serializable]
public class MonsterRewardModel
{
    public int money;
    public int moneyBag;
}

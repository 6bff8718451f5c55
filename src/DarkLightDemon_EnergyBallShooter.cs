/*
 * Gives the energy ball shooter its owner, attack number 0, a bullet prefab loaded from Resources
 * and a spawn point at a named child transform.
 */
using UnityEngine;

/// <summary>
/// 暗光魔人[能量弹] 射击器
/// </summary>
public class DarkLightDemon_EnergyBallShooter : Shooter
{
    private const string PREFAB_PATH = @"Prefabs/Battle/Other/EnergyBall";

    protected override CharacterBase Owner
    {
        get
        {
            return _owner;
        }
    }

    protected override int AttackNumber
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// 子弹生成点名
    /// </summary>
    private const string LOCATOR_NAME = @"EnergyBallLocator";

    private CharacterBase _owner;

    protected override Bullet GetBulletPrefab()
    {
        return Resources.Load(PREFAB_PATH, typeof(Bullet)) as Bullet;
    }

    protected override Vector3 GetBulletSpawnPoint()
    {
        // Needs a direct child named by LOCATOR_NAME, because transform.Find returns null
        // otherwise and reading position throws.
        return transform.Find(LOCATOR_NAME).position;
    }
    
    private void Awake()
    {
        _owner = GetComponent<CharacterBase>();
    }

}

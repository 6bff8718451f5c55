/*
 * Rod scatter whose spawn point is the world position of the child transform named
 * LightningRodSpawnPoint, whatever direction is passed.
 */
using UnityEngine;

public class DarkLightDemon_LightningRodScatter : ChildScatter
{
    private const string SPAWN_POINT_NAME = "LightningRodSpawnPoint";

    protected override GameObject CreateChild(Vector3 spawnPoint)
    {
        return null;
    }

    protected override Vector3 GetChildSpawnPoint(Vector3 direction)
    {
        return transform.Find(SPAWN_POINT_NAME).position;
    }
}

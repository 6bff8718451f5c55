/*
 * Carries a world point and a damage amount into the plant's spit-up coroutine.
 */
using UnityEngine;

public class PlantSpitUpOperation : Operation
{
    public Vector3 Point;
    public long Damage;
}

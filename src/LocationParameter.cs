/*
 * Serializable spawn spot: the player type, a position and an integer rotation.
 */
using UnityEngine;
using System;

[Serializable]
public class LocationParameter
{
    public PLAYER_TYPE PlayerType;
    public Vector3 Position;
    public int Rotation;
}

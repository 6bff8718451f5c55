/*
 * DragonParameter with nothing added; WindDragonParameter builds on it.
 */
using UnityEngine;

public class HolyDragonParameter : DragonParameter {
}

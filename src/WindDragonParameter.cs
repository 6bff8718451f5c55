/*
 * HolyDragonParameter with nothing added, so it inherits the dragon tuning values.
 */
using UnityEngine;

public class WindDragonParameter : HolyDragonParameter {
}

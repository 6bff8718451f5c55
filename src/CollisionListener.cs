/*
 * Declares hitFilter, a callback that receives a RaycastHit and returns nothing.
 */
using UnityEngine;

public delegate void hitFilter(RaycastHit hitInfo);

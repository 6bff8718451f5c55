/*
 * Adds nothing to BatParameter and exists only as a separate type.
 */
using UnityEngine;

public class DrainBatParameter : BatParameter {
}

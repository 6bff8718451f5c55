/*
 * Write-only speed: implementers accept a float but expose no getter.
 */
using UnityEngine;

public interface ISpeedChangeable
{
    float speed { set; }
}

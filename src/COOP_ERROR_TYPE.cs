/*
 * Enumerates the co-op error kinds, and a failed connection is the only one.
 */
using UnityEngine;

public enum COOP_ERROR_TYPE
{
    CONNECT_FAILED = 0
}

/*
 * Weakness flags, one bit each; BLOW | MAGIC gives 2 + 8 = 10.
 */
using System;

[Flags]
public enum WEAK_TYPE : int
{
    NONE		= 0x00,
    CUT			= 0x01,
    BLOW		= (0x01 << 1),
    THRUST		= (0x01 << 2),
    MAGIC		= (0x01 << 3),
}

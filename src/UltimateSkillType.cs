/*
 * Ultimate skill types, plus skill levels A at 0 to F at 5.
 */
using System;
using UnityEngine;

public enum ULT_TYPE
{
    NONE = -1,
    BLADE = 0,
    HAMMER,
    LANCE,
    ROD,
    GLOVE,
        
    // Friend Buffer 5  ...  7
    FRIEND_ATK_BUF = 5,
    FRIEND_DEF_BUF,
    FRIEND_ATB_BUF,

    // Enemy Buffer 8 ... 10
    ENEMY_ATK_BUF = 8,
    ENEMY_DEF_BUF,
    ENEMY_ATB_BUF,

    /// <summary>
    /// Follows ENEMY_ATB_BUF at 10, so BUMPER is 11 and MAGIC is 15.
    /// </summary>
    BUMPER ,
    HEALING ,
    POISON ,
    SHELD ,
    MAGIC,
};

public enum ULT_LEVEL
{
    A = 0,
    B,
    C,
    D,
    E,
    F,
};

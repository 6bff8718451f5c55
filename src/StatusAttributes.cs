/*
 * Status attributes numbered 0 to 13, from None through Stone.
 */
using UnityEngine;

public enum StatusAttributes
{
    None = 0,
    Fire,
    Thunder,
    Ice,
    Wind,
    Shine,
    Dark,
    Atk,
    Def,
    Move,
    Quick,
    Poison,
    Freeze,
    Stone,
}

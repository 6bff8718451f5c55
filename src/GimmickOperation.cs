/*
 * Operations telling a gimmick's operator to damage it or to kill it.
 */
using UnityEngine;

public class GimmickDamageOperation : Operation
{
    public CharacterBase attacker;
    public long damage;
}

public class GimmickKillOperation : Operation
{    
    public CharacterBase attacker;
}

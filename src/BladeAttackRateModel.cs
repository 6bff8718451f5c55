/*
 * Holds one float rate per named blade attack step, each with its own default, as a serializable
 * object that LoginModel carries in its bladeAttackRate field.
 */
using System;

[Serializable]
public class BladeAttackRateModel
{
    public float firstSlash = 0.3f;
    public float secondSlash = 0.3f;
    public float hammer = 0.9f;
    public float greatSlash = 1.1f;
    public float upperAndSmashFirst = 1.0f;
    public float upperAndSmashSecond = 1.0f;
    public float greatUpper = 1.2f;
    public float groundSmash = 1.4f;
    public float comboFirst = 1.0f;
    public float comboSecond = 1.0f;
    public float comboFinish = 2.0f;
}

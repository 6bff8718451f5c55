/*
 * Marks an empty class as serializable; it declares no fields or members.
 */
using System;

[Serializable]
public class AchievementModel
{
}

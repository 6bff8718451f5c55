using System;

[Serializable]
public class BattleTutorialModel
{
}

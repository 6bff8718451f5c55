using System;
using System.Collections.Generic;

[Serializable]
public class BattleTutorialModel
{
	public int id;
	public int showPoint;
	public List<string> msg;
	public List<string> imgPath;
	public int imgVersion;
	public string evPath;
	public int evVersion;
}

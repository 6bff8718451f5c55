/*
 * This is a serializable settings payload: a SettingModel of string switches plus password and
 * result fields. autorotation and highquality default to "on", while the other four switches start
 * null.
 */
using System;

[Serializable]
public class UserSettingModel : BaseModel<UserSettingModel>
{
	public SettingModel setting;
	public bool password;
	public string result;

    public UserSettingModel(SettingModel setting)
    {
        this.setting = setting;
    }
    public UserSettingModel() { }
}

[Serializable]
public class SettingModel
{
    public string bgm;
    public string sound;
    public string stopper;
    public string safety;
    public string autorotation = "on";
    public string highquality = "on";
}

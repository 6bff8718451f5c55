using System;

/// <summary>
/// One saved value of a stage object: its key and the value.
/// </summary>
[Serializable]
public class RestorationStruct
{
    public string key;
    public object obj;

    public RestorationStruct(string key, object obj)
    {
        this.key = key;
        this.obj = obj;
    }
}

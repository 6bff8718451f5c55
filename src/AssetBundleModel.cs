using System;

[Serializable]
public class AssetBundleModel
{
}

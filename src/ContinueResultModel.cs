/*
 * Carries a result string together with a MyExtModel on top of the BaseModel base.
 */
using System;

[Serializable]
public class ContinueResultModel : BaseModel<ContinueResultModel>
{
    public string result;
    public MyExtModel myExt;
}

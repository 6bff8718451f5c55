/*
 * Holds one list of presents together with page and pages counters.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PresentsModel : BaseModel<PresentsModel>
{
    public int page;
    public int pages;
    public List<PresentModel> presents;
}

/*
 * Response model holding a list of serial entries, each with an id, a name and an integer end
 * date.
 */
using System.Collections.Generic;

public class SerialsModel : BaseModel<SerialsModel>{
    public List<SerialModel> serials;
};

public class SerialModel
{
    public int id;
    public string name;
    public int endDate;
};

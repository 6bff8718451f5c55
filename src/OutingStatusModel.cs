/*
 * Defines the records for monster outings: a status list with a per-gold shortening value, and
 * responses for going out, time calculation, shortening and arrival. OutingMonsterModel turns its
 * status string into an OutingStatus value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[Serializable]
public class OutingStatusModel : BaseModel<OutingStatusModel>
{
    public List<OutingMonsterModel> monsters = null;
    public int shorteningTimePerGold;
}

[Serializable]
public class OutingMonsterModel
{
    public int id;
    public string name;
    public string model;
    public int modelVersion;
    public string message;
    public string status;
    public int arriveTime;
    public int leaveTime;

    public OutingStatus GetStatus()
    {
        // Upper-cases the string and returns the first enum member whose name equals it, so ready
        // maps to READY; a null status throws here.
        foreach (OutingStatus os in Enum.GetValues(typeof(OutingStatus)))
        {
            if (status.ToUpper() == os.ToString()) return os;
        }
        // Text that matches no member falls back to READY.
        return OutingStatus.READY;
    }
}

[Serializable]
public class OutingGoModel : BaseModel<OutingGoModel>
{
    public string monsterMessage;
    public int arriveTime;
}

[Serializable]
public class OutingCalcTimeModel : BaseModel<OutingCalcTimeModel>
{
    public int time;
}

[Serializable]
public class OutingTimeShorteningModel : BaseModel<OutingTimeShorteningModel>
{
    public int useGoldCount;
    public string result;
}

[Serializable]
public class OutingArriveModel : BaseModel<OutingArriveModel>
{
    public string monsterMessage;
    public List<ItemModel> items;
}

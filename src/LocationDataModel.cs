/*
 * Carries one location reading: provider name plus latitude, longitude, accuracy, altitude and
 * time, all held as strings.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class LocationDataModel : BaseModel<LocationDataModel>
{
    public string provider;
    public string lat;
    public string lon;
    public string accuracy;
    public string altitude;
    public string time;
}

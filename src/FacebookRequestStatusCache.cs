/*
 * Records in PlayerPrefs when each Facebook user id was last sent a request or a present, and
 * returns the ids from the last hour as a comma-joined exclusion list. Each list is stored as one
 * string of id:unixtime pairs joined by commas. Read parses it into a dictionary, AddUserId stamps
 * ids with the server clock, and Write saves it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookRequestStatusCache{
    private static int IntervalSec = 3600;
    private static string REQUEST_LIST_KEY = "fb_request_list_key";
    private static string PRESENT_LIST_KEY = "fb_present_list_key";

	public static void Request(List<string> facebookUserIds)
    {
        AddUserId(REQUEST_LIST_KEY,facebookUserIds);
    }

    public static string RequestExcluedIds()
    {
        return CreateConcatenatedUserIds(REQUEST_LIST_KEY);
    }

	public static void Present(List<string> facebookUserIds)
    {
        AddUserId(PRESENT_LIST_KEY,facebookUserIds);
    }

    public static string PresentExcluedIds()
    {
        return CreateConcatenatedUserIds(PRESENT_LIST_KEY);
    }

    private static void AddUserId(string key,List<string> facebookUserIds)
    {
        // Time comes from the server date, not the device clock, and a repeated id simply gets the
        // newer time.
        int time = Singleton<LocalCacheManager>.I.ServerDate.CurrentUnixTime();
        var dict = Read(key);
        foreach (var facebookUserId in facebookUserIds) {
            // 上書きする.
            dict[facebookUserId] = time;
        }
        Write(key,dict);
    }

    private static string CreateConcatenatedUserIds(string key)
    {
        var dict = Read(key);
        List<string> ret = new List<string>();
        foreach (var entry in dict)
        {
            string facebookUserId = entry.Key;
            int time = entry.Value;
            // Old entries are only skipped here and are not removed from storage by this read.
            if (!BeyondInterval(time)){
                ret.Add(facebookUserId);
            }
        }
        return string.Join(",",ret.ToArray());
    }

    private static Dictionary<string,int> Read(string key)
    {
        Dictionary<string,int> ret = new Dictionary<string,int>();

        if(! PlayerPrefs.HasKey(key)){
            return ret;
        }

        string listStr = PlayerPrefs.GetString(key);
        Debug.Log("[FacebookRequestStatusCache] Read listStr:" + listStr);
        if (string.IsNullOrEmpty(listStr)) {
            return ret;
        }
        // Example: a stored "a:100,b:200" maps a to 100 and b to 200.
        string[] sep = listStr.Split(',');
        foreach (string t in sep) {
            string[] keyValue = t.Split(':');

            string facebookUserId = keyValue[0];
            string time = keyValue[1];
            ret[facebookUserId] = int.Parse(time);
        }
        Debug.Log("[FacebookRequestStatusCache] Read key:" + key + " ret:" + ret);
        return ret;
    }

    private static void Write(string key,Dictionary<string,int> dict)
    {
        var list = new List<string>();
        foreach (var entry in dict)
        {
            string facebookUserId = entry.Key;
            string time = entry.Value.ToString();
            string pairStr = facebookUserId + ":" + time;
            list.Add(pairStr);
        }
        string ret = string.Join(",",list.ToArray());
        Debug.Log("[FacebookRequestStatusCache] Write key:" + key + " ret:" + ret);
		PlayerPrefs.SetString(key,ret);
		// Save writes the change to disk at once instead of waiting for the application to quit.
		PlayerPrefs.Save();
    }

    private static bool BeyondInterval(int time)
    {
        int now = Singleton<LocalCacheManager>.I.ServerDate.CurrentUnixTime();
        // An id stays excluded while the gap is at most 3600 seconds: stored at 1000, it is still
        // returned at 4600 and dropped from 4601.
        return (( now - time) > IntervalSec);
    }

    public static void AllClear()
    {
        Debug.Log("[FacebookRequestStatusCache] AllClear");
        // Writing an empty dictionary stores an empty string, which Read treats as an empty list.
        var dict = new Dictionary<string,int>();
        Write(REQUEST_LIST_KEY,dict);
        Write(PRESENT_LIST_KEY,dict);
    }
}

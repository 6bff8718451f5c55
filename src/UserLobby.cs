/*
 * This is a serializable lobby record tying an owner and a guest user to a quest. MyToken returns
 * f and PartnerToken returns t.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserLobby
{
    public int userId;
    public int partnerUserId;
    public bool isOwner;
    public bool withFriend;
    public int status;
    public int questId;
    public int expiredAt;
    public string wsHost;
    public QuestFriendModel ownerUser;
    public QuestFriendModel guestUser;
    public string iKey;
    public bool isNear;
    public List<FieldSynergy> fieldSynergy;
    public string f;
    public string t;

    public string MyToken
    {
        get {
            return f;
        }
    }
    public string PartnerToken
    {
        get {
            return t;
        }
    }
    public string invitationUrl
    {
        get {
            // The result joins GetHost(false), the fixed text "/r?k=lt&v=" and iKey. For example,
            // a host of "h" and an iKey of "abc" give "h/r?k=lt&v=abc", and a null iKey
            // contributes an empty string.
            return Singleton<HTTPRequest2>.I.GetHost(false) + "/r?k=lt&v=" + iKey;
        }
    }
}

/*
 * Maps four player slot ids (0 to 3) onto the host and guest sides of a co-op session. The host
 * owns slots 0 and 2, the guest owns slots 1 and 3. The lookup helpers test an id for membership
 * in those pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerConstants : MonoBehaviour {

	public const int FirstPlayerId = 0;
	public const int SecondPlayerId = 1;
	public const int ThirdPlayerId = 2;
	public const int FourthPlayerId = 3;

	/// <summary>
	/// These are aliases of the same four ids; the two reserve ids are the third and fourth slots.
	/// </summary>
	public static readonly int PLAYER_ID_1st = FirstPlayerId;
	public static readonly int PLAYER_ID_2nd = SecondPlayerId;
	public static readonly int RESERVER_ID_1st = ThirdPlayerId;	
	public static readonly int RESERVER_ID_2nd = FourthPlayerId;



	public static IEnumerable<int> HostPlayerIds
	{
		get
		{
			yield return FirstPlayerId;
			yield return ThirdPlayerId;			
		}
	}

	public static IEnumerable<int> GuestPlayerIds
	{
		get
		{
			yield return SecondPlayerId;
			yield return FourthPlayerId;
		}
	}

	public static IEnumerable<int> GetPlayerIdsForUser(CoopUserEntryType entryType)
	{
		switch (entryType)
		{
			case CoopUserEntryType.Host:
				return HostPlayerIds;
			case CoopUserEntryType.Guest:
				return GuestPlayerIds;
			default:
				// Any entry type other than Host or Guest throws here, and IsUserPlayerId inherits
				// that behaviour.
				throw new InvalidOperationException();
		}
	}

	public static bool IsHostPlayerId(int id)
	{
		// A linear check over two ids. For example, IsHostPlayerId(2) is true and
		// IsHostPlayerId(1) is false.
		return HostPlayerIds.Any(x => x == id);
	}

    public static bool IsGuestPlayerId(int id)
    {
        return GuestPlayerIds.Any(x => x == id);
    }

	public static bool IsUserPlayerId(CoopUserEntryType entryType, int id)
	{
		return GetPlayerIdsForUser(entryType).Any(x => x == id);
	}

}

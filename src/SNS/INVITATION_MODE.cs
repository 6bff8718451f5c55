/*
 * Declares the three named invitation modes as an enum.
 */
using UnityEngine;

namespace SNS {
	public enum INVITATION_MODE {
		/// <summary>
		/// Value zero, so unassigned fields of this type hold it.
		/// </summary>
		UNKNOWN,
		NORMAL,
		COOP,
	};
}

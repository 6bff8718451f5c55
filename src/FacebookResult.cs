/*
 * Defines the serializable result types that the receiver deserializes from native Facebook JSON,
 * each carrying the base error string. Some add helpers over the parsed data: picking the current
 * user, building request id lists, parsing a dialog query string, splitting pending app requests
 * into batches, and counting friends not in an exclusion list.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

#region Login
[Serializable]
public class FacebookNativeLoginResult : FacebookNativeResultBase {
}
#endregion
#region Logout
[Serializable]
public class FacebookNativeLogoutResult : FacebookNativeResultBase {
}
#endregion

#region GetMe
[Serializable]
public class FacebookNativeGetMeResult : FacebookNativeResultBase {
	public List<FacebookNativeUserModel> data;

	public FacebookNativeUserModel Me {
		get {
			// Returns the first user, or null when the list is empty.
			if (data.Count > 0) {
				return data[0];
			} else {
				return null;
			}
		}
	}
}
#endregion

#region AppRequest
[Serializable]
public class FacebookNativeAppRequestResult : FacebookNativeResultBase {
	public List<string>	to;
	public string	request;
	public string	query;
	/// <summary>
	/// Joins entries with commas, e.g. request r to a and b gives r_a,r_b.
	/// </summary>
	public string ConcatenatedAllRequestId {
		get {
			string str = string.Empty;
			foreach (var id in to) {
				str += (str.Length > 0 ? "," : string.Empty) + request + "_" + id;
			}
			return str;
		}
	}

	/// <summary>
	/// Rebuilds to from query: a key=value pair whose key contains request sets request, and
	/// otherwise one containing to appends to to. For example, request=r&amp;to[0]=a&amp;to[1]=b
	/// gives r with [a, b]. A pair without '=' throws and returns false, as does a request that is
	/// still null at the end.
	/// </summary>
	public bool TryParseQuery() {
		Debug.Log("[FacebookNativeAppRequestResult:TryParseQuery] query : " + query);
		to = new List<string>();
		try {
			string[] sep = query.Split('&');
			foreach (var str in sep) {
				string[] keyValue = str.Split('=');

				string key = keyValue[0];
				string val = keyValue[1];

				if (key.Contains("request")) {
					Debug.Log("  request : " + val);
					request = val;
				} else if (key.Contains("to")) {
					Debug.Log("  to : " + val);
					to.Add(val);
				}
			}
		} catch (System.Exception e) {
			Debug.Log("  parse failed : " + e.ToString());
			return false;
		}
		if (to == null || request == null) {
			return false;
		}

		return true;
	}
}
#endregion

#region GetFriendInfoList
[Serializable]
public class FacebookNativeGetFriendInfoListResult : FacebookNativeResultBase {
	public List<FacebookNativeUserModel> data;
}
#endregion

#region GetAppRequests
[Serializable]
public class FacebookNativeGetAppRequestResult : FacebookNativeResultBase {
	const int REQUEST_TIME_LIMIT = 3; // 一度にリクエストできる回数.
	const int	REQUEST_COUNT_AT_ONCE_LIMIT = 10;	// 一度に取り出せる分の最大.

	public List<FacebookNativeRequestModel> data;

	public IEnumerator<RequestId> ConcatenatedAllRequestId {
		get {
			// Splits data into batches of 10 and yields one RequestId per batch; the first three
			// are flagged for the server, and the fourth takes every item left. E.g. 35 items give
			// 0-9, 10-19 and 20-29 marked true, and 30-34 marked false. An empty list still yields
			// one RequestId with empty strings.
			for (int i = 0; i <= (data.Count - 1) / REQUEST_COUNT_AT_ONCE_LIMIT; i++) {
				int currentIndex = i * REQUEST_COUNT_AT_ONCE_LIMIT;
				RequestId ret = new RequestId();

				List<FacebookNativeRequestModel> snippet;
				if( i < REQUEST_TIME_LIMIT ) {
					// 今回の分
					int count = Mathf.Min(REQUEST_COUNT_AT_ONCE_LIMIT, data.Count - currentIndex);
					snippet = data.GetRange( i * REQUEST_COUNT_AT_ONCE_LIMIT, count );
					ret.sentToServer = true;
				} else {
					// 現在のi以降全部
					snippet = data.GetRange(currentIndex, data.Count - currentIndex);
					ret.sentToServer = false;
				}

				var requestIds = snippet.ConvertAll((FacebookNativeRequestModel req) => req.request_id );
				var senderIds = snippet.ConvertAll((FacebookNativeRequestModel req) => req.sender_uid );

				ret.requestIds = string.Join(",", requestIds.ToArray());
				ret.senderIds = string.Join(",", senderIds.ToArray());

				Debug.Log("[FacebookNativeGetAppRequestResult:ConcatenatedAllRequestId] requestIds: " + ret.requestIds + " sendTosServer: " + ret.sentToServer);
				yield return ret;
			}
		}
	}

	// デバッグ用のモデルを生成して返す.
	public static FacebookNativeGetAppRequestResult Debug_Model()
	{
		// Builds a one-entry result whose sender_uid stays null.
		FacebookNativeGetAppRequestResult model = new FacebookNativeGetAppRequestResult();
		model.data = new List<FacebookNativeRequestModel>();

		FacebookNativeRequestModel requestModel = new FacebookNativeRequestModel();
		requestModel.request_id = "100000000000001_10000000001";
		model.data.Add(requestModel);

		return model;
	}


	public class RequestId {
		public string requestIds;
		public string senderIds;
		public bool sentToServer;
	}
}
#endregion

#region DeleteAppRequest
[Serializable]
public class FacebookNativeDeleteAppRequestResult : FacebookNativeResultBase {
}
#endregion

#region Get Friends
[Serializable]
public class FacebookNativeGetFriendsAppResult : FacebookNativeResultBase {
	public List<FacebookNativeUserModel> data;

	/// <summary>
	/// Counts users whose uid is not among the comma-separated excludedIds; e.g. data a, b, c with
	/// "b,c" gives 1. Null excludedIds excludes nobody, and null data gives 0.
	/// </summary>
	public int Count(string excludedIds) {
		List<string> excludedList;
		if (excludedIds != null) {
			excludedList = new List<string>(excludedIds.Split(','));
		} else {
			excludedList = new List<string>();
		}
		if (data == null) {
			return 0;
		}

		var friends = data.FindAll((FacebookNativeUserModel req) => !excludedList.Contains(req.uid));
		return friends.Count;
	}
}
#endregion
#region Common
[Serializable]
public class FacebookNativeResultBase {
	public string	error;

	public string Error {
		get { return error; }
	}
}
[Serializable]
public class FacebookNativeUserModel {
	public string	uid;
	public string	name;
	public bool	is_app_user;
	public string	pic;

	public string pictureUrl {
		// Strips every backslash, so an escaped \/ in the picture address becomes /.
		get { return pic.Replace("\\", string.Empty); }
	}
}
[Serializable]
public class FacebookNativeRequestModel {
	public string	request_id;
	public string	sender_uid;
}
#endregion

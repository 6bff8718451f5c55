/*
 * Sends Facebook operations to a Java helper class on Android as static calls made through
 * AndroidJavaClass. Each public method wraps one static call in a lambda. CallAndroidNativeMethod
 * builds the helper class, named from the bundle identifier plus FacebookHelper, gets the current
 * Unity activity, and runs the lambda with both when neither is null. Every call passes the
 * activity as its first argument, and no method here returns a result. ActivateApp does nothing.
 */
using UnityEngine;

/// <summary>
/// ネイティブプラグインを触るクラス
/// ネイティブ側はUnityの仕様的にmsg_handlerが、呼ばれないとダメっぽい
/// </summary>
public static class FacebookNative
{
	/// <summary>
	/// アプリを起動したときに登録する
	/// </summary>
	public static void ActivateApp()
	{
	}
	
	/// <summary>
	/// ログインを行う
	/// </summary>
	/// <param name="permissions">要求するパーミッションのリスト</param>
	public static void Login(string permissions)
	{		
        // Android
        CallAndroidNativeMethod((facebookHelper, unityActivity) =>
        {
            // Permissions go to Java as one string; any splitting is left to the Java side.
            facebookHelper.CallStatic("login", unityActivity, permissions);
        });
	}
	
	/// <summary>
	/// ログアウトを行う
	/// </summary>
	public static void Logout()
	{		
        // For Android
        CallAndroidNativeMethod((facebookHelper, unityActivity) =>
        {
            facebookHelper.CallStatic("logout", unityActivity);
        });
	}
	

	/// <summary>
	/// リクエストを削除する
	/// </summary>
	/// <param name="request_id">削除するリクエストのID</param>
	public static void DeleteAppRequests(string request_id)
	{
		// for Android
		CallAndroidNativeMethod((facebookHelper, unityActivity) =>
        {
            facebookHelper.CallStatic("deleteAppRequest", unityActivity, request_id );
        });
	}
	
	/// <summary>
	/// リクエストを送る
	/// </summary>
	/// <param name="message">相手に送るメッセージの内容</param>
	/// <param name="title">ダイアログのタイトル</param>
	/// <param name="actionType">割り当てたいアクション種別(send,ask,turn)</param>
	/// <param name="data">割り当てたいリクエストID</param>
    /// <param name="objectId">リクエスト対象となるモノのID(アイテムなど、別途登録が必要)</param>
	/// <param name="filter">送り先のフィルター(appusers,app_non_userなど)</param>
	/// <param name="excluedIds">リクエスト送信から除外するID</param>
	/// <param name="maxRecipients">送信先の最大数</param>
	public static void AppRequests(
			string message, 
			string title, 
			string actionType,
			string data, 
			string objectId, 
			string filter, 
			string excluedIds,
			int maxRecipients )
	{
		// For Android
		CallAndroidNativeMethod((facebookHelper, unityActivity) =>
        {
			// filterの方だけは空文字にできない。。
			facebookHelper.CallStatic("appRequests", unityActivity,
                                      			message,
												title,
												actionType,
												data,
												objectId,
				                                filter,
												"[" + excluedIds + "]",
												maxRecipients);
        });
	}
	
	/// <summary>
	/// リクエストを取得する
	/// </summary>
	/// <param name="limit">リクエストの取得件数</param>
	/// <param name="data">リクエストID</param>
	public static void GetAppRequests( int limit, string data)
	{
		// for Android
		CallAndroidNativeMethod((facebookHelper, unityActivity) =>
        {
            // limit goes to Java as an int, next to the request ID string.
            facebookHelper.CallStatic("getAppRequests", unityActivity,
				limit,
				data);
        });
	}
	
	/// <summary>
	/// 友達情報を取得する
	/// </summary>
	public static void GetFriendInfoList( string uids )
	{
		// for Android
		CallAndroidNativeMethod((facebookHelper, unityActivity) =>
        {
            facebookHelper.CallStatic("getFriendInfoList", unityActivity, uids );
        });
	}
	
	public static void GetMe()
	{
		// for Android
		CallAndroidNativeMethod((facebookHelper, unityActivity) =>
        {
            facebookHelper.CallStatic("getMe", unityActivity);
        });
	}

	public static void GetFriendsAppUser(bool appUser, bool requestMe, int offset, int count)
	{
		// for Android
		CallAndroidNativeMethod((facebookHelper, unityActivity) =>
		{
			// The two flags and the offset/count paging values are passed to Java unchanged.
			facebookHelper.CallStatic("getFriendsAppUser", unityActivity, appUser, requestMe, offset, count);
		});
	}
	
	/// <summary>
	/// ネイティブを呼び出す。for Android
	/// </summary>
	/// <param name="proc">ネイティブ呼び出し処理</param>
	static void CallAndroidNativeMethod(System.Action<AndroidJavaClass, AndroidJavaObject> proc )
	{
        Debug.Log("[FacebookNative:CallNativeMethod]");
        // Javaのクラスを取り出して、インスタンスを取る
		AndroidJavaClass facebookHelper = new AndroidJavaClass(Property.BundleIdentifier + ".FacebookHelper");
            
        // Unity側でActivityを生成しているので、これを渡してもらう
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Standard UnityPlayer static field holding the activity that hosts the Unity player.
        AndroidJavaObject unityActivity = player.GetStatic<AndroidJavaObject>("currentActivity");

        // When either is null the request is dropped without an error.
        if (facebookHelper != null && unityActivity != null)
        {
            proc(facebookHelper, unityActivity);
        }
	}
}

/*
 * Wraps native Facebook calls for login, logout and exchanging stamina requests and gifts with
 * friends, tying each step to the game server's request models. Every native call follows one
 * pattern: register a callback for the result type on FacebookReceiver, then start the
 * FacebookNative call, whose result arrives later through that callback. The static cached user
 * (me) decides the logged-in state, and StaminaObjectId is filled from the server's login
 * response. On startup and on resume, the user is fetched if needed, then pending incoming
 * requests are forwarded to the server and deleted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookService : Singleton<FacebookService> {
	private const string USER_CANCELED_ERROR_CODE = "4201";
	private const string STAMINA_OBJECT_ID = "YOUR_STAMINA_OBJECT_ID";
	/// <summary>
	/// Upper limit on recipients, passed as the last argument of every app request dialog opened by
	/// OpenAppRequestDialog.
	/// </summary>
	private const int APP_REQUEST_DIALOG_MAX_RECIPIENT = 10;
	
	// ユーザー情報
	private static FacebookNativeUserModel me;
	/// <summary>
	/// Null until GetMe succeeds, and set back to null only when a native logout reports back;
	/// IsLoggedIn is just a null check on this.
	/// </summary>
	public static FacebookNativeUserModel Me { get { return me; } }
	
	// 通知オブジェクトID
	private static string _staminaObjectId;
	/// <summary>
	/// Falls back to the constant whenever nothing has been stored, including when the server's
	/// login response carried an empty objectId.
	/// </summary>
	private static string StaminaObjectId {
		get {
			if( string.IsNullOrEmpty( _staminaObjectId ) ) {
				return STAMINA_OBJECT_ID;
			}
			return _staminaObjectId;
		}
		set {
			_staminaObjectId = value;
		}
	}

	// ログイン状態かどうか
	public static bool IsLoggedIn { get { return me != null; } }

	// ログイン中かどうか
	private static bool IsLoggingIn {
		get {
			// True while a login result callback is registered and still pending, from Login until
			// the native login reports back.
			return Singleton<FacebookReceiver>.I.IsRequestRunning<FacebookNativeLoginResult>();
		}
	}
	
	// 初期化
	protected override void Initialize()
	{
		Debug.Log( "[FacebookService] Initialize" );
		FacebookNative.ActivateApp();
		// ゲーム起動時に自分が送った Stamina のリクエストの消去を行う
		if( FacebookService.IsLoggedIn ) {
			CheckReceivingRequests();
		} else {
			// If GetMe fails it forces a logout and CheckReceivingRequests never runs for this
			// launch.
			GetMe( CheckReceivingRequests );
		}
	}
	
	void OnApplicationPause( bool pause )
	{
		// pause == false is the resume side of the callback; the pausing side does nothing.
		if( pause == false ) {
			Debug.Log( "[FacebookService] OnApplicationPause" );
			// ログイン中に来た場合は他の通知系は処理しない
			if( IsLoggingIn == true ) {
				return;
			}
			// ログイン状態に移行したタイミングも Resume が入る。
			// その後でログイン完了系のコールバックが来るので、
			// OnApplicationPause 内でコールバックをセットしても削除されてしまう
			if( FacebookService.IsLoggedIn ) {
				CheckReceivingRequests();
			} else {
				GetMe( CheckReceivingRequests );
			}
		}
	}

	// ================================ FacebookAPI ================================ //
	public static void Login( Action onSucceeded = null, Action onFailed = null )
	{

		// 処理中だった場合は何もしない
		if( Singleton<FacebookReceiver>.I.IsRequestRunning<FacebookNativeLoginResult>() == true ) {
			Debug.Log( "Login is running." );
			return;
		}
		// ログイン済みの場合
		if( FacebookService.IsLoggedIn == true ) {
			Debug.Log( "[FacebookService] Already Logged In." );
			if( onSucceeded != null ) {
				onSucceeded.Invoke();
			}
			return;
		}

		// Chain on success: GetMe, then the server login with the user's uid, then store the
		// returned objectId, invoke onSucceeded, and check incoming requests. If GetMe fails,
		// neither onSucceeded nor onFailed runs. A server failure logs out with force, so no
		// server logout is sent, and then shows the failure dialog.
		Singleton<FacebookReceiver>.I.RegisterCallback<FacebookNativeLoginResult>(
			result => {
				Debug.Log( "[FacebookService] Login complete" );
				// ログイン失敗時の処理
				if( string.IsNullOrEmpty( result.Error ) == false ) {
					Debug.Log( "[FacebookService] Login failed. error : " + result.Error );
					FacebookService.OpenLoginFailedDialog( onFailed );
					return;
				}
				// ログイン成功時は自分情報を取得
				FacebookService.GetMe( () => {
					// ログイン完了をサーバーに通知する事で objectId のキーも着てくる
					FacebookLoginModel.Request( me.uid, ( model ) => {
						// キーを保持する
						FacebookService.StaminaObjectId = model.objectId;
						
						if( onSucceeded != null ) {
							onSucceeded.Invoke();
						}
						// ログイン後何かリクエストが来てるはずなので、確認を行う
						FacebookService.CheckReceivingRequests();
					}, ( model ) => {
						FacebookService.Logout( true );
						FacebookService.OpenLoginFailedDialog( onFailed );
					} );
				} );
			},
			60f
		);
		// ログインを開始
		FacebookNative.Login( string.Empty );
	}
	// ログイン失敗時のダイアログを開く
	private static void OpenLoginFailedDialog( Action onFailed )
	{
		// onFailed runs from the dialog's button callback, so callers hear about the failure only
		// after the user closes the dialog.
		Dialog.Open( "ScaleIn", "Failed to login Facebook.", EX2D_DialogType.OK, ( btn ) => {
			if( onFailed != null ) {
				onFailed.Invoke();
			}
		}, null );
	}
	
	// ログアウト
	public static void Logout( bool force = false, Action onCompleted = null )
	{
		// 未ログインの場合
		if( FacebookService.IsLoggedIn == false ) {
			return;
		}
		// The server logout runs first and the native logout second. me is cleared only in the
		// native logout callback, so IsLoggedIn stays true until that result arrives.
		Action<FacebookLogoutModel> onLogoutCompletedInApp = ( logoutResult ) => {
			Singleton<FacebookReceiver>.I.RegisterCallback<FacebookNativeLogoutResult>(
				nativeResult => {
					// ログアウト処理をしたらインスタンスを削除
					me = null;
					if( onCompleted != null ) {
						onCompleted.Invoke();
					}
				},
				15f
			);
			// Nativeメソッド呼び出し
			FacebookNative.Logout();
		};
		if(force == true) {
			// force skips the server logout request and passes a null model straight to the native
			// step.
			onLogoutCompletedInApp(null);
		} else {
			FacebookLogoutModel.Request( onLogoutCompletedInApp );
		}
	}

	// ライフ(スタミナ)のリクエスト
	public static void RequestStamina()
	{
		// 未ログインの場合はログイン処理をして再度実行
		if( FacebookService.IsLoggedIn == false ) {
			// Retries itself once login succeeds; if login fails, nothing retries it.
			FacebookService.Login( new System.Action( () => {
				FacebookService.RequestStamina();
			} ) );
			return;
		}
		// StaminaをリクエストしているFriendリストを取得
		string excludeIds = FacebookRequestStatusCache.RequestExcluedIds();
		// ライフ(スタミナ)の友達申請ダイアログを開く
		FacebookService.OpenAppRequestDialog(
			FacebookService.OGActionType.askfor,
			"Request",
			"Request",
			string.Empty,
			excludeIds,
			( result ) => {
				// 日替わりチェックの記憶情報を保存
				FacebookRequestStatusCache.Request( result.to );
			}
		);
	}
	// ライフ(スタミナ)のプレゼント
	public static void PresentStamina()
	{
		// 未ログインの場合はログイン処理をして再度実行
		if( FacebookService.IsLoggedIn == false ) {
			FacebookService.Login( new System.Action( () => {
				FacebookService.PresentStamina();
			} ) );
			return;
		}
		// The same exclusion string drives both the zero-friends check below and the gift dialog's
		// exclude list.
		string excludedIds = FacebookRequestStatusCache.PresentExcluedIds();
		// アプリ所持ユーザーリストを取得
		Singleton<FacebookReceiver>.I.RegisterCallback<FacebookNativeGetFriendsAppResult>(
			friendAppResult => {
				if( friendAppResult.Error != null ) {
					Debug.Log( "[FacebookService:PresentStamina] error occured : " + friendAppResult.Error );
					Dialog.Open( "ScaleIn", friendAppResult.Error, EX2D_DialogType.OK, null, null );
					return;
				}
				// スタミナをプレゼントできるリストの数が0の人はここでアラート
				if( friendAppResult.Count(excludedIds) <= 0 ) {
					Dialog.Open( "ScaleIn", GameString.GetString( Message.Common_msg.FACEBOOK_NO_FRIEND_TO_GIFT ), EX2D_DialogType.OK, null, null );
					return;
				}
				// ライフ(スタミナ)のプレゼントダイアログを開く
				FacebookService.OpenAppRequestDialog(
					FacebookService.OGActionType.send,
					"Gift",
					"Gift",
					"app_users",
					excludedIds,
					( result ) => {
						// サーバーにプレゼント処理を送信
						FacebookPresentModel.Request(
							result.to,
							result.request,
							( model ) => {
								// 日替わりチェックの記憶情報を保存
								FacebookRequestStatusCache.Present( result.to );
							},
							( model ) => {
								// サーバーで問題がありましても、日替わりチェックの記憶情報は保存しない
								// こちらに問題があった場合は、requestを消す
								FacebookService.DeleteRequests( result.ConcatenatedAllRequestId );
							}
						);
					}
				);
			},
			15f
		);
		FacebookNative.GetFriendsAppUser( true, false, 0, 30 );
	}

	// ライフ(スタミナ)のリクエストリスト or プレゼントリスト
	public static void List( int page, Action<FacebookListModel> onSucceeded, Action<FacebookListModel> onFailed )
	{
		// 未ログインの場合
		if( FacebookService.IsLoggedIn == false ) {
			// Unlike the other entry points, List does not start a login; it reports LoginError
			// through onFailed.
			if( onFailed != null ) {
				onFailed.Invoke( FacebookListModel.LoginError );
			}
			return;
		}
		// 一覧情報を取得
		FacebookListModel.Request( page, ( model ) => {
			// サーバーから情報が無かった場合は無視する
			if( model.requests == null || model.requests.Count == 0 ) {
				Debug.Log( "List is Empty or NULL => model.requests:" + model.requests );
				if( onSucceeded != null ) {
					onSucceeded.Invoke( model );
				}
				return;
			}
			// 詳細情報一覧を取得
			Singleton<FacebookReceiver>.I.RegisterCallback<FacebookNativeGetFriendInfoListResult>(
			    result => {
					// On a native error the server model is still handed to onFailed, without
					// friend details filled in.
					if( result.Error != null ) {
						Debug.Log( "[FacebookService:FacebookNativeGetFriendInfoListResult] error : " + result.Error );
						if( onFailed != null ) {
							onFailed.Invoke( model );
						}
						return;
					}
					// 内部で使用されるモデルに変換
					model.friends = model.requests.ConvertAll( req => new FacebookRequestFriendModel( req ) );
					foreach( var friend in model.friends ) {
						// Facebookから取得した結果と自分が持っていたIDを紐づけて、表示用の文言作成
						var f = result.data.Find( f_ => f_.uid == friend.fromFacebookUserId );
						if( f != null ) {
							string formatMessage = string.Empty;

							// 文言を取得
							switch( friend.GetRequestDataType() ) {
								case FacebookRequestDataType.REQUEST:
									formatMessage = GameString.GetString( Message.Common_msg.FACEBOOK_STAMINA_REQUEST_MESSAGE );
									break;
								case FacebookRequestDataType.PRESENT:
								case FacebookRequestDataType.PRESENT_FROM_REQUEST:
									formatMessage = GameString.GetString( Message.Common_msg.FACEBOOK_STAMINA_PRESENT_MESSAGE );
									break;
							}
							friend.message = string.Format( formatMessage, f.name, friend.stamina );
							friend.pictureUrl = f.pictureUrl;
						}
					}
					// リクエストの消込
					// ユーザーへのリクエスト情報一覧から取る
					List<string> requestIds = model.requests.ConvertAll(
						req => 
						req.GetFullRequestId() );
					// Every listed request is deleted on Facebook before onSucceeded runs. The
					// delete result is only logged, so success is reported whether or not the
					// deletion worked.
					FacebookService.DeleteRequests( string.Join( ",", requestIds.ToArray() ) );
					if( onSucceeded != null ) {
						onSucceeded.Invoke( model );
					}
				},
				15f
			);
			// 送信者一覧を送る
			FacebookNative.GetFriendInfoList( model.UserIds );
		}, ( model ) => {
			if( onFailed != null ) {
				onFailed.Invoke( model );
			}
		} );
	}
	// 受け取り処理
	public static void Accept( List<FacebookRequestFriendModel> acceptedRequests, Action onSuceeded, Action onFailed )
	{
		// 未ログイン状態
		if( FacebookService.IsLoggedIn == false ) {
			FacebookService.Login( new System.Action( () => {
				FacebookService.Accept( acceptedRequests, onSuceeded, onFailed );
			} ) );
			return;
		}
		// リクエストIDとプレゼントIDに分ける
		List<FacebookRequestFriendModel> requests = acceptedRequests.FindAll( req => req.GetRequestDataType() == FacebookRequestDataType.REQUEST );
		// PRESENT and PRESENT_FROM_REQUEST are both treated as presents; anything else falls into
		// neither list and is not sent.
		List<FacebookRequestFriendModel> presents = acceptedRequests.FindAll( req => req.GetRequestDataType() == FacebookRequestDataType.PRESENT || req.GetRequestDataType() == FacebookRequestDataType.PRESENT_FROM_REQUEST );
		List<string> requestIds = requests.ConvertAll( req => req.id.ToString() );
		List<string> presentIds = presents.ConvertAll( req => req.id.ToString() );
		FacebookAcceptModel.Request(
			requestIds,
			presentIds,
			( model ) => {
				// The server returns the present ids it accepted. Example: 3 sent and 2 returned
				// gives the accept text plus the can't-accept-all line; 0 returned gives only the
				// can't-accept line; 3 returned gives only the accept text.
				if( presents.Count > 0 ) {
					string alertMsg = GameString.GetString( Message.Common_msg.FACEBOOK_ACCEPT );
					if( model.presentIds.Count == 0 ) {
						alertMsg = GameString.GetString( Message.Common_msg.FACEBOOK_CANT_ACCEPT_ALL );
					} else if( presents.Count > model.presentIds.Count ) {
						alertMsg = alertMsg + "\n" + GameString.GetString( Message.Common_msg.FACEBOOK_CANT_ACCEPT_ALL );
					}
					Dialog.Open( "ScaleIn", alertMsg, EX2D_DialogType.OK, null, null );
				}
				if( onSuceeded != null ) {
					onSuceeded.Invoke();
				}
			}, ( model ) => {
				if( onFailed != null ) {
					onFailed.Invoke();
				}
			}
		);
	}
	
	// ================================ FacebookAPI ================================ //
	public enum OGActionType {
		unknown,
		askfor,
		send,
		turn,
	}

	// アプリケーションリクエストを送る
	private static void OpenAppRequestDialog( FacebookService.OGActionType actionType, string title, string message, string filter, string excludeIds, Action<FacebookNativeAppRequestResult> onSucceeded )
	{
		// Nativeの呼び出しは排他処理させる
		if( Singleton<FacebookReceiver>.I.IsRequestRunning<FacebookNativeAppRequestResult> () == true ) {
			// Only one app request dialog can be pending; a second call returns without opening
			// anything and without calling back.
			Debug.Log( "OpenAppRequestDialog is running." );
			return;
		}
		// レスポンスに戻ってくるアクション
		string action = actionType != FacebookService.OGActionType.unknown ? actionType.ToString() : string.Empty;

		Singleton<FacebookReceiver>.I.RegisterCallback<FacebookNativeAppRequestResult>(
			( result ) => {
				// Errors, cancellation included, and unparseable results return silently.
				// onSucceeded is skipped, so callers' caches are not updated.
				if( result.Error != null ) {
					Debug.Log( "[FacebookService:OpenAppRequestDialog] ret.IsCanceled" );
					return;
				}
				// 結果の解析が失敗したら何もしない
				if( result.TryParseQuery() == false ) {
					Debug.Log( "[FacebookService:OpenAppRequestDialog] query can't be parsed." );
					return;
				}
				// 送信 or 受領完了時のダイアログを表示
				Message.Common_msg messageId = Message.Common_msg.BLANK;
				Message.Common_msg descriptionId = Message.Common_msg.BLANK;
				// unknown and turn keep both ids at BLANK, so the alert is built from two BLANK
				// strings.
				switch( actionType ) {
					case FacebookService.OGActionType.askfor:
						messageId = Message.Common_msg.FACEBOOK_SEND_REQUEST_MESSAGE;
						descriptionId = Message.Common_msg.FACEBOOK_SEND_REQUEST_LIMIT_DESCRIPTION;
						break;
					case FacebookService.OGActionType.send:
						messageId = Message.Common_msg.FACEBOOK_SEND_PRESENT_MESSAGE;
						descriptionId = Message.Common_msg.FACEBOOK_SEND_PRESENT_LIMIT_DESCRIPTION;
						break;
				}
				
				string alertMsg = GameString.GetString(messageId) + "\n" + GameString.GetString(descriptionId);
				Dialog.Open( "ScaleIn", alertMsg, EX2D_DialogType.OK, null, null );
				if( onSucceeded != null ) {
					onSucceeded.Invoke( result );
				}
			},
			0f
		);
		// The action string is passed twice. unknown maps to an empty string, and other values
		// pass the enum name, so askfor sends "askfor".
		FacebookNative.AppRequests( message, title, action, action, FacebookService.StaminaObjectId, filter, excludeIds, FacebookService.APP_REQUEST_DIALOG_MAX_RECIPIENT );
	}
	// リクエストが来ているかをチェック
	private static void CheckReceivingRequests()
	{
		// 未ログインの場合はreturn
		if( FacebookService.IsLoggedIn == false ) {
			// Without a cached user there is no uid context, so nothing is checked.
			return;
		}
		Debug.Log( "[FacebookService] CheckReceivingRequests" );
		// 現在リクエストが来ている人を確認
		FacebookService.GetRequests(
			result => {
				// Fetch errors and empty results end the check quietly, with no retry.
				if( result.Error != null ) {
					Debug.Log( "[FacebookService] GetRequests failed" );
					return;
				}
				// requests がないので何もしない
				if( result.data == null || result.data.Count == 0 ) {
					Debug.Log( "[FacebookService] GetRequests : there's no request." );
					return;
				}
				// サーバーにリクエスト送信をして、完了後リクエストを削除する
				FacebookService.PostAndDeleteRequests( result.ConcatenatedAllRequestId );
			}
		);
	}
	// リクエスト送信とリクエスト削除
	private static void PostAndDeleteRequests( IEnumerator<FacebookNativeGetAppRequestResult.RequestId> requestIdsEnum )
	{
		Debug.Log( "[FacebookService] PostAndDeleteRequests" );
		// Handles one RequestId per call and recurses only after the current entry is dealt with,
		// so entries are processed strictly in order.
		bool hasNext = requestIdsEnum.MoveNext();
		if( hasNext == false ) {
			return;
		}
		FacebookNativeGetAppRequestResult.RequestId current = requestIdsEnum.Current;
		Debug.Log( "   current.requestIds:" + current.requestIds + " current.senderIds:" + current.senderIds + " sendToServer:" + current.sentToServer );
		// Entries flagged sentToServer go to the server first and are deleted in its success
		// callback. Only a success callback is given, so a server failure stops processing of the
		// remaining entries. Other entries are deleted directly.
		if( current.sentToServer == true ) {
			// リクエストをサーバーに送信
			FacebookRequestModel.Request( current.requestIds, current.senderIds,
			    ( ret ) => {
					// リクエストを削除
					FacebookService.DeleteRequests( current.requestIds );
					// 削除したら残りをチェックして処理
					FacebookService.PostAndDeleteRequests( requestIdsEnum );
				}
			);
		} else {
			// リクエストを削除
			FacebookService.DeleteRequests( current.requestIds );
			// 削除したら残りをチェックして処理
			FacebookService.PostAndDeleteRequests( requestIdsEnum );
		}
	}

	// 自分の情報を取得。幾つかのAPIの処理の前に必要となるので共通関数化
	private static void GetMe( Action onSucceeded )
	{
		// A cached user skips the native fetch and calls back immediately.
		if( FacebookService.Me != null ) {
			if( onSucceeded != null ) {
				onSucceeded.Invoke();
			}
			return;
		}
		// 自分の情報を取得
		Singleton<FacebookReceiver>.I.RegisterCallback<FacebookNativeGetMeResult>(
			data => {
				// An error string or a missing user both count as failure; onSucceeded is not
				// invoked.
				if( string.IsNullOrEmpty( data.Error ) == false || data.Me == null ) {
					Debug.Log( "[FacebookService] Get me failed. error : " + data.Error );
					FacebookService.Logout( true );
					return;
				}
				me = data.Me;
				if( onSucceeded != null ) {
					onSucceeded.Invoke();
				}
			},
			15f
		);
		// ネイティブの取得処理を開始
		FacebookNative.GetMe();
	}
	
	/// <summary>
	/// Filters on the "askfor" action, the same string that OpenAppRequestDialog sends for stamina
	/// requests.
	/// </summary>
	private static void GetRequests( Action<FacebookNativeGetAppRequestResult> onCompleted )
	{
		// 自分へのリクエストを確認した結果を受け取る
		Singleton<FacebookReceiver>.I.RegisterCallback<FacebookNativeGetAppRequestResult>( onCompleted, 15f );
		// ネイティブの取得処理を開始
		FacebookNative.GetAppRequests( 1000, FacebookService.OGActionType.askfor.ToString() );
	}
	// リクエストの削除処理
	private static void DeleteRequests( string requestIds )
	{
		// The delete result is only logged; callers never learn whether deletion succeeded.
		Singleton<FacebookReceiver>.I.RegisterCallback<FacebookNativeDeleteAppRequestResult>(
			result => {
				Debug.Log( "[FacebookService] DeleteRequests complete  error?:" + result.error );
			},
			15f
		);
		// ネイティブの取得処理を開始
		FacebookNative.DeleteAppRequests( requestIds );
	}
}

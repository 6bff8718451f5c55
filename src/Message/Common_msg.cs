namespace Message {

	/// <summary>
	/// Values are implicit and count up from zero in declaration order, so each key's number is its
	/// position in this list. A new key goes directly above MAX_NUM. Inserting, removing or
	/// reordering any member above that point renumbers every key after it and breaks anything that
	/// stores or indexes by the number.
	/// </summary>
	public enum Common_msg
	{
		/// <summary>
		/// BLANK is value 0, which is also default(Common_msg). An unset field or an uninitialised
		/// array slot therefore resolves to BLANK rather than failing.
		/// </summary>
		BLANK,
		TITLE,
		GAMESTART,
		RECOMMENDAPP,
		MENU,
		RETRY,
		STAGESELECT,
		TO_TITLE,
		PEOPLE,
		NAME,
		BUTTON_OK,
		BUTTON_CANCEL,
		RANKING_OUT_OF_RANK,
		WEBVIEW_BACK,
		START,
		/// <summary>
		/// The SYS_ keys are short shared labels and units. Several, such as SYS_MONEY and
		/// SYS_MONEY_UNIT, note the same text but remain distinct keys.
		/// </summary>
		SYS_BACK, // 戻る
		SYS_NEXT, // 次へ
		SYS_LOGIN, // ログイン
		SYS_RECV, // 受取
		SYS_RECVALL, // 全て受取
		SYS_CRYSTAL, // ジェム
		SYS_CRYSTAL_UNIT, // 個
		SYS_MONEY, // ゼニー
		/// <summary>
		/// The name and the unit are kept as separate keys so that each language can word them
		/// differently.
		/// </summary>
		SYS_MONEY_UNIT, // ゼニー
		SYS_FP, // コイン
		SYS_FP_UNIT, // 枚
		SYS_RANK, // 階級
		SYS_RANK_POINT, // 階級ポイント
		SYS_RANK_POINT_UNIT, // ランクポイント
		SYS_LEVEL, // レベル
		SYS_LV, // LVキーワード
		SYS_X, // 積算記号
		SYS_MATERIAL_UNIT, // 個
		SYS_TERM_USE, // 利用規約
		SYS_TERM_PRIVACY, // プライバシーポリシー
		SYS_TERM_CRYSTAL, // ショッピング利用規約
		SYS_TERM_SPECIFI, // アイテム情報
		SYS_TERM_SETTLEMENT, // 決済
		SYS_BAN, // BAN
		SYS_BAN_MAIL_ADDRESS, // BANお問い合わせ先 アドレス
		SYS_BAN_MAIL_SUBJECT, // BANお問い合わせ先 サブジェクト
		SYS_BAN_MAIL_BODY, // BANお問い合わせ先 本文
		SYS_USER_ID, // レジストレーションID番号
		SYS_REPLACE_CHAR, // 置き換え文字
		SYS_APP_VERSION,  // アプリバージョン
		/// <summary>
		/// The notice and error headers start here. NETWORK_ERROR_OK and NETWORK_ERROR_YESNO pick
		/// the dialog's button set through their text.
		/// </summary>
		NOTIFY_NEWS,
		NOTIFY_HELP,
		FATAL_ERROR,
		NETWORK_ERROR_H,
		NETWORK_ERROR_OK, // 通信エラーメッセージ「OK」
		NETWORK_ERROR_YESNO, // 通信エラーメッセージ「はい/いいえ」
		NETWORK_ERROR_IMAGE, // 通信エラーメッセージの画像
		AREA_CLEAR_BONUS,
		WORLD_EVENT_TITLE,
		WORLD_EVENT_CLEAR,
		WORLD_EVENT_NEW,
		STAGE_DATE,
		STAGE_START_CONF,
		/// <summary>
		/// The suffixed confirm keys are alternate texts for a shortage of a given currency.
		/// </summary>
		STAGE_START_CONF2, // FP不足
		STAGE_START_CONF3, // クリスタル不足
		SPECIAL_SKILL_DISABLE_QUIZ_ANSWER, // 合言葉スキル

		RETIRE_MENU_HEAD,	// リタイアメニューの表示

		RETIRE_MENU_STR1,	// 選択肢1
		RETIRE_MENU_STR2,	// 選択肢2

		CONNECTIING_HEAD, // 接続ダイアログのヘッダ
		CONNECTIING, // 接続ダイアログのメッセージ

		SORT_QUIZ_CANCEL,	// 合言葉スキルが終了したメッセージ

		CARD_COST, // デッキコスト
		CARD_HP, // カードのHP
		CARD_LV, // カードのLV
		CARD_MAXLV, // カードのMaxLV
		CARD_PARAM_MAXLV, // カードパラメータのMaxLV
		CARD_LV_NEXT, // カードの次のLV
		CARD_ATK, // カードのAT

		SHOP_BUY, // 購入

		SERIAL_CODE_SUCCESS, // シリアルコード入力成功
		SERIAL_CODE_NOT_FOUND, // シリアルコードがない

		// プレゼント受取
		PRESENT_TITLE, // プレゼント受取
		PRESENT_NOT_FOUND, // プレゼントがありません
		PRESENT_ERROR_CARD, // カードをそれ以上持てません
		PRESENT_ERROR_CRYSTAL, // クリスタルをそれ以上持てません
		PRESENT_GET, // プレゼントを受け取りました。
		/// <summary>
		/// This key takes two %d values in order: the received count, then the failed count. For
		/// example, 3 and 1 read as three received and one failed.
		/// </summary>
		PRESENT_ERROR_MULTI, // プレゼントを%d個受け取りました。受取に失敗したプレゼントが%d個あります。
		PRESENT_ERROR_ALL, // プレゼントを受取に失敗しました。

		// フレンド一覧時間表記
		FRIEND_TIME_M, // 分前
		FRIEND_TIME_H, // 時間前
		FRIEND_TIME_D, // 日前
		FRIEND_TIME_W, // 週間前
		FRIEND_TIME_C, // ヶ月前
		FRIEND_NOT_FOUND, // 見つかりませんでした。

		// プロフィールページ時間表記
		FRIEND_LAST_LOGIN_TIME,	// %d月%d日 %d時頃にログイン
		FRIEND_DATE_DAY,	// 日
		FRIEND_DATE_HOUR,	// 時
		FRIEND_DATE_MINUTE,	// 分
		FRIEND_DATE_NEAR,	// 頃

		/// <summary>
		/// {friendName} is replaced by name, so the lookup and the replacement must use the same
		/// token spelling.
		/// </summary>
		FRIEND_CHEER_SUCCESS,	// {friendName}にスタミナを送りました。
		FRIEND_CHEER_ERROR,	// {friendName}にスタミナを送れませんでした。

		FRIEND_ALL_CHEER_CONF,	// フレンドに一括でスタミナを送りますか？
		FRIEND_ALL_CHEER_SUCCESS,	// %d人にスタミナを送信しました。

		FRIEND_MESSAGE,	// {friendName}にコメントを送りました。
		FRIEND_MESSAGE_SEND,	// コメントを送る
		FRIEND_MESSAGE_SEND_BUTTON,
		FRIEND_MESSAGE_CONF,	// フレンドにコメントを送ります。
		/// <summary>
		/// The token here is spelled {freindName}, not {friendName}. A caller that substitutes
		/// {friendName} leaves this token in the text.
		/// </summary>
		FRIEND_MESSAGE_SUCCESS,	// {freindName}にコメントを送りました。
		/// <summary>
		/// The token is spelled {freindName}, the same as the key above.
		/// </summary>
		FRIEND_MESSAGE_ERROR,	// {freindName}にコメントを送れませんでした。
		FRIEND_MESSAGE_PLEASE_INPUT, // コメントを入力してください


		// フレンド申請
		FRIEND_FOLLOW_CONF, // {friendName}さんにフレンド申請を送ります。
		FRIEND_FOLLOW_SUCCESS, // {friendName}さんにフレンド申請を送りました。
		FRIEND_FOLLOW_DELETE_CONF, // {friendName}さんをフレンドから削除しますか？
		FRIEND_FOLLOW_DELETE_SUCCESS, // {friendName}さんをフレンドから削除しました。
		FRIEND_FOLLOW_ERROR, // {friendName}さんにフレンド申請を送れませんでした。
		FRIEND_FOLLOW_ERROR_SELFFOLLOW, // 自分を検索条件で検索できません。
		/// <summary>
		/// The comment holds only a token name, so the shown text comes entirely from the localized
		/// table.
		/// </summary>
		FRIEND_FOLLOW_ERROR_NONE_EXIST, // {friend_follow_error_nonexist}
		FRIEND_FOLLOW_ERROR_ALREADY_FOLLOW, // {friend_follow_error_already_follow}
		FRIEND_FOLLOW_ERROR_LIMIT_MY_FOLLOWERS, // {friend_follow_error_limit_my_followers}
		FRIEND_FOLLOW_ERROR_LIMIT_PARTNER_FOLLOWERS, // {friend_follow_error_limit_partner_followers}
		FRIEND_FOLLOW_REMOVE_ERROR, // {friend_follow_remove:error}
		
		FRIEND_SEARCH_NOT_FOUND, // フレンド検索に該当するユーザ名が見つかりませんでした。
		FRIEND_SEARCH_ERROR, // 条件検索に失敗しました。

		FRIEND_INVOKE_ID_HEAD, // フレンド申請ダイアログ表題(招待IDから申請)

		FRIEND_BAN, // フレンド解除のメッセージ

		PROFILE_COMMENT_CONF, // {friendName}にコメントを送りますか？
		PROFILE_COMMENT_SUCCESS, // {friendName}にコメントを送りました。
		PROFILE_COMMENT_ERROR, // {friendName}にコメントを送れませんでした。

		// ガシャ
		GACHA_CRYSTAL ,// 提供には%d個かかります。
		GACHA_FP , // 提供には%d個かかります。
		GACHA_MAX_HP, // HP100
		GACHA_MAX_ATK, // 850
		GACHA_MY_FP_H , // 所持
		GACHA_MY_FP , // %d枚
		GACHA_HP , // HP:%d      
		GACHA_ATK, // AT:%d
		GACHA_SKILL_NONE , // (スキルなし)

		/// <summary>
		/// This key takes two %d values in order: the cost, then the current count.
		/// </summary>
		GACHA_CONF_CRYSTAL, // %d個消費して召喚しますか？現在の収集数：%d個
		GACHA_CONF_FP , // %d枚消費して召喚しますか？現在の収集数：%d枚
		GACHA_CONF_FREE ,// 無料で召喚しますか？現在の収集数：%d個
		/// <summary>
		/// The tutorial variant uses a literal x instead of %d, so no argument is substituted.
		/// </summary>
		GACHA_CONF_TUTORIAL, // 無料で召喚しますか？現在の収集数：x個
		GACHA_TITLE, // 召喚

		// コンティニュー
		CONTINUE_HEAD,	// コンティニュー
		CONTINUE_BODY,	// チームカードが全滅してしまった！%d個のクリスタルを消費してコンティニューしますか？
		/// <summary>
		/// This key takes two %d values: the crystal cost, then the amount spent from each player.
		/// </summary>
		CONTINUE_MULTI_BODY, // チームカードが全滅してしまった！%d個のクリスタルを消費してコンティニューしますか？ おたがいのクリスタルを%dこ消費します。
		CONTINUE_PURCHASE_BODY,	// チームカードが全滅してしまった！クリスタル不足のためコンティニュー出来ません。
		CONTINUE_CHECK, // 本当にリタイアしますか？
		/// <summary>
		/// %1$s and %2$s are positional, Java-style tokens, so C# String.Format does not fill them.
		/// </summary>
		CONTINUE_DIALOG_TITLE, // ダイアログタイトル表示(%1$s/%2$s)

		// 結果画面
		RESULT_MONEY,	// モンスターからお金を%d獲得しました！
		RESULT_EXP,	// モンスターから経験値を%d獲得しました！
		RESULT_CARD,	// クエストクリアガシャ提供
		RESULT_NEXT_LV,	// あと%dでレベルアップ
		RESULT_RANK_POINT,	// モンスターからランクポイントを%dポイント獲得しました！
		RESULT_ORDER,	// 順位
		RESULT_NEXT_RANK,	// あと%dで次の順位
		RESULT_RANK_UP,	// ランクアップ条件を達成できませんでした。
		RESULT_RANK_DOWN, // <->ランクダウンしました。

		REG_NAME_TITLE, // プレイヤー名登録
		REG_NAME, // をプレイヤー名にしますか？
		REG_INVITE, // %sからの招待を承認します。
		REG_PRE_REGIST, // 招待IDが入力されていません。そのまま進めますか？招待IDは後から入力することが可能です。
		REG_NAME_ERROR, // プレイヤー名の登録が出来ませんでした。
		REG_NAME_RETRY, // 他の名前でもう一度登録してください。
		/// <summary>
		/// The agreement text contains &lt;color=card&gt; rich-text tags, so the label must have
		/// rich text enabled.
		/// </summary>
		REG_AGREEMENT_CHECK_1, // <color=card>利用規約</color>と<color=card>プライバシーポリシー</color>に同意し
		REG_AGREEMENT_CHECK_2, // チェックボックスをオンにしてください。
		REG_AGREEMENT_ERROR, // 未チェック時のエラー
		REG_AGREEMENT_NOTICE, // 年齢確認お知らせ
		REG_OVER_AGE_CHECK, // 修正チェック用
		REG_AGE_TITLE, // 年齢確認ダイアログタイトル
		REG_AGE_YEAR, // 年齢確認エディットボックス年
		REG_AGE_MONTH, // 年齢確認エディットボックス月
		REG_AGE_ERROR, // 年齢確認エラー
		REG_UNDER_AGE_WORNING, // 未成年警告ダイアログ
		REG_INVITE_ERROR, // フレンド申請対象が見つかりませんでした。	
		REG_CHOOSE_FIRST_CARD, // 初めにカードを一枚選んでください
		
		ADVANCED_TITLE, // 引き継ぎ設定タイトル
		ADVANCED_REGISTER_GOOGLE, // GooglePlusIDを記録して他の端末でも利用します。
		ADVANCED_REGISTER_MAIL, // メールアドレスを記録して他の端末でも利用します。
		ADVANCED_TEXT_1, // この画面を閉じるとこれまでのデータを引き継げなくなります。
		ADVANCED_TEXT_2, // 次回からアプリ起動時にログインを促すメッセージが表示されます。
		ADVANCED_TEXT_3, // 引き継ぎを行ってください。
		ADVANCED_OK, // メールアドレスの登録完了
		ADVANCED_ERROR, // メールアドレスの登録失敗
		ADVANCED_ERROR_ALREADY, // 既にこの機能を利用中です
		ADVANCED_ERROR_ALREADY_MAIL, // 既にこのメールアドレスは登録されています。
		ADVANCED_ERROR_INVALID_MAIL, // 有効なメールアドレスではありません。
		ADVANCED_ERROR_INVALID_PASSWORD, // パスワードが正しく入力できていません。
		ADVANCED_ERROR_MAIL, // メールアドレスが不正
		ADVANCED_ERROR_PASSWORD, // パスワード不正
		ADVANCED_AUTH_TITLE, // ログイン
		ADVANCED_AUTH_SUCCESS, // 引き継ぎに成功
		ADVANCED_AUTH_ERROR, // 引き継ぎ失敗
		ADVANCED_AUTH_FORGET, // あなたはパスワードを忘れていませんか。
		ADVANCED_INFO_0001, // 引き継ぎメールアドレスと合言葉
		ADVANCED_INFO_0002, // メールアドレスは他人に表示されることはありません。
		ADVANCED_INFO_0003, // 引き継ぎ以外でメールアドレスが利用されることはありません。
		ADVANCED_INFO_0004, // パスワードは再設定が可能です。
		ADVANCED_ALREADY_SLINGSHOT, // 現在くにで引き継ぎ設定は完了しています。
		ADVANCED_ALREADY_GOOGLE, // このアカウントは既にゲームと引き継ぎ連携済みのため、引き継げません。
		ADVANCED_LOGIN_OK, // ログインに成功
		ADVANCED_LOGIN_ERROR, // ログインに失敗
		ADVANCED_SECRET_TITLE, // 合言葉タイトル
		ADVANCED_SECRET_TITLE_2, // 合言葉と忘れた時の質問
		ADVANCED_SECRET_BODY, // 合言葉入力ヒント
		ADVANCED_SECRET_Q1, // 忘れた時の質問1
		ADVANCED_SECRET_Q2, // 忘れた時の質問2
		ADVANCED_SECRET_Q3, // 忘れた時の質問3
		ADVANCED_SECRET_Q4, // 忘れた時の質問4
		ADVANCED_SECRET_Q_AND_A, // 合言葉と忘れた時の質問を忘れないでください。
		ADVANCED_SECRET_A, // 合言葉
		ADVANCED_SECRET_Q, // 忘れた時の質問
		ADVANCED_ERROE_SECRET_Q, // 合言葉が未入力です。
		ADVANCED_PASSWORD_CHANGE_TITLE, // 合言葉変更ダイアログ
		ADVANCED_PASSWORD_CHANGE_BODY, // 合言葉変更ダイアログ本文
		ADVANCED_SECRET_Q_CHANGE_TITLE, // 忘れた時の質問変更ダイアログ
		ADVANCED_SECRET_Q_CHANGE_BODY, // 忘れた時の質問変更ダイアログ本文
		/// <summary>
		/// "left" and "right" are the tokens for the minimum and maximum length. The text needs
		/// both numbers to read correctly.
		/// </summary>
		ADVANCED_ERROR_PASSWORD_0001, // left文字以上、right文字以下で
		ADVANCED_ERROR_PASSWORD_0002, // 抜いてください。
		ADVANCED_ERROR_PASSWORD_0003, // 入力してください。
		ADVANCED_ERROR_PASSWORD_COMPARE, // 確認用合言葉の内容が異なります
		
		STOPPER_TITLE, // ストッパー解除
		STOPPER_DIALOG_INFOMATION, // ガシャで入手したカード
		/// <summary>
		/// The comments here state the opposite of the names: STOPPER_ON is noted as turning it
		/// off. Check the localized text, not the key name.
		/// </summary>
		STOPPER_ON, // OFFにする
		STOPPER_OFF, // ONにする
		
		SAFETY_TITLE, // 親子設定
		/// <summary>
		/// SAFETY_ON and SAFETY_OFF are separate values from the STOPPER pair. Keys with similar
		/// wording are not interchangeable.
		/// </summary>
		SAFETY_ON, // ONにする
		SAFETY_OFF, // OFFにする、ストップ解除OFF
		SAFETY_SUB, // 保護者の方は、
		SAFETY_PASSWORD, // 設定画面を
		SAFETY_PASSWORD_RE, // 確認用のパスワード
		SAFETY_NEW_PASSWORD, // パスワード
		SAFETY_NEW_PASSWORD_RE, // 確認用のパスワード
		SAFETY_ERROR_PASSWORD, // パスワード未入力
		SAFETY_ERROR_PASSWORD_COMPARE, // パスワードが異なります
		/// <summary>
		/// This key uses the same left and right length tokens as ADVANCED_ERROR_PASSWORD_0001.
		/// </summary>
		SAFETY_ERROR_PASSWORD_0001, // left文字以上、right文字以下で
		SAFETY_ERROR_PASSWORD_0002, // 抜いてください。
		SAFETY_ERROR_PASSWORD_0003, // 入力してください。
		SAFETY_DIALOG_INFOMATION, // ガシャで入手したカード
		SAFETY_SHOP_BODY, // 親子設定できていません。
		
		PASSWORD_CHANGE_TITLE, // パスワード変更
		PASSWORD_CHANGE_0001, // 入力された
		PASSWORD_CHANGE_0002, // 変更しました。
		PASSWORD_CHANGE_BODY, // です。

		STOPPER_SHOP_BODY, // ストッパー解除できていません。

		AGELIMIT_SHOP_TITLE, // 年齢確認
		AGELIMIT_SHOP_BODY, // 年齢確認できていません。
		AGELIMIT_INPUT_MSG, // 生年月日を
		
		FORGET_TITLE, // パスワード再発行
		FORGET_ACOUNT_KIND, // 引き継ぎ方法
		FORGET_NAME, // プレイヤー名
		FORGET_LEVEL, // 現在階級
		FORGET_MAIL, // メールアドレス
		FORGET_NOTICE_MSG, // ありません。他のアドレス方法でログイン
		FORGET_FOR_GMAIL, // ※お試し版で引き継ぎに登録したgmail.comは
		FORGET_MAIL_SUBJECT, // 現在仮運営中です。
		FORGET_MAIL_NOTICE, // 再発行期間終了。
		FORGET_ACEPT, // 発行しました。パスワードの変更をしてください。
		
		
		LOGINBONUS_TITLE, // ログインボーナスタイトル
		LOGINBONUS_BODY, // ログインボーナス内容
		
		HELPER_APPEAR, // ヘルパーが誰かの居場所を見つけたよ！
		HELPER_FOLLOW, // ヘルパーが
		RESULT_LVUP_STAMINA, // %d回復しました。
		RESULT_LVUP_DECK_COST, // 装備できるカードのコスト上限値が
		RESULT_LVUP_FOLLOW, // フレンド上限数が
		RESULT_LVUP_CHARGE, // 体力の回復が%s短くなりました。
		GACHA_OMIT, // 召還の時間を
		ITEM_PRICE_FORMAT, // {itemName}は、装備に肌身離さず持つ必要があります。
		
		//　ソート用
		SORT_ATK, // ソート：攻撃力
		SORT_NAME, // ソート：名前
		SORT_PRICE, // ソート：売却値
		SORT_RARITY, // ソート：レアリティ
		SORT_LEVEL, // ソート：レベル

		TITLE_EQUIPMENT_SELECTED, // 装備品選択中
		TITLE_EQUIPMENT_STATUS_CHANGE, // 装備後の上昇パラメータ
		TITLE_EVOLV_AFTER, // 形質変化先
		TITLE_GOUSEI_BASE, // ベースを選んで下さい
		TITLE_GOUSEI_ELEMENT, // ベースに素材を合成して下さい
		TIT_GOUSEI_POWER, // 合成で得られるレベルと合成費用
		TIT_GOUSEI_EVOLVE, // 必要な素材個数
		SYNERGY_CAPTION, // 形質統合
		SYNERGY_UP, // レベル上昇
		SYNERGY_NONE, // 上昇なし
		GOUSEI_ATTACK, // 装着後攻撃力
		GOUSEI_DEFENCE,// 装着後防御力
		GOUSEI_NO_RECOMMENDED_ITEM, // バランスブーストする
		CAP_ITEM_COUNT, // 所持数：
		TIT_COSMO_GACHA, // ガシャで手に入る
		TIT_MATE_GACHA, // ガシャで手に入る
		OTHER, // その他
		BOOK, // 戦歴
		HELP, // ヘルプ
		SETTING, // 設定
		NEWS, // ニュース
		SERIAL,
		SERIAL_SELECTION, // タイトル
		SERIAL_DESCRIPTION, // 本文
		ADVANCE, // アドバンス
		LOADING, // ロード中

		CONFIG_BGM, // ミュージック
		CONFIG_SOUND, // サウンド
		CONFIG_STOPPER, // ストッパー解除
		CONFIG_SAFETY, // セキュリティ
		CONFIG_ROTATION, // 表示切り替え
		CONFIG_ROTATION_AUTO, // YESで画面の向きの自動調整に切替え。NOで横画面固定に切替えます。
		CONFIG_ROTATION_LOCK, // YESで画面の向きの回転固定に切替え。NOで自動回転に切替えます。
		CONFIG_CACHE, // キャッシュ、追加データクリア
		CONFIG_CACHE_YN, // 追加ダウンロードした全てのデータをクリアしますか？
		CONFIG_CACHE_COMPLETE, // キャッシュ

		CURRENT_PASSWORD, // 現在登録のパスワード
		NEW_PASSWORD, // 新しいパスワード
		NEW_PASSWORD_CONFIRM, // 確認のため、再度入力してください
		
		DO_SETTING, // OKで設定する
		DO_INVITE, // フレンドを既に登録した方は
		
		FRIEND_INVITE,// チャレンジにお誘いしました
		FORMAT_DATETIME, // 年月日時分形式
		
		/// <summary>
		/// COMPO and POWERUP have the same comment, as do EVOLVE and EVOLVE_OWN. Each is still a
		/// separate number.
		/// </summary>
		COMPO,	// 形質統合
		POWERUP,	// 形質統合
		EVOLVE,	// 形質転換
		EVOLVE_OWN,	// 形質転換
		EVOLVE_NECESSARY,	// 必要素材
		EVOLVE_NECESSARY_ITEM,	// 必要素材
		COMPO_START,
		SELL,
		LIST,
		EQUIPMENT_DETAIL, // 装備データ
		EQUIPMENT, // 装備追加ダイアログ
		ITEM,   // アイテム一覧ダイアログ
		CLOSE,	// 閉じる略
		CLOSE_E, // Closeの短縮表記
		
		TITLE_FRIEND,
		FRIEND_FOLLOW_BUTTON,
		FRIEND_FOLLOW_DELETE_BUTTON,
		
		FRIEND_FOLLOWER_DELETE_BUTTON, // フォロワーを削除
		FRIEND_FOLLOWER_DELETE_CONF, // {friendName}さんをフォロワーから削除しますか？
		FRIEND_FOLLOWER_DELETE_SUCCESS, // {friendName}さんをフォロワーから削除しました。
		FRIEND_FOLLOWER_DELETE_ERROR, // {friendName}さんをフォロワーから削除出来ませんでした。
		
		FRIEND_FOLLOWLIST_BUTTON,
		FRIEND_FOLLOWERLIST_BUTTON, // フォロワー一覧
		FRIEND_MUTUALLIST_BUTTON,
		FRIEND_SEARCH_FRIEND_BUTTON,
		FRIEND_NO_FOLLOWING_MESSAGE, // まだ誰もフレンドに登録していません
		FRIEND_NO_FOLLOWER_MESSAGE, // まだ誰もあなたをフォローしていません
		FRIEND_NO_MUTUAL_MESSAGE, // チャレンジを一緒にしているフレンドはまだいません
		
		PROFILE_COMMENT_BUTTON, // コメントを送る
		PROFILE_COMMENT_HEAD, // フレンのコメント
		FRIEND_INVITE_SETTING_HEAD, // 招待IDの確認
		FRIEND_INVITE_MAIL_BUTTON, // メールで招待する
		
		
		TITLE_SHOP, // ショップ
		
		//コンポ画面（真面目）
		EXP_TO_GET, // 獲得経験値
		BASE, // ベース
		TO_EVOLVE_MAT, // 強化素材
		SELECT_COMPO_ITEMS, // 素材
		AFTER_EVOLVE, // 合成後
		COST, // 必要コスト
		ODEKAKE, // おでかけ
		EVOLVE_MAX, // これ以上合成できません
		NEXT_LEVEL_TO, // 次のレベルまで
		MSG_UNSELECT_COMPO_ITEM, // 合成素材が選択されていません
		MSG_COMPO_LEVEL_MAX, // レベルが最大です
		MSG_COMPO_COST_SHORT, // コストが足りません
		MSG_COMPO_SELECT_BASE, // ベースを選択してください
		/// <summary>
		/// %N and %Np are custom tokens, not printf ones, so the caller must replace them itself.
		/// </summary>
		MSG_COMPO_TO_NEXT_LV, // 次のテンションまで%NPです。
		MSG_COMPO_TO_NEXT_SLV, // 次の奥義ゲージ量まで%NPです。
		MSG_COMPO_EXPECTED_EXP, // %Np 獲得できますがよろしいですか？
		MSG_COMPO_NO_ITEM, // 合成素材がありません。
		MSG_COMPO_NOT_ENOUGH_EVOLVE_ITEM, // 強化素材が足りません。
		MSG_COMPO_GO_QUEST, // クエストで入手できます。
		MSG_COMPO_EVOLVE_LEVEL_SHORT, // レベルが最大ではありません。
		MSG_COMPO_EVOLVE_COIN_SHORT, // コインが足りません。
		
		// 形質転換（真面目）
		EVOLVE_START,
		RECOMMEND,
		MSG_EVOLVE_LEVEL_SHORT, // レベルが最大ではありません
		MSG_EVOLVE_COST_SHORT, // コストが足りません。
		MSG_EVOLVE_COST_OVER, // 現在のコストは%Nです
		
		GOUSEI_SHAKER_SWIPE_ME, // 上にスワイプ
		
		ODEKAKE_EQUIPMENT_SELECT_BUTTON, // 装備を選択して下さい
		ODEKAKE_INSTANT_BUTTON, // 即時
		ODEKAKE_EQUIP_CONFIRM, // 装備確認
		
		ODEKAKE_TIME_REMAINING_TEXT, // 残り時間：
		/// <summary>
		/// The {day}, {hour} and {minute} tokens are named. The _HOUR variant below drops {day} for
		/// spans under a day.
		/// </summary>
		ODEKAKE_TIME_REMAINING_FORMAT, // （{day}日　{hour}時間　{minute}分）
		ODEKAKE_TIME_REMAINING_FORMAT_HOUR, // （{hour}時間　{minute}分）
		
		ODEKAKE_EQUIP_SKILL_LABEL, // 追加スキル：
		ODEKAKE_EQUIP_EXP_LABEL, // 獲得経験値：
		ODEKAKE_OUTING_LABEL, // おでかけ先：
		ODEKAKE_ARRIVE_ITEM_LABEL , // おでかけ報告
		
		USE_CRYSTAL_CONFIRM, // クリスタルを消費します。よろしいですか？
		TITLE_ODEKAKE_ARRIVE, // タイトルおでかけ報告
		TITLE_ODEKAKE_SELECT, // タイトル
		TITLE_ODEKAKE_DETAIL, // タイトルカード詳細
		WEAPON_TYPE_BLADE, // 剣
		WEAPON_TYPE_HAMMER, // 鎚
		WEAPON_TYPE_LANCE, // 槍
		WEAPON_TYPE_ROD, // 杖
		WEAPON_TYPE_GLOVE, // 拳
		EQUIPMENT_TYPE_HEAD, // 頭
		EQUIPMENT_TYPE_BODY, // 体
		EQUIPMENT_TYPE_ACCESORY, // 装飾品
		
		ODEKAKE_OUTING_TIME_FORMAT, // （{hour}時間　{minute}分）
		ODEKAKE_INSTANT_ERROR_CRYSTAL, // クリスタルが不足しているため、即時おでかけできません。
		
		PUB_APPEAL_EMPTY_TEXT, // アピールコメント
		CUSTOM_INVITE_CODE_INPUT_MESSAGE, // 任意の招待IDを16桁で入力してください
		GACHA_COSMO, // ガシャ
		GACHA_MATE, // 召喚
		SYS_MATE, // 個
		/// <summary>
		/// This key mixes %d, %s and %SE tokens. The replacement order must follow the token order
		/// in the localized text.
		/// </summary>
		CONFIRM_COSMO_GACHA, // %d%SEに%d%SEを%d%SE消費して%s%SEを引きますか？
		CONFIRM_COSMO_REFRESH, // %d%SEに%d%SEを%d%SE消費して%s%SEを引き直しますか？
		CONFIRM_COSMO_REFRESH_SHOP, // 他のフレンドのショップで買い物中ですが、このまま次に進みますか？
		QUEST_MULTI, // クエスト　マルチモード
		QUEST_MULTI_DESCRIPTION,	// マルチ説明
		QUEST_MULTI_SELECT_DIFFICULTY,	// 難易度選択
		QUEST_SOLO, // ソロプレイ
		QUEST_TITLE, // クエスト
		QUEST_CHALLENGE, // チャレンジ
		FRIEND_INPUT_INVITE_CODE, // フレンドの招待IDを入力してください。
		
		TITLE_MAIL, // 引き継ぎ画面
		TITLE_SAFETY, // 親子設定
		REGIST, // 引き継ぎ設定
		
		ERROR_INVALID_SERIAL, // 入力されたシリアルコードは無効です。入力内容をご確認ください。
		FRIEND_CANT_SEARCH_ONESELF, // 残念ですが自分は検索条件で検索できません。
		FRIEND_INPUT_EMPTY_INVITE_CODE, // フレンドの招待IDが未入力です。
		HTTP_ERROR, // 通信エラーが発生しました。

		/// <summary>
		/// The SORT_KEY_ values are distinct from the earlier SORT_ keys. Both sets exist and
		/// number independently by position.
		/// </summary>
		SORT_KEY_ATTACK,
		SORT_KEY_DEFENCE,
		SORT_KEY_HP,
		SORT_KEY_LEVEL,
		SORT_KEY_NAME,
		SORT_KEY_PRICE,
		SORT_KEY_RAIR,
		SORT_KEY_GENDER,

		HELPER, // ヘルパー
		TITLE_HELPER,
		TITLE_DEPLOY, // 配置

		REGLER, //レグラ―
		
		ALTERNATE, // お化け
		BATTLE_COUNT, // ターン
		QUEST_SPECIAL, // スペシャル
		UPDATE_APPEAL_COMMENT, // 変更
		FACE_EXP, // 顔経験値
		YES,
		NO,
		ACHIEVEMENT, // 戦績
		SELL_SUM, // 売却金額
		DO_SELL,
		SELL_COUNT, // 累計売却数
		HAVING,
		HAVING_COUNT,
		EQUIPMENT_DETAIL_ATK, // 攻撃
		EQUIPMENT_DETAIL_DEF, // 防御
		EQUIPMENT_DETAIL_HP, // ライフ
		EQUIPMENT_DETAIL_COST, // コスト
		EQUIPMENT_DETAIL_LV, // ＬＶ
		EQUIPMENT_DETAIL_EXP, // 経験値
		MESSAGE_ITEM_SELL_LIMIT, // お持ち物の中のカード数が上限ですので、売れません。
		MESSAGE_ITEM_SELL_CONFIRM, // お持ち物の中に上限近いカードのため、確認ダイアログを表示
		MESSAGE_ITEM_SELL_RARE, // お持ち物の中にレア度の高いカードのため、確認ダイアログを表示
		MESSAGE_ITEM_DISINT_RARE, // 分解してもスロットが増えることはありません。
		MESSAGE_ITEM_SELL_CONFIRM2, // 売却するとデッキから外れます。<>よろしいですか？
		MESSAGE_ITEM_SELL_NO_SELECTION, // 未選択です
		/// <summary>
		/// {COUNT} is the number of items sold and {MONEY} is the amount received.
		/// </summary>
		MESSAGE_ITEM_SELL_RESULT, // {COUNT}個売却し{MONEY}Z入手しました
		MESSAGE_REDUCE_COMPLETE, // カードを分解しました。
		CHARA_CHANGE_TITLE, // 性別変更ダイアログのタイトル
		CHARA_CHANGE, // 性別と顔の変更を行いますか？
		CHARA_GENDER, // 性別
		CHARA_FACE, // 顔
		CHARA_EYE, // 目
		CHARA_NAME, // 顔名
		MALE, // 男
		FEMALE, // 女
		EYE1, // エンジェル目
		EYE2, // ジト目
		EYE3, // パッチリ目
		FACE1, // 童顔
		FACE2, // ワイルド
		FACE3, // イケメン
		HAVING_MONEY,

		/// <summary>
		/// COND_KEY_ are filter labels. More of them are declared after this block, so the set is
		/// not contiguous.
		/// </summary>
		COND_KEY_ALL,
		COND_KEY_WEAPON,
		COND_KEY_HEAD,
		COND_KEY_BODY,
		COND_KEY_ACCESSARY,
		COND_KEY_CAN_EVOLVE,

		ERROR_QUEST_START,	// {errorString}
		
		SET_LEADER,		// リーダー設定#021 
		FP_SHORTAGE,	// コインが足りなくてクエストが出来ません。(s#022) aka コイン不足#023 
		
		//-------------------------------------エラー
		ERROR_001001, // _	：	_	-	ガチャチケットの使用に失敗しました。
		
		ERROR_002001,	// _	：	_	-	キャラクターモデルの実体がありません。
		ERROR_002002,	// _	：	_	-	キャラクターグラフィックの実体がありません。
		
		ERROR_003002,	// _	：	_	-	ユーザ管理IDがNoneであったため、クエストを開始出来ませんでした。
		ERROR_003003,	// _	：	_	-	現在のクエストを開始出来ませんでした、もう一度お試し下さい。
		ERROR_003004,	// _	：	_	-	状態異常があるため、クエストを開始出来ませんでした。
		ERROR_003005,	// _	：	_	-	クリア済みクエストでは有った為、クエストの再開に失敗しました。
		ERROR_003006,	// _	：	_	-	体力が足りないため、クエストを開始出来ませんでした。
		ERROR_003007,	// _	：	_	-	リーダーが設定していないため、クエストを開始出来ませんでした。
		ERROR_003008,	// _	：	_	-	クリア済みクエストでは有った為、リタイアを記録出来ませんでした。
		ERROR_003009,	// _	：	_	-	ヘルパー情報が見つからなかったため、クエスト開始時にキャンセルしました。
		
		/// <summary>
		/// The codes inside these names are labels only. The position of each key in the list
		/// decides its value.
		/// </summary>
		ERROR_004001,	// _	：	_	-	次のシーンがPvPにも関わらず、遷移時にクエスト状況がPvP以外でした。
		ERROR_004002,	// _	：	_	-	ヒーローリストにリーダーがいなかったため、ロビー遷移時にチェック出来ませんでした。
		ERROR_004003,	// _	：	_	-	ヒーローがいませんでした。
		ERROR_004004,	// _	：	_	-	上記エラー以外の理由で、ヒーローリストにリーダーがいなかったため、ロビー遷移時にチェック出来ませんでした。

		ERROR_005001,	// _	：	_	-	{ON : www.google.com}に接続できませんでした。
		ERROR_005002,	// _	：	_	-	PIN番号が選択されていません。
		ERROR_005003,	// _	：	_	-	SSIDが取得できませんでした。
		ERROR_005004,	// _	：	_	-	Wi-Fi機能マイナンバーの取得に失敗しました。
		ERROR_005005,	// _	：	_	-	Wi-Fi機能TopInfoの取得に失敗しました。
		ERROR_005006,	// _	：	_	-	Wi-Fi機能クライアント数カウントの取得に失敗しました。
		ERROR_005007,	// _	：	_	-	Wi-Fi機能マルチ…の取得に失敗しました。
		ERROR_005008,	// _	：	_	-	Wi-FiのInfoが生成できませんでした。
		ERROR_005009,	// _	：	_	-	サーバに接続できませんでした。
		ERROR_005010,	// _	：	_	-	Wi-Fiを使用している端末が受け取るデータが指定した値よりも小さいです。
		ERROR_005011,	// _	：	_	-	Wi-Fiを使用している端末が受け取るデータが指定した値よりも大きいです。
		ERROR_005012,	// _	：	_	-	データの保存に失敗しました。
		ERROR_005013,	// _	：	_	-	データの読み込みに失敗しました。
		ERROR_005014,	// _	：	_	-	{ON : Wi-Fi}接続の切り替えが終了しました。
		ERROR_005015,	// _	：	_	-	3Gから{ON : Wi-Fi}接続への切り替えに失敗しました。
		ERROR_005016,	// _	：	_	-	{ON : Wi-Fi}から3G接続への切り替えに失敗しました。
		ERROR_005017,	// _	：	_	-	ネットワークが接続されていません。
		
		ERROR_006001,	// _	：	_	-	ニュースの取得に失敗しました。
		ERROR_006002,	// _	：	_	-	ヘルプの取得に失敗しました。
		ERROR_006003,	// _	：	_	-	衣装の取得に失敗しました。
		ERROR_006004,	// _	：	_	-	{ON : not DMZ}機能マスターDBの取得に失敗しました。
		ERROR_006005,	// _	：	_	-	エリア紹介动画の取得に失敗しました。
		ERROR_006006,	// _	：	_	-	リザルト演出动画の取得に失敗しました。
		
		/// <summary>
		/// The text carries a %s placeholder, so the caller must pass the whole string to show.
		/// Without an argument the line is shown with no content.
		/// </summary>
		ERROR_007001,	// _	：	_	-	%s
		ERROR_007002,	// _	：	_	-	{ON : 最終機能確認}FingerRootの取得に失敗しました。
		ERROR_007003,	// _	：	_	-	{ON : TopAppBar}FingerRootの取得に失敗しました。
		ERROR_007004,	// _	：	_	-	{COMFIRM : 状態確認TEST}FingerRootの取得に失敗しました。
		
		ERROR_008001,	// _	：	_	-	該当ページがありません。
		ERROR_008002,	// _	：	_	-	該当ソートページがありません。
		
		ERROR_009001,	// _	：	_	-	ヒーローリストの取得に失敗しました。
		ERROR_009002,	// _	：	_	-	ヒーローポイントの移行に失敗しました。
		ERROR_009003,	// _	：	_	-	選択されたヒーロー情報が取得出来ませんでした。
		ERROR_009004,	// _	：	_	-	ヒーロー情報が取得出来ませんでした。
		ERROR_009005,	// _	：	_	-	上記エラー以外の理由でヒーロー画面に遷移出来ませんでした。
		
		ERROR_010001,	// _	：	_	-	バージョンの取得に失敗しました。
		
		ERROR_011001,	// _	：	_	-	リタイア確認画面が表示されていませんが、画面更新イベントが到達しました。
		ERROR_011002,	// _	：	_	-	リタイア確認画面が表示されていないため、リトライが選択出来ません。
		ERROR_011003,	// _	：	_	-	ロビー画面以外でコンティニュー画面が表示されたため、コンティニューが選択出来ませんでした。
		ERROR_011004,	// _	：	_	-	属性相性リストの取得に失敗しました。
		ERROR_011005,	// _	：	_	-	ユーザ情報を取得出来ませんでした。
		ERROR_011006,	// _	：	_	-	ストア情報を取得出来ませんでした。
		/// <summary>
		/// {ERROR_NUM} is a named token. The caller replaces it by string substitution, so the
		/// token spelling must match exactly.
		/// </summary>
		ERROR_011007,	// _	：	_	-	ストア情報のエリアは0件である事が期待されましたが、{ERROR_NUM}件でした。
		ERROR_011008,	// _	：	_	-	ストア情報のクエストは0件である事が期待されましたが、{ERROR_NUM}件でした。
		
		ERROR_012001,	// _	：	_	-	クエストリストの取得に失敗しました。
		ERROR_012002,	// _	：	_	-	クエスト情報の取得に失敗しました。
		ERROR_012003,	// _	：	_	-	クエストエリア情報の取得に失敗しました。
		/// <summary>
		/// Positional {0} and {1} tokens follow String.Format style. The first argument is the page
		/// and the second is the path.
		/// </summary>
		ERROR_012004,	// _	：	_	-	OP{0}ページファイルが存在しません。(path:{1})
		ERROR_012005,	// _	：	_	-	ローカルの背景画像ファイル:{ON : %s}が存在しません。
		ERROR_012006,	// _	：	_	-	クエスト挑戦回数取得要求のレスポンスが該当クエストIDのデータを返しませんでした。
		ERROR_012007,	// _	：	_	-	クエスト情報がありません。
		ERROR_012008,	// _	：	_	-	接続チーム人数が0です。
		ERROR_012009,	// _	：	_	-	壁紙が21件以上あります。
		ERROR_012010,	// _	：	_	-	ロビー画面以外からハイスコアダイアログが表示されましたが、無視されます。
		ERROR_012011,	// _	：	_	-	{ON : %s}が見つかりませんでした。
		
		ERROR_013001,	// _	：	_	-	敵キャラリストの取得に失敗しました。
		ERROR_013002,	// _	：	_	-	ボスキャラリストの取得に失敗しました。
		ERROR_013003,	// _	：	_	-	ガチャ景品リストの取得に失敗しました。
		ERROR_013004,	// _	：	_	-	設定リストの取得に失敗しました。
		ERROR_013005,	// _	：	_	-	ガチャチケットの取得に失敗しました。
		ERROR_013006,	// _	：	_	-	問い合わせ項目リストの取得に失敗しました。
		ERROR_013007,	// _	：	_	-	祈りマスター情報がありません。
		ERROR_013008,	// _	：	_	-	祈りマスター情報の件数が0件です。
		
		ERROR_014001,	// _	：	_	-	ハイスコアリストの取得に失敗しました。
		ERROR_014002,	// _	：	_	-	ハイスコアのページ数の取得に失敗しました。
		/// <summary>
		/// This key takes two %d values in order: the maximum page, then the page requested.
		/// </summary>
		ERROR_014003,	// _	：	_	-	ハイスコアページの上限値を超えています。max_page:{ON : %d} / getting_page:{ON : %d}
		ERROR_014004,	// _	：	_	-	絶壁登録ランキングリストの取得に失敗しました。
		ERROR_014005,	// _	：	_	-	強敵絶壁登録ランキングリストの取得に失敗しました。
		ERROR_014006,	// _	：	_	-	限界攻略登録ランキングリスト({CHAHGED : %s})の取得に失敗しました。
		
		ERROR_015001,	// _	：	_	-	ボス情報の取得に失敗しました。
		ERROR_015002,	// _	：	_	-	エリア攻略状況取得要求のレスポンスが該当クエストIDのデータを返しませんでした。
		
		ERROR_016001,	// _	：	_	-	クリアボーナス回収要求において、クエストIDがありませんせんでした。
		ERROR_016002,	// _	：	_	-	クリアボーナス回収要求において、クエストスコア条件を満たしておりませんでした。
		ERROR_016003,	// _	：	_	-	クリアボーナス回収要求において、クエスト攻略数条件を満たしておりませんでした。
		ERROR_016004,	// _	：	_	-	クリアボーナス回収要求に置いて、クエストタイプが一致しませんでした。
		ERROR_016005,	// _	：	_	-	広告一覧情報が取得出来ませんでした。
		ERROR_016006,	// _	：	_	-	広告一覧情報が1件以上あります。
		ERROR_016007,	// _	：	_	-	広告の一覧情報に、immediatelyレコードがありません。
		ERROR_016008,	// _	：	_	-	広告表示回数回収処理に失敗しました。
		ERROR_016009,	// _	：	_	-	広告の画像URLが見つかりませんでした。
		ERROR_016010,	// _	：	_	-	広告の画像表示が何らかの原因で中止しました。
		ERROR_016011,	// _	：	_	-(コンティニュー時)広告の表示に失敗したため、{ON : %1$s}じゃんけんを続けます。
		
		ERROR_017001,	// _	：	_	-	通信処理に失敗しました。
		ERROR_017002,	// _	：	_	-	ada-1
		ERROR_017003,	// _	：	_	-	実行中のタスクが発見されませんでした。
		ERROR_017004,	// _	：	_	-	ユーザを登録できませんでした。
		ERROR_017005,	// _	：	_	-	ada-4
		ERROR_017006,	// _	：	_	-	アップデートファイルのダウンロードを中止します。
		ERROR_017007,	// _	：	_	-	ada-6
		ERROR_017008,	// _	：	_	-	ada-7
		ERROR_017009,	// _	：	_	-	ada-8
		ERROR_017010,	// _	：	_	-	ada-9
		ERROR_017011,	// _	：	_	-	ada-11
		ERROR_017012,	// _	：	_	-	ada-12
		ERROR_017013,	// _	：	_	-	データ回収が完了していない、またはデータ作成時に異常がありました。
		ERROR_017014,	// _	：	_	-	処理の引数が空でした。
		ERROR_017015,	// _	：	_	-	ada-15
		ERROR_017016,	// _	：	_	-	ada-16
		ERROR_017017,	// _	：	_	-	指定したクエストIDの挑戦回数がマスタデータに存在しません。
		ERROR_017018,	// _	：	_	-	攻略回数取得要求のレスポンスが該当クエストIDのデータを返しませんでした。
		ERROR_017019,	// _	：	_	-	値を追加するためのJSONObjectが用意されていません。
		
		EXTEND_EQUIPMENT_BOX, // ボックス拡張ダイアログ
		SELECT_INIT_WEAPON, // 武器選択
		INIT_WEAPON_BLADE, // 剣
		INIT_WEAPON_HUMMER, // 鎚
		INIT_WEAPON_LANCE, // 槍
		INIT_WEAPON_BLADE_NAME, // 初期武器：剣
		INIT_WEAPON_HUMMER_NAME, // 初期武器：鎚
		INIT_WEAPON_LANCE_NAME, // 初期武器：槍
		BUTTON_SEND, // 送信
		EMPTY_MAIL, // メール本文が空白
		CONFIRM_CHANGE_CHARA, // 性別と顔を変更しますか？
		SUBMIT_CHANGE_CHARA, // 性別と顔を変更しました。変更した性別・顔をご確認ください。
		CHARACTER_CHANGE_DESCRIPTION, // 性別と顔の変更を行います。
		CHARACTER_CHANGE_FREE, // 初回選択時にかぎり、無料で変更出来ます。
		CHARACTER_CHANGE_BUTTON_OK, // 「OK」で変更する。
		CHARACTER_CHANGE_RESULT, // 変更後の性別と顔
		CHARACTER_CHANGE_SAME_GENDER, // cActivity::CHARACTER_CHANGE_GENDERメッセージに変更前と同じ性別を指定したかった為、性別が変更出来ませんでした。
		CHARACTER_CHANGE_NOT_MODIFIED, // cActivity::CHARACTER_CHANGE_FACE_CODEメッセージに変更前と同じ顔を指定したかった為、顔が変更出来ませんでした。

		SKILL, // スキル
		ARCHIVE, // 整理
		DELETE, // 削除
		UNARCHIVE, // 整理解除
		ALREADY_RECIEVED, // 受取済
		OPEN, // 開く
		FROM_MANAGEMENT, // 送付元管理会社
		ACHIEVEMENT_EVENT, // 準備中
		INIT_CHAR_SELECT, // キャラクター選択
		INIT_CHAR_TITLE, // キャラクター選択が終わりました
		INIT_WEAPON_TITLE, // 武器を選ぶタイトル
		GACHA_SKILL, // スキル
		GACHA_DEF, // 守備力
		GACHA_NONE, // なし

		INIT_WEAPON_DESC_BLADE, // この剣で大丈夫ですか？
		INIT_WEAPON_DESC_LANCE, // この槍で大丈夫ですか？
		INIT_WEAPON_DESC_HAMMER, // このハンマーで大丈夫ですか？
		
		INIT_CHARA_ELLIE, // 気が変わったら、選び直すとしよう！私はもう行くけど、準備ができたら入り口の方にきてね？
		INIT_WEAPON_ELLIE, // 切れ味そこそこ、悪くはないけどね。
		
		NOT_EXIST_MAIL, // メールが存在しない
		EMPTY_ADRRESS_FOR_MAIL, // 送信先メールアドレスの指定なし
		
		RECEIVED_LIST, // 受信リスト
		MY_STATUS, // 自分のステータス
		MAIL_ARCHIVE_SUCCESS, // メッセージを整理しました。
		MAIL_UNARCHIVE_SUCCESS, // メッセージの整理を解除しました。

		SNS_INVITE_BODY,
		SNS_INVITE_HASHTAG,	
		SNS_INVITE_RECOMMEND_INSTALL_LINE, // lineをインストールして再度やりなおしてください
		SNS_INVITE_RECOMMEND_INSTALL_WHATSAPP, // whatsappをインストールして再度
		PUB_STORE_URL_ANDROID, // android
		PUB_STORE_URL_IOS, // ios

		SETTING_INVITE_CODE, // 招待IDの設定

		CUSTOM_INVITE_CHANGE, // 変更しました
		GIFT_ITEM_MESSAGE, // へのプレゼントを選択して下さい

		// アイテム追加
		MATERIAL_BONE,
		MATERIAL_STONE,
		MATERIAL_WOOD,
		MATERIAL_METAL,
		MATERIAL_DARKSTONE,

		TERMS_GEM,	// 購入時利用規約
		TERMS_SHIPPING,	// アイテム情報
		TERMS_PURCHASE_A13,	//［購入／利用規約］

		QUEST_MULTI_TITLE,	// マルチタイトル

		ASSET_DOWNLOADING,	// 追加リソースダウンロード中

		BACK_TO_HOME,	// ホームに戻ります
		NEED_MATE, // 同時に使用
		INPUT_MESSAGE, //メッセージを入力して下さい
		ASK_DELETE_MESSAGE, // 削除してもよろしいのですか？
		COMPLETE_DELETE_MESSAGE, // メッセージを削除しました

		AI_NOTIFICATE_TITLE, // ロボットかもアドバイス
		AI_NOTIFICATE_DESCRIPTION, // ロボットかもアドバイスの説明

		// チュートリアル
		TUT_HOME_000, // チュートリアル システムメッセージ説明
		TUT_HOME_010, // チュートリアル 受信BOX説明
		TUT_QUEST_000,// チュートリアル 　受信問答1
		TUT_QUEST_005,// チュートリアル 　受信問答2
		TUT_QUEST_010,// チュートリアル 　受信問答3
		TUT_QUEST_020,// チュートリアル 　受信問答4
		TUT_QUEST_030,// チュートリアル 　受信問答5
		TUT_QUEST_040,// チュートリアル 　受信問答6
		TUT_HOME_020, // チュートリアル　ホーム画面説明
		TUT_HOME_030, // チュートリアル　クエストボタン選択
		TUT_HOME_040, // チュートリアル　受信BOXボタン選択
		TUT_HOME_050, // 受信BOXのメッセージ一覧。説明1 
		TUT_EQUIP_000, // 強化説明
		TUT_EQUIP_001, // 装備強化説明
		TUT_EQUIP_010, // 最大レベルと強化費用
		TUT_EQUIP_011,// 装備強化説明
		TUT_EQUIP_012,// 装備強化説明
		TUT_EQUIP_013,// 装備強化説明
		TUT_EQUIP_014,// 装備強化説明
		TUT_EQUIP_015,// 装備強化説明
		TUT_EQUIP_016,// 装備強化説明
		TUT_EQUIP_017,// 装備強化説明
		/// <summary>
		/// These home steps sit in the middle of the EQUIP run. Position, not name, decides the
		/// value.
		/// </summary>
		TUT_HOME_060, // 戻る
		TUT_HOME_070, // 次へ
		TUT_HOME_080, // 強化説明
		TUT_EQUIP_020,// 装備強化説明
		TUT_EQUIP_021,// 装備強化説明
		TUT_EQUIP_022,// 装備強化説明
		TUT_EQUIP_023,// 装備強化説明
		TUT_EQUIP_030,// 装備強化説明
		TUT_EQUIP_040,// 装備強化説明
		TUT_EQUIP_050,// 装備強化説明
		TUT_EQUIP_060,// 装備強化説明
		TUT_COMPO_000,// 形質統合説明
		TUT_COMPO_010,// 形質統合説明
		TUT_COMPO_020,// 形質統合説明
		TUT_COMPO_030,// 形質統合説明
		TUT_COMPO_040,// 形質統合説明
		TUT_COMPO_050,// 形質統合説明
		TUT_COMPO_060,// 形質統合説明
		TUT_COMPO_070,// 形質統合説明
		TUT_COMPO_080,// 形質統合説明
		TUT_COMPO_090,// 形質統合説明
		TUT_GACHA_000,// ガシャ説明説明
		TUT_GACHA_010,// ガシャ説明説明
		TUT_GACHA_020,// ガシャ説明説明
		TUT_GACHA_030,// ガシャ説明説明
		TUT_GACHA_040,// ガシャ説明説明
		TUT_GACHA_050,// ガシャ説明説明
		TUT_GACHA_053,// ガシャ説明説明
		TUT_GACHA_057,// ガシャ説明説明
		TUT_GACHA_060,// ガシャ説明説明
		TUT_GACHA_070,// ガシャ説明説明
		TUT_GACHA_080,// ガシャ説明説明
		TUT_MULTI_000,// マルチプレイ説明
		TUT_MULTI_010,// マルチプレイ説明
		TUT_MULTI_020,// マルチプレイ説明
		TUT_MULTI_030,// マルチプレイ説明
		TUT_MULTI_040,// マルチプレイ説明
		TUT_MULTI_050,// マルチプレイ説明
		TUT_MULTI_060,// マルチプレイ説明
		TUT_EQUIP_100,// オススメ
		TUT_EQUIP_101,// 装備強化説明
		TUT_EQUIP_110,// おでかけ
		TUT_EQUIP_120,// リザルト演出
		TUT_EQUIP_130,// 緊急使命
		TUT_EQUIP_140,// 委託任務
		TUT_EQUIP_150,// 公園
		TUT_EQUIP_160,// 親子設定モード
		TUT_EQUIP_400, // 複数スキル
		TUT_EQUIP_410, // 複数スキル
		TUT_ELEMENT_000, //　形質統合の説明へ移動
		TUT_ELEMENT_010, //　形質コンポ説明
		TUT_ELEMENT_LIST_000, //　形質一覧画面説明_形質複数所持
		TUT_ELEMENT_LIST_010, //　形質一覧画面説明_形質ランク系統
		TUT_ELEMENT_LIST_020, //　形質一覧画面説明_合成レベル系統
		TUT_ELEMENT_EVOLVE_000, //　形質転換説明_形質転換用形質の選択説明
		TUT_ELEMENT_EVOLVE_010, //　形質転換説明_形質を装備している時の説明
		TUT_ELEMENT_EVOLVE_020, //　形質転換説明_形質を装備していない時の説明
		TUT_ELEMENT_EVOLVE_030, //　形質転換説明_転換用アイテムの説明
		TUT_ELEMENT_EVOLVE_040, //　形質転換説明_カードレベルとの関連説明
		TUT_ELEMENT_EVOLVE_050, //　形質転換説明_形質転換実行説明
		TUT_ELEMENT_EQUIP_000, //　形質装備説明
		TUT_ELEMENT_EQUIP_010, //　装備選択メニュー説明_パーツ装備
		TUT_ELEMENT_EQUIP_020, //　装備選択メニュー説明_形質チャーム装備
		TUT_ELEMENT_EQUIP_030, //　形質装備_初回兜装備時
		TUT_ELEMENT_EQUIP_040, //　形質装備_新規セット時
		TUT_ELEMENT_EQUIP_050, //　形質装備_スロット説明
		TUT_ELEMENT_EQUIP_060, //　形質装備_形質付きカードの売却
		TUT_ELEMENT_EQUIP_070, //　形質装備_初回の形質チャーム所持
		TUT_ELEMENT_EQUIP_080, //　形質装備_合成可能リスト説明
		TUT_ELEMENT_EQUIP_090, //　形質装備_レア度スロット説明
		REG_AGE_CONFIRM,	// で間違いありませんか？
		AGELIMIT_MAIL_SEND,	// 生年月日の修正希望を運営に送信
		
		FIRST_CLEAR_GET_HEAD,	// 初回クリアボーナス獲得ヘッダ
		/// <summary>
		/// #QUESTNAME# uses hash delimiters, unlike the brace tokens elsewhere.
		/// </summary>
		FIRST_CLEAR_GET_BODY,	// 『#QUESTNAME#』をクリアした為、下記の報酬を獲得しました！
		
		ITEM_GIFT_HEAD,	// プレゼント獲得ヘッダ
		MATERIAL_GET,	// 鋳造を行う事で武器・防具を製造する事ができます
		NOTICE_PRESENT,	// プレゼントを獲得
		FIRST_EVENT_MESSAGE,	// 初回イベントメッセージ

		RECOMMEND_UPDATE, // バージョンアップのお知らせ
		
		QUEST_VERSION_NOT_AVAILABLE,	// クエスト表示時に必要なデータがありませんでした。
		ITEM_SELL_ALREADY_EQUIPED,	// 装備済みカードを売却しようとしています。

		PASSWORD, // パスワード欄：
		LOGIN_EMAIL,	// 助けてくるっちねで登録したgmail.comを引き継ぎ設定せずに、

		SELECT_GOOGLE_ACCOUNT, // Googleアカウント選択項目項目。
		SELECT_SLING_ACCOUNT, // スリング（メール）アカウント選択項目項目。
		
		EQUIPMENT_EQUIPED_CURRENTLY, // 現在装備中のアイテムと入れ替え
		EQUIPMENT_SWITCH, // で着せ替えを行います
		EQUIPMENT_EQUIPED_ALREADY, // すでに装備しています。

		// 初期武器名設定
		BASE_NAME_HEAD, // 名前をつけてあげましょう
		BASE_NAME_BODY, // 変なものでもいいけど、
		BASE_NAME_WEAPON, // の名前は何にしますか？
		
		BOX_EXTEND_COMPLETE, // ボックス拡張完了
		// サーバーに空き容量がないので、ボックスの空き容量が足りないときはこちら
		WARNING_CACHE, // データをクリアしています

		LOBBY_APPLY, // ロビーに加入する
		LOBBY_LOCATION_PERMISSION, // おでかけには位置情報が必須です。

		QUEST_MENBER_ERROR, // クエストに進める事が出来ません。プレイヤー人数が不正です。

		COOP_NO_LOBBY,	// フレンド対象が見つからない場合
		CREATE_COOP_LOBBY,	// ロビーを作成する

		QUEST_RECOVER_ACTION,	// おでかけから帰還しました

		// ロビー画面
		LOBBY_TITLE,	// ロビー画面

		// ロビー画面 大文字用
		LOBBY_SELECT_CHARACTERS,	// キャラクターを選んでください
		LOBBY_WAITING_PARTNER,	// の承認を待っています
		LOBBY_INVITE_FRIEND,	// フレンドを招待する
		LOBBY_SEARCHING_WORLD,	// ボスを探す
		LOBBY_SEARCHING_NEARING,	// 近くの挑戦を探す
		LOBBY_RECOMMEND_INSTALL_LINE,	// lineをインストールして再度やり直してください
		LOBBY_RECOMMEND_INSTALL_WHATSAPP,	// whatsappをインストールして再度やり直してください

		SEND_MAIL_BOX_EQUIP,	// 身に着けています。荷物に移動します。よろしいですか？
		
		CLIENT_ERR_QUEST_ITEM_FULL,	// アイテム(武器)がいっぱいのためクエストなど重複進行中です。

		BOX_FULL_DISINTEGRATION, // 容量が足りなくてできません
		BOX_FULL_BOX_EXTEND, // ボックス拡張ができません

		LOBBY_CHARA_SELECTE_COMPLETE,	// キャラクター選択完了

		LOBBY_SELECT_ERR,	// 通信に失敗しています。

		// 配置画面
		LOBBY_RETIRE,	// ロビーに戻る

		LOBBY_BEGIN_BATTLE_CONFIRM,	// バトル開始の最終確認文

		LOBBY_PLAESE_WAIT_PARTNER,	// 友人の承認を待っています。

		/// <summary>
		/// LOBBY_OWNER_CANCLED and LOBBY_PARTNER_CANCEL have the same comment but are separate
		/// keys, so each can carry its own text.
		/// </summary>
		LOBBY_OWNER_CANCLED,	// 主催者がキャンセルしました。
		LOBBY_PARTNER_CANCEL,	// 主催者がキャンセルしました。

		LOBBY_TIMEOUT,	// ロビー停滞時間を超過しました


		COOP_INVITATION_BODY,	// ロビー招待文

		DISINT_TITLE,	// 分解ダイアログ
		DISINT_START,	// 分解
		DISINT_MSG_START,	// # 分解します。よろしいですか？
		DISINT_MSG_SELECT,	// # 未選択です。

		COOP_LINE_CONFIRM_MSG,	// フレンドをlineに招待していませんが、よろしいですか？

		// ロビー作成ダイアログ
		COOP_LOBBY_CREATE_CONFIRM,	// この操作を行うと、一定時間とどまると ゆうきょうがうまれるようになります。

		COOP_CREATE_FRIEND_LOBBY,	// ゆうきょうを立てます。

		MULTI_PLAY, // マルチプレイ
		RECIPE,	// レシピタイトル

		HOME_INFO, // 戦績
		HOME_PRESENT, // プレゼント受取
		HOME_SHOP, // ショップ
		HOME_FRIEND, // フレンド
		HOME_SETTINGS, // 各種設定
		HOME_HELP, // ヘルプ
		HOME_STAMINA, // スタミナ
		HOME_JISSEKI, // 実績
		
		DETAIL, // がいよう（詳細になってる所に表示するやつ）

		REDUCE_BEFORE,	// 分解前リザルト
		REDUCE_AFTER,	// 分解後リザルト
		REDUCE_RESULT,	// # 件分解：

		//	----------------------------------------------- 初期化終了

		COOP_CONTINUE_PARTNER_BODY, // n.********は、これまでの戦利品を受け取って先にお家に帰りました。　「OK」を選択すると再度リトライする事ができます。もうすぐ%dのようです。
		COOP_CONTINUE_PARTNER_HEAD, // 相方リタイヤヘッダ

		/// <summary>
		/// &lt;&gt; appears as a separator in the comment text. How it is rendered depends on the
		/// localized string.
		/// </summary>
		COOP_PARTNER_DEAD,	//相方のチームカードが全滅してしまった！<>相方が１度たりともチームカードが死んでいない場合も通常のコンティニュー演出を行う。<>『YES』で%d個のクリスタルを消費してコンティニューできます。<>相方に「YES」を選択してもらってください。

		/// <summary>
		/// The # marks in this text are literal comment text, not tokens the code shows replacing.
		/// </summary>
		COOP_LEAVE_BATTLE,	// マルチプレイ離脱　カードが全滅します！ # 件のクリスタルを消費してコンティニューすると、カードが全滅してしまうことはありません。#料金分のクリスタルを消費して先へ進みますか？
		COOP_LEAVE_BATTLE_GUEST,	// マルチプレイ離脱　ゲスト

		COOP_CONTINUE_TIMEOUT,	// マルチプレイ・カードが全滅しました・コンティニュー待ち時間超過

		COOP_PARTNER_RETIRED,	// 参加相手からの離脱通信受信
		
		RECIPE_COMP_MSG,	// レシピ 完了メッセージ

		SHOP_CATEGORY_GEM, // ガシャガシャショップ　購入説明
		SHOP_CATEGORY_BOXEXTEND, // ボックス拡張ショップ　購入説明
		SHOP_CATEGORY_STAMINA, // スタミナショップ　購入説明
		SHOP_CATEGORY_CHANGE_CHARACTER, // 性別と顔の変更ショップ　購入説明
		SHOP_DESCRIPTION, // ショップ購入説明（共通文言） 

		/// <summary>
		/// NONE is a real key with its own text. It is not an "absent" marker; that role belongs to
		/// BLANK, which is 0.
		/// </summary>
		NONE, // ドロップ文言

		TUTORIAL_QUEST_NAME, // チュートリアルクエスト名

		INVITATION_GIFT_FOR_EACH_OTHER, // 招待を送りあうと、お互いにスタミナが送りあえるようになります
		INVITATION_REMAIN_GEMS, // 残りクリスタル
		INVITATION_GIVEN_GEMS_FOR_EACH_PORTRAIT, // クリアすると縦画面
		/// <summary>
		/// (#NUM) is the count token for this key.
		/// </summary>
		INVITATION_GIVEN_GEMS_FOR_EACH_LANDSCAPE, // クリスタルが(#NUM)個もらえます

		FIREBIRD, // ファイアバード
		FIREBIRD_EX, // ファイアバードEx
		ICICLE, // アイシクル
		ICICLE_EX, // アイシクルEx
		MEGATON, // メガトン
		MEGATON_EX, // メガトンEx
		
		GOOGLE_PLUS_RECOMMEND_REGISTER, // 位置情報を使い、こもった近所に敵が隠れているか探索できます
		GOOGLE_PLUS_REGISTER_LATER, // で登録する
		GOOGLE_PLUS_SERVICE_APP_NOT_INSTALLED, // Google+が利用できませんでした
		GOOGLE_PLUS_LOGIN, // 【前の画面で登録したGoogle+IDを利用してログインしますか？】 ※お試し版で引き継ぎに登録したPlus.google.comユーザは現在仮運営中です。発行期間が終了し、再発行をしてください。
		
		INVITATION_MAIL_TITLE, // 任意の招待IDを16桁で入力してください
		INVITATION_MAIL_DESCRIPTION, // 「%s」からあなたにメールが届いています。
		
		COOP_INVITATION_MAIL_TITLE, // こもったにメールが届いています。
		COOP_INVITATION_MAIL_DESCRIPTION, // 「%s」から、こもったのメールが届いています。

		WEBSOCKET_ONERROR,	// WebSocketのエラー。

		COOP_MIN_STABLE_VERSION_DIALOG_MSG,	// 古いバージョンのメッセージ

		SYNERGY_DESCRIPTION,	// 説明
		SYNERGY_DESCRIPTION_LANDSCAPE,	// 説明

		SYNERGY_DESCRIPTION_MATCH_MATERIAL,	// マッチした説明 
		SYNERGY_DESCRIPTION_BONUS,	// ボーナス説明

		// ローディング中のTIPS
		LOADING_TIPS_CAPTION,	// ロードちゅーTIPS
		/// <summary>
		/// The loading tips are numbered from 001 to 012 in order. A new tip goes after
		/// LOADING_TIPS_012 so that the earlier tips keep their values.
		/// </summary>
		LOADING_TIPS_001, // 　# は、攻撃力と体力のパラメータを持っています。
		LOADING_TIPS_002, //	# は、合成のベースとして利用されると、合成で入手できるカードの経験値にボーナスが発生します，
		LOADING_TIPS_003, //	# は、スキルが設定されていたり、設定されていなかったりします。
		LOADING_TIPS_004, //	# とダウニーは、武器カードです。
		LOADING_TIPS_005, //	# ダウニーは、神の加護を受けており、敵からの攻撃と状態異常より身を守る力が備わっています。
		LOADING_TIPS_006, //	# ダウニーは、装備することでパラメータと、スキルを累積的に上昇させます。
		LOADING_TIPS_007, //	# 前衛の攻撃カードは、敵の前衛カードを狙って攻撃しますが
		LOADING_TIPS_008, //	# 通常攻撃に加えてスキル攻撃を行えます。
		LOADING_TIPS_009, //	# 単体は、敵の【対象】に対して攻撃します。
		LOADING_TIPS_010, //	# は、置き換え効果を強化する,もしくはスキルのレベルを上げます。
		LOADING_TIPS_011, //	# カードが１枚も戦闘不能じゃない場合でも、「チームカードが全滅してしまった…」と表示されます
		LOADING_TIPS_012, //	# は遠くに行入ったり、サーバーの再起動中には入らないです。

		/// <summary>
		/// There are separate keys for the general text and for iOS, so each platform can word the
		/// permission hint differently.
		/// </summary>
		GET_LOCATION_DATA_FAILED,	// 位置情報を取得出来ませんでした。設定画面からアプリケーションに許可を。
		GET_LOCATION_DATA_FAILED_IOS,	// 位置情報を取得出来ませんでした。設定画面からアプリケーションに許可を。

		TUTORIAL_RECIPE_MSG1,	// 武器や防具を作成する時に必要なひねびきの設計図が入手できました。
		TUTORIAL_RECIPE_MSG2,	// レシティブリアゥの設計図が入手できました。
		TUTORIAL_RECIPE_MSG3,	// オラーザの設計図が手に入りました。

		COOP_LINE_CAN_NOT_MOVE_LOBBY_IN_BATTLE,	// 戦いの準備に入っていて、クエストの選択に戻れません
		COOP_LINE_CAN_NOT_MOVE_LOBBY_IN_MULTI_BATTLE,	// 開始してマルチモードになっているので
		COOP_LINE_CONFIRM_DIALOG_BODY,	// 故に、リタイヤしないと、一人だけでロビーに戻ることはできません。
		COOP_LOBBY_LOCATION_RECONFIRM,	// おでかけボタンを押下した場合に出る確認文言

		FRIEND_GIFT_MSG,	// フレンドプレゼントリクエスト

		SHOP_STAMINA_MAX,	//スタミナ満タンを知らせるメッセージ

		GACHA_LEFT_TIME_NOTIFICATION,	// ガチャが回ます残り時間です


		EQUIPMENT_UNEQUIP, // スロットに装備を解除する

		GACHA_DESCRIBE_REGLARION,	// プレゼントレグ羅

		//空き部屋作成中ダイアログ
		LOBBY_CREATING_BTN_LOCATION,	// おでかけ,リロケーション
		LOBBY_CREATING_BTN_LOCATION_DESC,	// 近くに歩くと、パーティーにいる二人目。
		LOBBY_CREATING_BTN_WORLD,	// ボスを見つける,ワールド
		LOBBY_CREATING_BTN_WORLD_DESC,	// 誰クエストになり、すべてのフレンドとボスを迎え入れるために。
		/// <summary>
		/// The comment holds only filler text, so the shown text comes entirely from the table.
		/// </summary>
		LOBBY_CREATING_BTN_WITH_FRIEND,	// XXXXXXX

		LOBBY_PARTNER_STAMINA_0,	// マルチプレイ・体力０

		LOCATION_USE_CAUTION,	// GPSの値が誤差ないレベルで取得できない可能性があります
		LOCATION_NOT_USE_CAUTION,	// 一定のデータを取得出来ましたが、契約のおでかけ注意

		LOBBY_NOT_FOUND,	// ロビーが見つかりませんでした。

		QUEST_OVER_MAX_ACTION,	//最大おでかけ移動可能数を超えているので、
		MULTI_CONTINUE_TIMEOUT_BODY,	// 再度やり直してください・クエスト選択時

		PHASE_CLEAR_BONUS_TITLE,	// ウェーブクリアボーナス
		PHASE_CLEAR_BONUS_BODY,	// 次のウェーブまで

		/// <summary>
		/// #EVENTNAME# is the event name token.
		/// </summary>
		UNTIL,	// #EVENTNAME#から

		COMING_SOON_QUESTNAME,	// To be Continue...
		COMING_SOON_MSG,	// 続きは広告を確認して下さい！…

		ERROR_DIALOG_DESCRIPTION,	// 配布予定・データが読み込めないエラーダイアログに表示する文言

		REG_CODE_HELP,	// 招待IDの入力を促すヘルプ文言

		SERIAL_ONLY_ONCE_WARNING,	// シリアルは一度必ず失敗します。

		ADVANCED_AUTH_NOTICE_IOS,	// 登録したGoogleアカウントを引き継ぎログインするとき

		CONFIRM_RETURN_TO_BATTLE,	// 確認ダイアログ・戦闘に戻りますか？

		AGE_INPUT_DESCRIPTION,	// 年齢確認ダイアログ

		CONTINUE_DIALOG_OWN_GEM,	// 自分のクリスタル
		CONTINUE_DIALOG_CONTINUE,	// コンティニュー画面
		CONTINUE_DIALOG_REMAINING_COUNT,	// 回撮影まで
		CONTINUE_DIALOG_FREE_CONTINUE,	// 無料でコンティニュー

		GACHA_RETRY_SLIME_DEFAULT_MESSAGE,	// ガチャをやり直します！スライムくんがそう言っていたよ！
		GACHA_RETRY_CONFIRM_DIALOG_MESSAGE,	// ガチャをやり直しますか？

		// ガチャ画面 //
		RESULT_GEM,	// リザルト画面で使うガチャ結果表示文言

		LOBBY_RECOMMEND_INSTALL_GOOGLEPLAY,	// Google Playに存在しないプラグインを使う可能性のある


		// MASTERメニュー画像
		ELEMENT,	// 形質
		ELEMENT_COMPO,	// 形質統合
		ELEMENT_EQUIP,	// 形質装備
		ELEMENT_LIST,	// 形質一覧
		REQUIRE_ELEMENT,	// 必要な形質

		EVOLVED,	// 変身済み

		COND_KEY_NOTHAVE,	// ソート条件:未所持
		COND_KEY_CAN_EQUIP,	// ソート条件:装備
		SORT_KEY_CATEGORY,	// ソート条件: 形質テイプ系統
		SORT_KEY_SLOTCOUNT, // ソート条件：スロット使用数

		MESSAGE_REMOVE_ELEMENT,	// 形質を装備かいじょだ

		GOUSEI_START,	// 素材を合成
		AFTER_COMPO,	// 統合後
		MSG_NOTHING_ELEMENT,	// 合成素材がありません
		MSG_NOTHING_CANEQUIP_ELEMENT,	// 装備できる形質がありません
		MSG_CANNOT_REMOVE_ELEMENT,	// 形質を解除できません
		MSG_SELECT_ELEMENT_SLOT,	// 形質を装備するスロットを選択して下さい

		HOME_STACKROOM,	// よぞうこ
		GACHA_HISTORY,	// ガチャ履歴

		TITLE_SELECT_SLOT,	// スロットの選択

		FUSION,	// 合体

		GACHA_CONFIRM_DIALOG,	// ガチャ確認ダイアログ
		LOBBY_MUTUAL_FOLLOWER, // ロビー僕に登録
		MSG_SEND_LOBBY_MUTUAL_FOLLOWER, // 僕登録メッセージ

		EQUIP_FAVORITE_REGIST_LABEL, // デッキ登録
		EQUIP_FAVORITE_REMOVE_LABEL, // デッキ解除
		EQUIP_FAVORITE_REGISTED, // デッキに登録しました
		EQUIP_FAVORITE_REMOVED, // デッキから解除しました

		TO_NEXT_EXP, // を、

		BTN_EVENT_INFO, // 案内

		BATTLE_INVITE_MUTUAL_FRIEND_MESSAGE, // 僕登録者のみ表示可

		CHANGE_GENDER_MALE, // 男
		CHANGE_GENDER_FEMALE, // 女
		/// <summary>
		/// The %s is the gender label, taken from CHANGE_GENDER_MALE or CHANGE_GENDER_FEMALE.
		/// </summary>
		CONFIRM_GENDER_CHANGE_FORMAT, // を消費して性別を%sに変更しますか？
		BTN_CHANGE,//	変更 #132
		BTN_CHANGE_GENDER, // 性別変更

		GENDER_CHANGE_NECESSARY_ITEM,	// 必要アイテム#133
		CHANGE_GENDER_COMPLETE, // 性別を変更しました

		LOBBY_INVITE_DESCRIPTION_INGAME_FRIEND, // この操作で、「%s」へ

		STAMINA_SHORTAGE_MESSAGE, // 助けて
		/// <summary>
		/// The \n in the text marks a line break. Whether it becomes a real break depends on how
		/// the loaded text is processed.
		/// </summary>
		SEND_REQUEST_MESSAGE1, // バディに依頼しますか？\n(1日3回まで送信可)
		SEND_REQUEST_MESSAGE2, // %d 日後に
		SEND_REQUEST_MESSAGE3, // %d 時間後に
		BTN_REQUEST_STAMINA, // 依頼する

		FACEBOOK_LOG_IN, // 「%s」を引き継ぎます
		FACEBOOK_LOG_IN_DESCRIPTION, // 登録したFacebookアカウント「%s」\nを引き継ぎますか？\n（貴様のfacebookページが現在にあるかの情報取得がある）
		/// <summary>
		/// #1 marks the friend name. %d in the key below is a count.
		/// </summary>
		FACEBOOK_STAMINA_REQUEST_MESSAGE, // #1さんに助けてと\nスタミナを依頼しますか？
		/// <summary>
		/// This key takes the friend name as #1 and the send count as %d.
		/// </summary>
		FACEBOOK_STAMINA_PRESENT_MESSAGE, // #1さんに\nスタミナを %d回送りますか？
		FACEBOOK_NEED_TO_LOGIN, // Facebookでログインを行ってください。
		FACEBOOK_FAILED_TO_LOGIN, // Facebookでログインに失敗しました。
		FACEBOOK_SEND_REQUEST_MESSAGE, // 依頼を送る
		/// <summary>
		/// The %d is an hour span. The _PRESENT_ key below takes the same argument.
		/// </summary>
		FACEBOOK_SEND_REQUEST_LIMIT_DESCRIPTION, // %d時間以内に受け取ることが\nできるスタミナは元気玉と合わせて\n1回のみです。\nフレンド全員にスタミナの依頼を送信しますか?
		FACEBOOK_SEND_PRESENT_MESSAGE, // フレンドスタミナをプレゼントしよう
		FACEBOOK_SEND_PRESENT_LIMIT_DESCRIPTION, // %d時間以内に受け取ることが\nできるスタミナは元気玉と合わせて\n1回のみです。\nフレンド全員にスタミナのプレゼントを送信しますか?
		FACEBOOK_NO_REQUEST, // スタミナの送付を依頼してくれているフレンドはいません。
		FACEBOOK_CHECK_ALL, // 一括チェック
		FACEBOOK_ACCEPT, // スタミナを受け取る
		FACEBOOK_CANT_ACCEPT_ALL, // スタミナを加算できません。\nチームにいるフレンドからのみ受け取ることが\*できます。
		FACEBOOK_NO_FRIEND_TO_GIFT, // スタミナを送付できるフレンドがいません。

		TITLE_STAMINA_STATION, // スタミナ受け取りステーション

		CONFIG_EFFECT_QUALITY,	// エフェクト画質

		CONFIG_EFFECT_LOW,	// 設定：エフェクトローポリ
		CONFIG_EFFECT_HIGH,	// 設定：エフェクトハイポリ

		CANT_SELL,	// 売ることが出来ない
		FAVORITE,	// 文言や装備や退職内のアイコンを使用
		SKILL_SLING,	// レンジスキル
		SKILL_LINK,	// 直線スキル

		SORT_KEY_KIND,	// ソート：種類


		COND_KEY_CAN_COMPO, // ソート条件「統合可能」
		COND_KEY_CAN_CREATE,	// ソート条件「作成可能」
		COND_KEY_COMPLETE,	// ソート条件「完成済」
		COND_KEY_UNCOMPLETE,	// ソート条件「未完」

		/// <summary>
		/// The MAXLEV key's comment does not describe it, so check the localized text.
		/// </summary>
		SELECTED_MAXLEV_EQUIP,	//最後の手

		// 覚醒パワーアップ
		AWAKE_POWERUP,	//覚醒パワーアップ キャパシティ増加

		// 引き継ぎ拡張
		ADVANCED_ERROR_NOTHING_ACCOUNT,	// アカウントが選択されていません。
		ADVANCED_ERROR_NOT_SELECTED_ACCOUNT,	//アカウントが見つかりませんでした。

		// セーヴＮＰＣデフォルト敗因コメント
		SAVENPC_DEFEAT_REASON,	//セーヴＮＰＣ　不明機能

		// 変身して形質を付け替えますか？
		MSG_CHANGE_ELEMENT_DECISION,	// 形質を変更

		// 形質を付け替えますかよろしいですか？
		MSG_CHANGE_ELEMENT_CONFIRM,	// 確認

		// 形質装備について
		ELEMENT_EQUIP_MSG,	// 形質装備

		// 形質統合について
		ELEMENT_COMPO_MSG,	// 形質統合

		// バディと助け合おう
		RESCUERLIST_MESSAGE,	// explain rescue

		// 助けて？・メッセージ無し
		FRIEND_NO_RESCUER_MESSAGE,	// rescue received none

		// 救助機の音
		RESCUE_HAS_COME,	// rescue has come sound

		//通信状態悪いです
		AREAPOINT_CONFIRMATION,	// 未知数
		/// <summary>
		/// The RECOVER_TICKET_ keys share a prefix but belong to different outcomes.
		/// </summary>
		RECOVER_TICKET_SUCCESS,	// おでかけ緊急救助ボタン
		RECOVER_TICKET_CANCOUNT,	// 救助機
		RECOVER_TICKET_CANNOT,	// 移動済
		RECOVER_TICKET_DATE_MSG,	// おでかけ緊急救助　誤差許容範囲警告

		//緊急救助リフレッシ確認ダイアログ
		CONFIRM_TICKET_REFRESH,	//同時実行可能クエスト数増加

		LACK_TICKET,	// 複数加入枠追加アイテム提供通知

		MSG_ROTATE_LOCK_IOS8,	//回転禁止 * iOS8
		LACK_STAMINA,	// スタミナ不足

		EVENTTOWER_RESULT_TAKEABREAK_DIALOG,	// クエスト側演出モード　#xx

		DAILYBONUS_GET,	// 承認工程
		CONFIRM_USE_CONSUMABLE,	// 消費アイテムダイアログ

		/// <summary>
		/// # and % here are part of the comment text. Nothing shows the code substituting them.
		/// </summary>
		EQUIP_PAGE,	// # 40%

		/// <summary>
		/// BONUS_RESULT_RANK and the _US key differ only in wording.
		/// </summary>
		BONUS_RESULT_RANK,	// 一度も倒れずに勝利 ( #30% )
		BONUS_RESULT_RANK_US,	// 一度にもキャラクターが倒れずに勝利 ( #30% )
		BONUS_RESULT_REWARD,	// クリスタルボーナス +30

		/// <summary>
		/// Because it is last, MAX_NUM equals the number of real keys, for example 0 through
		/// MAX_NUM - 1 when sizing or walking a table. It is a count, not a message. New keys
		/// belong above it so that it keeps counting them.
		/// </summary>
		MAX_NUM

	}
}

/*
 * Decides whether an error code is expected for a given API model type. A static constructor
 * builds a table from each model Type to its own predicate over ErrorCode. IsKnownError looks up
 * the caller's type and accepts a code if it is in a shared set of connection, maintenance and
 * forced-update codes, or if that type's predicate accepts it. Types missing from the table get
 * false for every code, shared ones included. IsHarmlessError is a separate check against one
 * fixed list that ignores the type. IsKnownError never consults it, and the table is filled once
 * before first use and only read afterward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds no instance state. All of its data is the one static table below, so callers need no setup
/// before calling either public method.
/// </summary>
public static class APIModelErrorDefinition
{
	/// <summary>
	/// Keyed by exact Type. Lookups use Type equality, so a subclass of a registered model does not
	/// match its parent's entry and is treated as unregistered. Each value answers whether one code
	/// counts as known for that type, and is only reached after the shared codes have been ruled
	/// out.
	/// </summary>
	private static readonly Dictionary<Type, Predicate<ErrorCode>> errorDefinitionDictionary;

	/// <summary>
	/// Returns true only when t is registered and the code passes the shared set or t's own
	/// predicate. For example, (typeof(ChangeEquipment), ERR_UNCONNECTED) is true through the
	/// shared set, even though ChangeEquipment's predicate does not list it.
	/// (typeof(GachaGetModel), ERR_SHOP_NO_ITEMS_AVAILABLE) is false because neither side accepts
	/// it.
	/// </summary>
	public static bool IsKnownError(Type t, ErrorCode errorCode)
	{
		// Registration is checked before the indexer below, so that lookup cannot throw
		// KeyNotFoundException. It also means an unregistered type reports false even for a
		// timeout or maintenance code. A null t makes ContainsKey throw ArgumentNullException.
		if (!APIModelErrorDefinition.errorDefinitionDictionary.ContainsKey(t))
		{
			// Reached for any type that was never added in the static constructor, whatever the
			// code.
			return false;
		}
		// The shared check comes first and short-circuits, so the type's predicate only runs for
		// codes outside the six shared ones. A true from either side is final.
		return APIModelErrorDefinition.CommonErrorDefinition(errorCode) || APIModelErrorDefinition.errorDefinitionDictionary[t](errorCode);
	}

	/// <summary>
	/// Codes treated as known for every registered type: the request timeout, the plain unconnected
	/// code, two Android-specific unconnected codes, maintenance and forced update.
	/// </summary>
	private static bool CommonErrorDefinition(ErrorCode errorCode)
	{
		// A plain equality chain. Adding a code here widens IsKnownError's answer for all
		// registered types at once, while types missing from the table still get false.
		return errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_UNCONNECTED_ANDROID_EOF_EXCEPTION || errorCode == ErrorCode.ERR_UNCONNECTED_ANDROID_FILE_NOT_FOUND_EXCEPTION || errorCode == ErrorCode.ERR_MAINTENANCE || errorCode == ErrorCode.ERR_UPDATE_FORCE;
	}

	/// <summary>
	/// Tests a code against a fixed list that ignores the model type. The list is mostly
	/// input-validation, account, password, invite-code, friend, serial, gold-limit and co-op lobby
	/// codes. It shares codes with several predicates, and ERR_UPDATE_FORCE is also in the shared
	/// set. Neither this method nor IsKnownError calls the other, so a code can be harmless yet
	/// unknown for a type, or known yet not harmless.
	/// </summary>
	public static bool IsHarmlessError(ErrorCode errorCode)
	{
		// For example, ERR_USER_CODE_NOT_FOUND returns true here for any caller.
		// ERR_USER_INVALID_NAME returns false here, though UserMyModel's predicate accepts it.
		// Codes in ResponseModel's list such as REGISTER_GOOGLE_ACCOUNT_CANNOT_CREATE_MSG are also
		// absent here.
		return errorCode == ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_EMAIL || errorCode == ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_PASSWORD || errorCode == ErrorCode.ERR_REGISTER_BANNED_USER || errorCode == ErrorCode.ERR_REGISTER_ALREADY_ADVANCED_USER || errorCode == ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_TOO_LONG_EMAIL || errorCode == ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_CONFIRM_PASSWORD || errorCode == ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_TOO_SHORT_PASSWORD || errorCode == ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_DIFFERENT_PASSWORD_CONFIRM_PASSWORD || errorCode == ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_SELECTED_SECRET_QUESTION_TYPE || errorCode == ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_SECRET_QUESTION_ANSWER || errorCode == ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_TOO_LONG_SECRET_QUESTION_ANSWER || errorCode == ErrorCode.REGISTER_GOOGLE_ACCOUNT_LOGIN_NOT_REGISTERED_GOOGLE_ACCOUNT_MSG || errorCode == ErrorCode.REGISTER_GOOGLE_ACCOUNT_LOGIN_GOOGLE_ACCOUNT_OR_PASSWORD_DIFFERENT_MSG || errorCode == ErrorCode.REGISTER_GOOGLE_ACCOUNT_LOGIN_NOT_SETTING_PASSWORD_MSG || errorCode == ErrorCode.REGISTER_SLINGSHOT_ACCOUNT_LOGIN_DIFFERENT_EMAIL_OR_PASSWORD_MSG || errorCode == ErrorCode.REGISTER_GOOGLE_ACCOUNT_CREATING_ALREADY_REGISTERED_MSG || errorCode == ErrorCode.REGISTER_SLINGSHOT_ACCOUNT_ALREADY_REGISTERED_EMAIL || errorCode == ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_NON_CURRENT_PASSWORD || errorCode == ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_NON_NEW_PASSWORD || errorCode == ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_NON_NEW_PASSWORD_CONFIRM || errorCode == ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_TOO_SHORT || errorCode == ErrorCode.ERR_ADVANCED_PASSWORD_CHARACTER_TYPE || errorCode == ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_DIFFERENT_NEW_PASSWORD_CONFIRM || errorCode == ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_EQUAL_CURRENT_PASSWORD || errorCode == ErrorCode.ERR_ADVANCED_GOOGLE_ACCOUNT_NON_PASSWORD || errorCode == ErrorCode.ERR_ADVANCED_ACCOUNT_NON_PASSWORD_CONFIRM || errorCode == ErrorCode.ERR_ADVANCED_ACCOUNT_CHANGE_PASSWORD_TOO_SHORT || errorCode == ErrorCode.ERR_ADVANCED_ACCOUNT__PASSWORD_CHARACTER_TYPE || errorCode == ErrorCode.ERR_ADVANCED_ACCOUNT__PASSWORD_CONFIRM_DIFFERENT || errorCode == ErrorCode.ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_INPUTED_SECRET_ANSWER || errorCode == ErrorCode.ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_SELECTED || errorCode == ErrorCode.ERR_ADVANCED_CHANGE_SECRET_QUESTION_TOO_LONG || errorCode == ErrorCode.ERR_ADVANCED_GOOGLE_ACCOUNT_CHANGE_PASSWORD_TOO_SHORT || errorCode == ErrorCode.ERR_ADVANCED_GOOGLE_ACCOUNT_NON_PASSWORD_CONFIRM || errorCode == ErrorCode.ERR_ADVANCED_GOOGLE_ACCOUNT_PASSWORD_CHARACTER_TYPE || errorCode == ErrorCode.ERR_ADVANCED_GOOGLE_ACCOUNT_PASSWORD_CONFIRM_DIFFERENT || errorCode == ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_DIFFERENT_PASSWORD || errorCode == ErrorCode.ERR_USER_OVER_APPEAL_COMMENT || errorCode == ErrorCode.ERR_USER_CODE_IS_TOO_SHORT || errorCode == ErrorCode.ERR_USER_CODE_IS_TOO_LONG || errorCode == ErrorCode.ERR_USER_CODE_ALREADY_USED_CODE || errorCode == ErrorCode.ERR_USER_CODE_NOT_FOUND || errorCode == ErrorCode.ERR_USER_APPEAL_COMMENT_HAS_INVALID_CHARACTERS || errorCode == ErrorCode.ERR_USER_AGE_INVALID_PARAMETER || errorCode == ErrorCode.ERR_USERSETTING_EMPTY_PASSWORD || errorCode == ErrorCode.ERR_USERSETTING_INVALID_PASSWORD || errorCode == ErrorCode.ERR_USERSETTING_NOT_SAME_PASSWORD || errorCode == ErrorCode.ERR_USERSETTING_INPUT_CURRENT_PASSWORD || errorCode == ErrorCode.ERR_USERSETTING_NOT_SAME_CURRENT_PASSWORD || errorCode == ErrorCode.ERR_USERSETTING_INPUT_PASSWORD || errorCode == ErrorCode.ERR_COOP_FIND_ALREADY_CANCELED || errorCode == ErrorCode.ERR_COOP_FIND_ALREADY_BATTLE_WITH_OTHER || errorCode == ErrorCode.ERR_COOP_FIND_ALREADY_BATTLE_WITH_YOU || errorCode == ErrorCode.ERR_COOP_FIND_NOT_MATCHING_APV || errorCode == ErrorCode.ERR_COOP_FIND_NOT_WITH_FRIEND_LOBBY || errorCode == ErrorCode.ERR_COOP_CREATE_WITH_FRIEND_NOT_LATEST_VERSION || errorCode == ErrorCode.ERR_FRIEND_OVER_FOLLOW_COUNT || errorCode == ErrorCode.FRIEND_CANNOT_FOLLOW_OVER_FOLLOWER || errorCode == ErrorCode.ERR_FRIEND_NOT_EXIST_INVITE_CODE || errorCode == ErrorCode.ERR_SERIAL_EMPTY_CODE || errorCode == ErrorCode.SERIAL_NOT_INPUT_PERIOD || errorCode == ErrorCode.SERIAL_CODE_IS_INVALID || errorCode == ErrorCode.SERIAL_CODE_IS_ALREADY_USED || errorCode == ErrorCode.ERR_GOLD_OVER_LIMIT_OF_CHARGE || errorCode == ErrorCode.ERR_GOLD_OVER_LIMITTER_OVERUSE || errorCode == ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY || errorCode == ErrorCode.ERR_COOP_PLAYING || errorCode == ErrorCode.ERR_COOP_NOT_CLEARED_ENOUGH_TUTORIAL || errorCode == ErrorCode.ERR_COOP_INVALID_TOKEN_TIME_OUT || errorCode == ErrorCode.ERR_UPDATE_FORCE || errorCode == ErrorCode.ERR_CHARA_NAME_TOO_LONG || errorCode == ErrorCode.ERR_MESSAGE_BODY_TOO_LONG || errorCode == ErrorCode.ERR_COOP_APPLY_ERR_ALREADY_PLAYING || errorCode == ErrorCode.ERR_COOP_CHECK_LACK_ACTION || errorCode == ErrorCode.ERR_COOP_SERVERS_MAINTENANCE || errorCode == ErrorCode.ERR_COOP_FIND_MY_LOBBY || errorCode == ErrorCode.ERR_COOP_CONTINUE_NOT_OWNER || errorCode == ErrorCode.ERR_SHOP_ALREADY_ENDED;
	}

	/// <summary>
	/// Runs once, before the first call to either public method, so IsKnownError always sees the
	/// full table. Dictionary.Add throws ArgumentException on a repeated key. Registering one type
	/// twice would make this constructor throw, and every later use of the class would then throw
	/// TypeInitializationException.
	/// </summary>
	static APIModelErrorDefinition()
	{
		// Filled as a local and stored in the readonly field only at the end, once every entry has
		// been added.
		Dictionary<Type, Predicate<ErrorCode>> dictionary = new Dictionary<Type, Predicate<ErrorCode>>();
		// Accepts character name, face and equipment codes, ERR_GOLD_LACK_GOLD, and two
		// user-profile codes for an invalid name and eye value.
		dictionary.Add(typeof(ChangeAvaterModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_CHARA_NAME_TOO_LONG:
			case ErrorCode.ERR_CHARA_INVALID_FACE_VALUE:
			case ErrorCode.ERR_CHARA_NOT_OWN_CHARA:
			case ErrorCode.ERR_CHARA_INVALID_EQUIPMENT_POSITION:
			case ErrorCode.ERR_CHARA_EQUIPMENT_COST_OVER:
			case ErrorCode.ERR_CHARA_NOT_OWN_EQUIPMENT:
			case ErrorCode.ERR_CHARA_INVALID_EQUIPMENT_GENDER:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
			case ErrorCode.ERR_GOLD_LACK_GOLD:
			case ErrorCode.ERR_USER_INVALID_NAME:
			case ErrorCode.ERR_USER_INVALID_EYE_VALUE:
				return true;
			}
			// Any code not listed falls through to false, even if another type's predicate or
			// IsHarmlessError accepts it.
			return false;
		});
		// Accepts composition failures: lack of money, too few materials, equipment that cannot
		// evolve, a base not found or not owned, and ERR_EQUIPMENT_COMPO_ALREADY.
		dictionary.Add(typeof(CompoModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_EQUIPMENT_COMPO_LACK_MONEY || errorCode == ErrorCode.ERR_EQUIPMENT_COMPO_MATERIAL_NOT_ENOUGH || errorCode == ErrorCode.ERR_EQUIPMENT_COMPO_CANNOT_EVOLVE_EQUIPMENT || errorCode == ErrorCode.ERR_EQUIPMENT_COMPO_BASE_IS_NOT_FOUND || errorCode == ErrorCode.ERR_EQUIPMENT_COMPO_BASE_IS_NOT_OWN_BASE || errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_EQUIPMENT_COMPO_ALREADY)
			{
				return true;
			}
			return false;
		});
		// Mixes quest codes (lack of gold, missing quest data) with co-op continue codes for not
		// being in battle or not being the owner. It also accepts ERR_COOP_SEARCH_NOT_FOUND_LOBBY.
		dictionary.Add(typeof(ContinueResultModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_QUEST_LACK_GOLD || errorCode == ErrorCode.ERR_QUEST_NOT_EXIST_QUEST_DATA || errorCode == ErrorCode.ERR_COOP_CONTINUE_CAN_NOT_CONTINUE_IN_NOT_BATTLE || errorCode == ErrorCode.ERR_COOP_CONTINUE_NOT_OWNER || errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY)
			{
				return true;
			}
			return false;
		});
		// Accepts co-op search outcomes: an already-canceled search, already being in a battle, an
		// APV mismatch, a missing lobby, finding one's own lobby, and too little tutorial
		// progress.
		dictionary.Add(typeof(CoopFindModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_COOP_FIND_ALREADY_CANCELED:
			case ErrorCode.ERR_COOP_FIND_ALREADY_BATTLE_WITH_OTHER:
			case ErrorCode.ERR_COOP_FIND_ALREADY_BATTLE_WITH_YOU:
			case ErrorCode.ERR_COOP_FIND_NOT_MATCHING_APV:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
			case ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY:
			case ErrorCode.ERR_COOP_FIND_MY_LOBBY:
			case ErrorCode.ERR_COOP_NOT_CLEARED_ENOUGH_TUTORIAL:
				return true;
			}
			return false;
		});
		// Apart from the two connection codes, its only code is ERR_COOP_SEARCH_NOT_FOUND_LOBBY.
		// UserLobbyCharasModel's predicate accepts the same three codes.
		dictionary.Add(typeof(CoopNodeGetModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY)
			{
				return true;
			}
			return false;
		});
		// Accepts reduce failures for equipment that does not exist, was already reduced, or is
		// attached to a character, plus ERR_EQUIPMENT_NOT_OWN.
		dictionary.Add(typeof(EquipmentReduceModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_EQUIPMENT_REDUCE_NOT_EXIST:
			case ErrorCode.ERR_EQUIPMENT_REDUCE_ALREADY:
			case ErrorCode.ERR_EQUIPMENT_REDUCE_CHARA_ATTACHED:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
			case ErrorCode.ERR_EQUIPMENT_NOT_OWN:
				return true;
			}
			return false;
		});
		// Overlaps CompoModel's list. It adds ERR_EQUIPMENT_COMPO_NOT_MAX_LEVEL and does not
		// include ERR_EQUIPMENT_COMPO_ALREADY.
		dictionary.Add(typeof(EvolveModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_EQUIPMENT_COMPO_BASE_IS_NOT_FOUND:
			case ErrorCode.ERR_EQUIPMENT_COMPO_BASE_IS_NOT_OWN_BASE:
			case ErrorCode.ERR_EQUIPMENT_COMPO_LACK_MONEY:
			case ErrorCode.ERR_EQUIPMENT_COMPO_NOT_MAX_LEVEL:
			case ErrorCode.ERR_EQUIPMENT_COMPO_MATERIAL_NOT_ENOUGH:
			case ErrorCode.ERR_EQUIPMENT_COMPO_CANNOT_EVOLVE_EQUIPMENT:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Accepts the same four gold codes as GoldUseModel's predicate. The two are separate
		// delegates, so editing one list leaves the other unchanged.
		dictionary.Add(typeof(ExtendBoxModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_GOLD_LACK_GOLD:
			case ErrorCode.ERR_GOLD_ALREADY_FULL_ACTION:
			case ErrorCode.ERR_GOLD_BOX_IS_MAX:
			case ErrorCode.ERR_GOLD_ALREADY_ENOUGH_ACTION:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Accepts an empty or unknown invite code and an attempt to follow oneself.
		dictionary.Add(typeof(FriendSearchModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_FRIEND_EMPTY_CODE || errorCode == ErrorCode.ERR_FRIEND_NOT_EXIST_INVITE_CODE || errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_FRIEND_CANNOT_FOLLOW_MYSELF)
			{
				return true;
			}
			return false;
		});
		// Accepts the same five follow codes as FollowModel, plus the two connection codes.
		dictionary.Add(typeof(FriendsModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_FRIEND_CANNOT_FOLLOW_MYSELF:
			case ErrorCode.ERR_FRIEND_NOT_EXIST_USER:
			case ErrorCode.ERR_FRIEND_ALREADY_FOLLOW:
			case ErrorCode.ERR_FRIEND_OVER_FOLLOW_COUNT:
			case ErrorCode.FRIEND_CANNOT_FOLLOW_OVER_FOLLOWER:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Accepts an invalid gacha token, lack of gold or the other draw resource, and a full box.
		dictionary.Add(typeof(GachaDrawModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_GACHA_INVALID_TOKEN:
			case ErrorCode.ERR_GACHA_DRAW_LACK_GOLD:
			case ErrorCode.ERR_GACHA_DRAW_LACK_MATE:
			case ErrorCode.ERR_GACHA_BOX_OVERFLOW:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Identical in content to ExtendBoxModel's predicate.
		dictionary.Add(typeof(GoldUseModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_GOLD_LACK_GOLD:
			case ErrorCode.ERR_GOLD_ALREADY_FULL_ACTION:
			case ErrorCode.ERR_GOLD_BOX_IS_MAX:
			case ErrorCode.ERR_GOLD_ALREADY_ENOUGH_ACTION:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Accepts invite-code registration failures: an existing code, a code too short or too
		// long, disallowed characters, or a code already used.
		dictionary.Add(typeof(InviteCodeModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_USER_ALREADY_EXIST_INVITE_CODE:
			case ErrorCode.ERR_USER_CODE_IS_TOO_SHORT:
			case ErrorCode.ERR_USER_CODE_IS_TOO_LONG:
			case ErrorCode.ERR_USER_CODE_HAS_CANNOT_USE_CHARACTER:
			case ErrorCode.ERR_USER_CODE_ALREADY_USED_CODE:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Accepts sell failures for items that are missing, too few, or already sold.
		dictionary.Add(typeof(ItemSellModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_ITEM_NOT_ENOUGH:
			case ErrorCode.ERR_ITEM_NOT_EXIST:
			case ErrorCode.ERR_ITEM_SELL_ALREADY:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Every code listed here is also in the shared set. So for LoginModel, IsKnownError
		// returns true for exactly the six shared codes and false for everything else.
		dictionary.Add(typeof(LoginModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_MAINTENANCE:
			case ErrorCode.ERR_UPDATE_FORCE:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Accepts a message body that is too long, a missing recipient, a banned word, and
		// ERR_USER_INVALID_NAME.
		dictionary.Add(typeof(MessageListModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_MESSAGE_BODY_TOO_LONG || errorCode == ErrorCode.ERR_MESSAGE_NOT_TO_USER || errorCode == ErrorCode.ERR_MESSAGE_NG_WORD || errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_USER_INVALID_NAME)
			{
				return true;
			}
			return false;
		});
		// Accepts a present that does not exist, belongs to someone else, or was already accepted.
		dictionary.Add(typeof(PresentAcceptResultModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_PRESENT_NOT_EXIST_PRESENT:
			case ErrorCode.ERR_PRESENT_NOT_MY_PRESENT:
			case ErrorCode.ERR_PRESENT_ALREADY_PRESENT:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Accepts missing quest data, missing or unsupported result parameters, and
		// ERR_COOP_SEARCH_NOT_FOUND_LOBBY.
		dictionary.Add(typeof(QuestResultModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_QUEST_NOT_EXIST_QUEST_DATA || errorCode == ErrorCode.ERR_QUEST_NO_RESULT_PARAM || errorCode == ErrorCode.ERR_QUEST_NOT_SUPPORT_PARAM || errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY)
			{
				return true;
			}
			return false;
		});
		// The longest per-type list. It covers account registration, Google and account login,
		// password and secret-question change codes, and ERR_USER_AGE_INVALID_PARAMETER. It
		// overlaps IsHarmlessError heavily, but the two lists differ.
		dictionary.Add(typeof(ResponseModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_EMAIL:
			case ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_PASSWORD:
			case ErrorCode.ERR_REGISTER_BANNED_USER:
			case ErrorCode.ERR_REGISTER_ALREADY_ADVANCED_USER:
			case ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_TOO_LONG_EMAIL:
			case ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_CONFIRM_PASSWORD:
			case ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_TOO_SHORT_PASSWORD:
			case ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_DIFFERENT_PASSWORD_CONFIRM_PASSWORD:
			case ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_SELECTED_SECRET_QUESTION_TYPE:
			case ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_NOT_INPUT_SECRET_QUESTION_ANSWER:
			case ErrorCode.ERR_REGISTER_SLINGSHOT_ACCOUNT_TOO_LONG_SECRET_QUESTION_ANSWER:
			case ErrorCode.REGISTER_GOOGLE_ACCOUNT_CANNOT_CREATE_MSG:
			case ErrorCode.REGISTER_GOOGLE_ACCOUNT_CANNOT_VALID_MSG:
			case ErrorCode.REGISTER_GOOGLE_ACCOUNT_EMPTY_DEVICEID_MSG:
			case ErrorCode.REGISTER_GOOGLE_ACCOUNT_LOGIN_NOT_REGISTERED_GOOGLE_ACCOUNT_MSG:
			case ErrorCode.REGISTER_GOOGLE_ACCOUNT_LOGIN_GOOGLE_ACCOUNT_OR_PASSWORD_DIFFERENT_MSG:
			case ErrorCode.REGISTER_SLINGSHOT_ACCOUNT_LOGIN_DIFFERENT_EMAIL_OR_PASSWORD_MSG:
			case ErrorCode.REGISTER_SLINGSHOT_ACCOUNT_ALREADY_REGISTERED_EMAIL:
			case ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_NON_CURRENT_PASSWORD:
			case ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_NON_NEW_PASSWORD:
			case ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_NON_NEW_PASSWORD_CONFIRM:
			case ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_TOO_SHORT:
			case ErrorCode.ERR_ADVANCED_PASSWORD_CHARACTER_TYPE:
			case ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_DIFFERENT_NEW_PASSWORD_CONFIRM:
			case ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_EQUAL_CURRENT_PASSWORD:
			case ErrorCode.ERR_ADVANCED_GOOGLE_ACCOUNT_NON_PASSWORD:
			case ErrorCode.ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_INPUTED_SECRET_ANSWER:
			case ErrorCode.ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_SELECTED:
			case ErrorCode.ERR_ADVANCED_CHANGE_SECRET_QUESTION_TOO_LONG:
			case ErrorCode.ERR_ADVANCED_GOOGLE_ACCOUNT_CHANGE_PASSWORD_TOO_SHORT:
			case ErrorCode.ERR_ADVANCED_GOOGLE_ACCOUNT_NON_PASSWORD_CONFIRM:
			case ErrorCode.ERR_ADVANCED_GOOGLE_ACCOUNT_PASSWORD_CHARACTER_TYPE:
			case ErrorCode.ERR_ADVANCED_GOOGLE_ACCOUNT_PASSWORD_CONFIRM_DIFFERENT:
			case ErrorCode.ERR_ADVANCED_CHANGE_PASSWORD_DIFFERENT_PASSWORD:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
			case ErrorCode.ERR_USER_AGE_INVALID_PARAMETER:
				return true;
			}
			return false;
		});
		// Accepts FollowModel's five codes plus ERR_FRIEND_NOT_FOLLOW and four achievement codes
		// for an empty parameter, empty data, an already uploaded achievement, and reward data.
		dictionary.Add(typeof(ResultOnlyModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_FRIEND_CANNOT_FOLLOW_MYSELF:
			case ErrorCode.ERR_FRIEND_NOT_EXIST_USER:
			case ErrorCode.ERR_FRIEND_ALREADY_FOLLOW:
			case ErrorCode.ERR_FRIEND_OVER_FOLLOW_COUNT:
			case ErrorCode.ERR_FRIEND_NOT_FOLLOW:
			case ErrorCode.FRIEND_CANNOT_FOLLOW_OVER_FOLLOWER:
			case ErrorCode.ERR_ACHIEVEMENT_EMPTY_PARAM:
			case ErrorCode.ERR_ACHIEVEMENT_EMPTY_DATA:
			case ErrorCode.ERR_ACHIEVEMENT_ALREADY_UPLOADED:
			case ErrorCode.ERR_ACHIEVEMENT_REWARD_DATA:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Accepts nine serial and connection codes. ERR_SERIAL_EMPTY_ID, SERIAL_INPUT_LOCK and
		// ERR_SERIAL_REWARD_DATA are known here but are not in IsHarmlessError's list.
		dictionary.Add(typeof(SerialsModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_SERIAL_EMPTY_ID || errorCode == ErrorCode.ERR_SERIAL_EMPTY_CODE || errorCode == ErrorCode.SERIAL_NOT_INPUT_PERIOD || errorCode == ErrorCode.SERIAL_INPUT_LOCK || errorCode == ErrorCode.SERIAL_CODE_IS_INVALID || errorCode == ErrorCode.SERIAL_CODE_IS_ALREADY_USED || errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_SERIAL_REWARD_DATA)
			{
				return true;
			}
			return false;
		});
		// Accepts quest start failures (closed quest, full box, old app version, missing or
		// unplayable quest, lack of action) and co-op checks for not applied, lack of action,
		// missing lobby, and already playing.
		dictionary.Add(typeof(UserBattleModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_QUEST_ALREADY_CLOSE_QUEST || errorCode == ErrorCode.ERR_QUEST_BOX_OVERFLOW || errorCode == ErrorCode.ERR_QUEST_APK_VERSION_OLD || errorCode == ErrorCode.ERR_QUEST_NOT_EXIST || errorCode == ErrorCode.ERR_QUEST_CANNOT_PLAY_QUEST || errorCode == ErrorCode.ERR_QUEST_LACK_ACTION || errorCode == ErrorCode.ERR_COOP_CHECK_NOT_APPLIED || errorCode == ErrorCode.ERR_COOP_CHECK_LACK_ACTION || errorCode == ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY || errorCode == ErrorCode.ERR_COOP_PLAYING || errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED)
			{
				return true;
			}
			return false;
		});
		// The only predicate that accepts ERR_COOP_CHECK_LACK_TICKET. It also accepts
		// ERR_QUEST_LACK_ACTION alongside the co-op apply and check codes.
		dictionary.Add(typeof(UserLobbyApplyModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_COOP_APPLY_ERR_MY:
			case ErrorCode.ERR_COOP_APPLY_ERR_ALREADY_PLAYING:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
			case ErrorCode.ERR_QUEST_LACK_ACTION:
			case ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY:
			case ErrorCode.ERR_COOP_CHECK_LACK_ACTION:
			case ErrorCode.ERR_COOP_CHECK_LACK_TICKET:
				return true;
			}
			return false;
		});
		// Same three codes as CoopNodeGetModel's predicate.
		dictionary.Add(typeof(UserLobbyCharasModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY)
			{
				return true;
			}
			return false;
		});
		// Adds ERR_COOP_CANCEL_CAN_NOT_CANCEL_OWNER to the connection and missing-lobby codes.
		dictionary.Add(typeof(UserLobbyGuestCancelModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY || errorCode == ErrorCode.ERR_COOP_CANCEL_CAN_NOT_CANCEL_OWNER)
			{
				return true;
			}
			return false;
		});
		// Adds ERR_COOP_CHECK_LACK_ACTION to the connection and missing-lobby codes.
		dictionary.Add(typeof(UserLobbyListModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY || errorCode == ErrorCode.ERR_COOP_CHECK_LACK_ACTION)
			{
				return true;
			}
			return false;
		});
		// Compared with UserLobbyApplyModel, it adds
		// ERR_COOP_CREATE_WITH_FRIEND_NOT_LATEST_VERSION and leaves out ERR_QUEST_LACK_ACTION and
		// ERR_COOP_CHECK_LACK_TICKET.
		dictionary.Add(typeof(UserLobbyModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_COOP_APPLY_ERR_MY:
			case ErrorCode.ERR_COOP_APPLY_ERR_ALREADY_PLAYING:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
			case ErrorCode.ERR_COOP_SEARCH_NOT_FOUND_LOBBY:
			case ErrorCode.ERR_COOP_CHECK_LACK_ACTION:
			case ErrorCode.ERR_COOP_CREATE_WITH_FRIEND_NOT_LATEST_VERSION:
				return true;
			}
			return false;
		});
		// Accepts user registration and profile codes: empty device id, invalid name, face or
		// starting weapon, already registered, appeal comment too long or with invalid characters,
		// and user code already used or not found.
		dictionary.Add(typeof(UserMyModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_USER_EMPTY_DEVICE_ID:
			case ErrorCode.ERR_USER_INVALID_NAME:
			case ErrorCode.ERR_USER_ALREADY_REGISTRY:
			case ErrorCode.ERR_USER_OVER_APPEAL_COMMENT:
			case ErrorCode.ERR_USER_INVALID_FACE_VALUE:
			case ErrorCode.ERR_USER_INVALID_INIT_WEAPON_VALUE:
			case ErrorCode.ERR_USER_CODE_ALREADY_USED_CODE:
			case ErrorCode.ERR_USER_CODE_NOT_FOUND:
			case ErrorCode.ERR_USER_APPEAL_COMMENT_HAS_INVALID_CHARACTERS:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Its six USERSETTING codes are the same six that IsHarmlessError lists.
		dictionary.Add(typeof(UserSettingModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_USERSETTING_EMPTY_PASSWORD:
			case ErrorCode.ERR_USERSETTING_INVALID_PASSWORD:
			case ErrorCode.ERR_USERSETTING_NOT_SAME_PASSWORD:
			case ErrorCode.ERR_USERSETTING_INPUT_CURRENT_PASSWORD:
			case ErrorCode.ERR_USERSETTING_NOT_SAME_CURRENT_PASSWORD:
			case ErrorCode.ERR_USERSETTING_INPUT_PASSWORD:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Lists no connection codes, yet a timeout or disconnect still counts as known, because
		// IsKnownError checks the shared set first. Its five character codes are a subset of
		// ChangeAvaterModel's.
		dictionary.Add(typeof(ChangeEquipment), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_CHARA_NOT_OWN_CHARA || errorCode == ErrorCode.ERR_CHARA_INVALID_EQUIPMENT_POSITION || errorCode == ErrorCode.ERR_CHARA_EQUIPMENT_COST_OVER || errorCode == ErrorCode.ERR_CHARA_NOT_OWN_EQUIPMENT || errorCode == ErrorCode.ERR_CHARA_INVALID_EQUIPMENT_GENDER)
			{
				return true;
			}
			return false;
		});
		// Accepts purchase checks for an invalid safety-lock password, charging not being enabled,
		// and two charge-limit codes.
		dictionary.Add(typeof(CanPurchaseModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_GOLD_SAFETY_LOCK_PASSWORD_IS_NOT_VALID || errorCode == ErrorCode.ERR_GOLD_CHARGE_IS_NOT_ENABLED || errorCode == ErrorCode.ERR_GOLD_OVER_LIMIT_OF_CHARGE || errorCode == ErrorCode.ERR_GOLD_OVER_LIMITTER_OVERUSE)
			{
				return true;
			}
			return false;
		});
		// Uses a default arm instead of falling out of the switch, with the same result: false for
		// any unlisted code.
		dictionary.Add(typeof(FollowModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_FRIEND_CANNOT_FOLLOW_MYSELF:
			case ErrorCode.ERR_FRIEND_NOT_EXIST_USER:
			case ErrorCode.ERR_FRIEND_ALREADY_FOLLOW:
			case ErrorCode.ERR_FRIEND_OVER_FOLLOW_COUNT:
			case ErrorCode.FRIEND_CANNOT_FOLLOW_OVER_FOLLOWER:
				return true;
			default:
				return false;
			}
		});
		// Accepts only a missing user and not currently following.
		dictionary.Add(typeof(UnfollowModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_FRIEND_NOT_EXIST_USER:
			case ErrorCode.ERR_FRIEND_NOT_FOLLOW:
				return true;
			}
			return false;
		});
		// Accepts a single code, so for this type IsKnownError is true only for
		// ERR_SHOP_NO_ITEMS_AVAILABLE and the six shared codes.
		dictionary.Add(typeof(GachaItemsModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_SHOP_NO_ITEMS_AVAILABLE)
			{
				return true;
			}
			return false;
		});
		// Its one code, ERR_SHOP_ALREADY_ENDED, is also in IsHarmlessError's list.
		dictionary.Add(typeof(GachaGetModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_SHOP_ALREADY_ENDED)
			{
				return true;
			}
			return false;
		});
		// Accepts thirteen element-equipment codes covering missing parameters, base equipment,
		// slots, element pieces and deletion. It lists no connection codes.
		dictionary.Add(typeof(ElementEquipResultModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_PARAM_NOTHING_USER_EQUIPMENT_ID:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_PARAM_NOTHING_ELEMENT_ID:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_BASE_EQUIPMENT_IS_NOT_FOUND:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_BASE_IS_NOT_OWN_BASE:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_SLOT_NOTHING:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_SLOT_INDEX_NOTHING:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_SET_ELEMENT_NOTHING:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_SET_ELEMENT_PIECES_NOTHING:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_SET_ELEMENT_PIECES_OVER_SIZE:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_NOT_SET_ELEMENT:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_ELEMENT_NOT_NOTHING:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_ELEMENT_NOT_ENOUGH:
			case ErrorCode.ERR_ELEMENT_EQUIPMENT_DELETE_ELEMENT_NOT_EXIST:
				return true;
			}
			return false;
		});
		// Accepts five element-evolve codes: missing id or element, lack of money, and materials
		// not held or not enough.
		dictionary.Add(typeof(ElementEvolveResultModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_ELEMENT_EVOLVE_PARAM_NOTHING_ELEMENT_ID:
			case ErrorCode.ERR_ELEMENT_EVOLVE_ELEMENT_NOTHING:
			case ErrorCode.ERR_ELEMENT_EVOLVE_LACK_MONEY:
			case ErrorCode.ERR_ELEMENT_EVOLVE_MATERIAL_NOT_HAVE:
			case ErrorCode.ERR_ELEMENT_EVOLVE_MATERIAL_NOT_ENOUGH:
				return true;
			}
			return false;
		});
		// Lists only codes already in the shared set, so for this type known means exactly the six
		// shared codes. FriendStatusModel and EquipmentShowDetailModel behave the same way.
		dictionary.Add(typeof(EquipmentFavoriteModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Accepts four mutual-invite codes: an empty request parameter, a target user on a lower
		// version, and a target on the other mobile platform.
		dictionary.Add(typeof(CoopInviteModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_MUTUAL_INVITE_REQ_PARAM_EMPTY:
			case ErrorCode.ERR_MUTUAL_INVITE_TO_USER_LOW_VERSION:
			case ErrorCode.ERR_MUTUAL_INVITE_TO_USER_NOT_MATCHING_ANDROID:
			case ErrorCode.ERR_MUTUAL_INVITE_TO_USER_NOT_MATCHING_IOS:
				return true;
			}
			return false;
		});
		dictionary.Add(typeof(FriendStatusModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		dictionary.Add(typeof(EquipmentShowDetailModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// This predicate and the next four Facebook ones are identical separate delegates. Each
		// adds ERR_USER_EMPTY_FACEBOOK_ACCOUNT to the connection codes, so a change to one does
		// not reach the others.
		dictionary.Add(typeof(FacebookLoginModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_USER_EMPTY_FACEBOOK_ACCOUNT)
			{
				return true;
			}
			return false;
		});
		dictionary.Add(typeof(FacebookPresentModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_USER_EMPTY_FACEBOOK_ACCOUNT)
			{
				return true;
			}
			return false;
		});
		dictionary.Add(typeof(FacebookListModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_USER_EMPTY_FACEBOOK_ACCOUNT)
			{
				return true;
			}
			return false;
		});
		dictionary.Add(typeof(FacebookAcceptModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_USER_EMPTY_FACEBOOK_ACCOUNT)
			{
				return true;
			}
			return false;
		});
		dictionary.Add(typeof(FacebookRequestModel), delegate(ErrorCode errorCode)
		{
			if (errorCode == ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT || errorCode == ErrorCode.ERR_UNCONNECTED || errorCode == ErrorCode.ERR_USER_EMPTY_FACEBOOK_ACCOUNT)
			{
				return true;
			}
			return false;
		});
		// Accepts consumable-use failures: no recovery item, too few items, no user recovery item,
		// already used, and action already full.
		dictionary.Add(typeof(ConsumableUseModel), delegate(ErrorCode errorCode)
		{
			switch (errorCode)
			{
			case ErrorCode.ERR_CONSUMABLE_USE_NOTHING_RECOVERY_ITEM:
			case ErrorCode.ERR_CONSUMABLE_USE_ITEM_NOT_ENOUGH:
			case ErrorCode.ERR_CONSUMABLE_USE_NOTHING_USER_RECOVERY_ITEM:
			case ErrorCode.ERR_CONSUMABLE_USE_ALREADY:
			case ErrorCode.ERR_CONSUMABLE_USE_ALREADY_FULL_ACTION:
			case ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT:
			case ErrorCode.ERR_UNCONNECTED:
				return true;
			}
			return false;
		});
		// Stored last, so the field never refers to a partly filled table.
		APIModelErrorDefinition.errorDefinitionDictionary = dictionary;
	}
}

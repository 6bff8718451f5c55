/*
 * Serializable data for a scripted talk sequence: a header of speaking characters, common events
 * holding background and sound settings, and an ordered list of events. Character names and talk
 * messages are kept per language in four-element arrays indexed by the Language enum. Reads use
 * the cached language while logging in and the system language otherwise. Each TalkEvent carries a
 * parameter block for every kind of step, and its Type says which one applies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TalkEventParam : DataClassBase
{
	[SerializeField]
	TalkHeader m_Header = new TalkHeader();

    [SerializeField]
    List<CommonEvent> m_CommonEventArray = new List<CommonEvent>();

	[SerializeField]
	List<TalkEvent>	m_EventArray = new List<TalkEvent>();

	public TalkHeader Header
	{
		set { m_Header = value; }
		get { return m_Header; }
	}
    
    public List<CommonEvent> CommonEventArray
    {
        set { m_CommonEventArray = value; }
        get { return m_CommonEventArray; }
    }

	public List<TalkEvent> EventArray
	{
		set { m_EventArray = value; }
		get { return m_EventArray; }
	}

    [Serializable]
    public class CommonEvent
    {
        /// <summary>
        /// Default for all three sound keys.
        /// </summary>
        public static readonly string ERROR_SOUND_KEY = "ERROR";

        [SerializeField]
        string m_Bg = string.Empty;

        [SerializeField]
        string m_BGM = ERROR_SOUND_KEY;

        [SerializeField]
        string m_StartSE = ERROR_SOUND_KEY;

        [SerializeField]
        string m_EndSE = ERROR_SOUND_KEY;

        public string Bg
        {
            set { m_Bg = value; }
            get { return m_Bg; }
        }

        public void SetBGMString(string bgm)
        {
            this.m_BGM = bgm;
        }

        public BGMClips BGM
        {
            // Enum.Parse throws ArgumentException when the stored string names no BGMClips member,
            // so the default key parses only if the enum has a member of that name. SetBGMString
            // stores any string without checking it.
            get { return (BGMClips)System.Enum.Parse(typeof(BGMClips), this.m_BGM); }
            set { this.m_BGM = value.ToString(); }
        }

        public string StartSE
        {
            set { m_StartSE = value; }
            get { return m_StartSE; }
        }

        public string EndSE
        {
            set { m_EndSE = value; }
            get { return m_EndSE; }
        }
    }

	[Serializable]
	public class TalkHeader
	{
		[SerializeField]
		List<CharacterInfo> m_Characters = new List<CharacterInfo>();

		public List<CharacterInfo> Characters
		{
			set { m_Characters = value; }
			get { return m_Characters; }
		}

		[Serializable]
		public class CharacterInfo
		{
			[SerializeField]
			string m_TexturePath;

			/// <summary>
			/// Indexed by (int)Language, so that value must be 0 to 3.
			/// </summary>
			[SerializeField]
			string[] m_Name = new string[4];

			public void SetString(Language lang, string name)
			{
				// Writes one language slot; a Language value outside 0 to 3 throws
				// IndexOutOfRangeException.
				m_Name[(int)lang] = name;
			}

			public string Name
			{
				get
				{
					// While logging in, the cached language setting is used; otherwise the system
					// language is used.
					if( Singleton<LoginManager>.I.IsLogining)
					{
						return m_Name[(int)Singleton<LocalCacheManager>.I.Language];
					}
					else {
						return m_Name[(int)Singleton<LocalizationManager>.I.GetSystemLanguage()];
					}
				}
			}

			public string TexturePath
			{
				set { m_TexturePath = value; }
				get { return m_TexturePath; }
			}
		}
	}

	/// <summary>
	/// One step of the talk sequence; the serialized Type chooses whether Talk, Item or Wait
	/// applies. Each block starts with its own instance, so an unused one is not null unless a
	/// setter stored null.
	/// </summary>
	[Serializable]
	public class TalkEvent
	{
		public enum EVENT_TYPE
		{
			TALK,
			ITEM,
            REGISTER_USER  ,
            WEAPON_SELECT,
            CHARA_MAKE,
            SOUND_DL ,
			/// <summary>
			/// Last member, so its value equals the number of kinds above it.
			/// </summary>
			MAX_NUM,
		};

		[SerializeField]
		EVENT_TYPE m_Type;

		[SerializeField]
		TalkParam m_TalkParam = new TalkParam();

		[SerializeField]
		ItemParam m_ItemParam = new ItemParam();

		[SerializeField]
		WaitFrame m_WaitParam = new WaitFrame();

        public EVENT_TYPE Type
		{
			set { m_Type = value; }
			get { return m_Type; }
		}

		public TalkParam Talk
		{
			set { m_TalkParam = value; }
			get { return m_TalkParam; }
		}

		public ItemParam Item
		{
			set { m_ItemParam = value; }
			get { return m_ItemParam; }
		}

		public WaitFrame Wait
		{
			set { m_WaitParam = value; }
			get { return m_WaitParam; }
		}

        [Serializable]
        public class CharacterInfo
        {
            /// <summary>
            /// Default CharacterId until one is assigned.
            /// </summary>
            private const int ERROR_CHARCTER_ID = -1;

            [SerializeField]
            private TALK_CHARACTER_ACT m_OpeningAct;

            [SerializeField]
            private TALK_CHARACTER_ACT m_ChangePageAct;
            
            [SerializeField]
            int m_Character_Id = ERROR_CHARCTER_ID;

            public int CharacterId
            {
                set { m_Character_Id = value; }
                get { return m_Character_Id; }
            }            

            public TALK_CHARACTER_ACT OpeningAct
            {
                set { m_OpeningAct = value; }
                get { return m_OpeningAct; }
            }

            public TALK_CHARACTER_ACT ChangePageAct
            {
                set { m_ChangePageAct = value; }
                get { return m_ChangePageAct; }
            }
        }


        [Serializable]
        public class TalkParam
        {
            public const int ERROR_ID = -1;

            /// <summary>
            /// Character acts and id for this line; the block is created with the instance, and its
            /// property has no setter.
            /// </summary>
            [SerializeField]
            CharacterInfo m_Character = new CharacterInfo();

            /// <summary>
            /// Starts at ERROR_ID (-1) until it is set.
            /// </summary>
            [SerializeField]
            int m_TalkingCharacterId = ERROR_ID;
            
			[SerializeField]
			string[] m_Mesasge = new string[4];

            [SerializeField]
            string m_StartSE = string.Empty;

            [SerializeField]
            string m_EndSe = string.Empty;

            public CharacterInfo Character
            {
                get { return m_Character; }
            }

            public int TalkingCharacterId
            {
                set { m_TalkingCharacterId = value; }
                get { return m_TalkingCharacterId; }
            } 

			public void SetMessage( Language lang, string message)
			{
				m_Mesasge[(int)lang] = message;
			}

			private string TmpCache
			{
				get
				{
					// Uses the same language choice as CharacterInfo.Name.
					Language lang = Singleton<LoginManager>.I.IsLogining ?
						Singleton<LocalCacheManager>.I.Language : Singleton<LocalizationManager>.I.GetSystemLanguage();
					return m_Mesasge[(int)lang];
				}
			}

			public string Message
			{
				get
				{
					string message = TmpCache;
					// "<BR>" markers become newlines, and a null message for the chosen language
					// passes through as null.
					return message == null ? null : message.Replace("<BR>", "\n");
				}
			}

            public string StartSE
            {
                get { return m_StartSE; }
            }

            public string EndSE
            {
                get { return m_EndSe; }
            }
        }

        [Serializable]
        public class ItemParam
        {
            /// <summary>
            /// Only m_Hash is marked for serialization; Unity does not serialize the private m_Name
            /// and m_Number below.
            /// </summary>
            [SerializeField]
            int m_Hash;

            string[] m_Name = new string[4];

            int m_Number = 1;

            public int Hash
            {
                set { m_Hash = value; }
                get { return m_Hash; }
            }

            public string[] Name
            {
                set { m_Name = value; }
                get { return m_Name; }
            }

            public int Number
            {
                set { m_Number = value; }
                get { return m_Number; }
            }
        }

		[Serializable]
		public class WaitFrame
		{
			[SerializeField]
			float	m_Timer;

			public float	Timer
			{
				set { m_Timer = value; }
				get { return m_Timer; }
			}
		}
	}
}

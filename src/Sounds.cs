/*
 * Central audio control: a singleton owns one BGM AudioSource and a pool of cloned SE sources,
 * with on/off settings kept in PlayerPrefs. Tracks are chosen by the BGMClips enum; download
 * tracks are preloaded through ResourceManager into prepared_bgm and, when not found in time,
 * replaced by the built-in fallback given in BGMClipPair.TABLE. Sound effects resolve through
 * SEParameter assets registered in Start, are capped per clip per frame, and may be cached in the
 * static ClipDict. SoundLoader and SoundPlayerTemplate let a player class map aliases to paths and
 * load those paths before its first sound plays.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;
using System.Linq;

/// <summary>
/// Pairs a track with the track used when it cannot be loaded; built-in entries load from the BGM
/// folder via Resources and name themselves as fallback.
/// </summary>
public class BGMClipPair
{
	public BGMClips main;
	public BGMClips fall_back;
	public bool		is_builtin;
	/// <summary>
	/// Starts at 1; PrepareBGM sends it as the load version unless PlayerPrefs holds an int under
	/// the track's enum name.
	/// </summary>
	public int		version;

	public BGMClipPair(BGMClips _main, BGMClips _fallback, bool builtin)
	{
		main = _main;
		fall_back = _fallback;
		is_builtin = builtin;
		version = 1;
	}
	
	/// <summary>
	/// Looked up as TABLE[(int)clip], so entry order must match the BGMClips numbering; inserting
	/// or reordering an entry shifts every later lookup. Every download track falls back to one of
	/// the four built-ins.
	/// </summary>
	public static BGMClipPair[] TABLE =
	{
		new BGMClipPair(BGMClips.BGM_Battle,	BGMClips.BGM_Battle,	true),
		new BGMClipPair(BGMClips.BGM_MainTitle,	BGMClips.BGM_MainTitle, true),
		new BGMClipPair(BGMClips.BGM_Menu,		BGMClips.BGM_Menu,		true),
		new BGMClipPair(BGMClips.BGM_Boss,		BGMClips.BGM_Boss,		true),

		new BGMClipPair(BGMClips.BGM_Battle_DL,	BGMClips.BGM_Battle,	false),
		new BGMClipPair(BGMClips.BGM_Result_DL,	BGMClips.BGM_Boss,		false),

		new BGMClipPair(BGMClips.BGM_MainTitle_DL,	BGMClips.BGM_MainTitle,	false),
		new BGMClipPair(BGMClips.BGM_Menu_DL,		BGMClips.BGM_Menu,		false),
		new BGMClipPair(BGMClips.BGM_Gacha_DL,		BGMClips.BGM_Menu,		false),	// ガチャ
		new BGMClipPair(BGMClips.BGM_Quest_DL,		BGMClips.BGM_Menu,		false), // クエスト選択
		
		new BGMClipPair(BGMClips.BGM_Boss_DL,	BGMClips.BGM_Boss,		false),
		new BGMClipPair(BGMClips.BGM_Dragon_DL,	BGMClips.BGM_Boss,		false),
		new BGMClipPair(BGMClips.BGM_Frog_DL,	BGMClips.BGM_Boss,		false),
		new BGMClipPair(BGMClips.BGM_Mushroom_DL,	BGMClips.BGM_Boss,		false),	// マッシュルーム
		new BGMClipPair(BGMClips.BGM_Golem_DL,		BGMClips.BGM_Boss,		false),	// ゴーレム（木1擬人化）

		new BGMClipPair(BGMClips.BGM_Skill_DL,		BGMClips.BGM_Battle,	false),	// スキル使用
		new BGMClipPair(BGMClips.BGM_Evolve_DL,		BGMClips.BGM_Menu,		false),	// エボルブイベント中
		new BGMClipPair(BGMClips.BGM_GachaOp_DL,	BGMClips.BGM_Menu,		false),	// ガチャ演出
		new BGMClipPair(BGMClips.BGM_DualSkill_DL,	BGMClips.BGM_Battle,	false),	// デュアルスキル時

		new BGMClipPair(BGMClips.BGM_Ballista_DL,		BGMClips.BGM_Boss,		false),	// バリアンカ
		new BGMClipPair(BGMClips.BGM_Wolf_DL,			BGMClips.BGM_Boss,		false),	// ティア＝ネオ
		new BGMClipPair(BGMClips.BGM_Minidragon_DL,		BGMClips.BGM_Boss,		false),	// OMRグリーン
		new BGMClipPair(BGMClips.BGM_Dryard_DL,			BGMClips.BGM_Boss,		false),	// ドルヤード

		new BGMClipPair(BGMClips.BGM_Queen_DL,			BGMClips.BGM_Boss,		false),	// クイーンボスマッシュルーム
		new BGMClipPair(BGMClips.BGM_SlimeFirst_DL,		BGMClips.BGM_Boss,		false),	// ミニキャンディスライム
		new BGMClipPair(BGMClips.BGM_SlimeSecond_DL,	BGMClips.BGM_Boss,		false),	// キャンディスライム
		new BGMClipPair(BGMClips.BGM_SlimeThird_DL,		BGMClips.BGM_Boss,		false),	// キングキャンディスライム
		new BGMClipPair(BGMClips.BGM_KingMimicChinese_DL, BGMClips.BGM_Boss,	false),	// キングミミック（チャイナ）

		new BGMClipPair(BGMClips.BGM_HolyDragon_DL,		BGMClips.BGM_Boss,		false),	// 聖龍リューク
		new BGMClipPair(BGMClips.BGM_Cockatrice_DL,		BGMClips.BGM_Boss,		false),	// コカトリキング
		new BGMClipPair(BGMClips.BGM_BallistaMetal_DL,	BGMClips.BGM_Boss,		false),	// バリアンカ（メタル）
		new BGMClipPair(BGMClips.BGM_SlimeFourth_DL,	BGMClips.BGM_Boss,		false),	// キャンディスライム（初登場時）
		new BGMClipPair(BGMClips.BGM_SlimeFifth_DL,		BGMClips.BGM_Boss,		false),	// キャンディスライム（2体目）
		new BGMClipPair(BGMClips.BGM_SlimeSixth_DL,		BGMClips.BGM_Boss,		false),	// キャンディスライム（3体目）
		new BGMClipPair(BGMClips.BGM_SlimeSeventh_DL,	BGMClips.BGM_Boss,		false),	// キャンディスライム（4体目）
		new BGMClipPair(BGMClips.BGM_SlimeEightth_DL,	BGMClips.BGM_Boss,		false),	// キャンディスライム（5体目）
		new BGMClipPair(BGMClips.BGM_DarkLightDemon_DL,	BGMClips.BGM_Boss,		false),	// 闇光の魔族

		new BGMClipPair(BGMClips.BGM_WindDragon_DL,		BGMClips.BGM_Boss,		false),	// 風龍
		new BGMClipPair(BGMClips.BGM_IronGiant_DL,		BGMClips.BGM_Boss,		false),	// 鉄騎士
	};

	/// <summary>
	/// Maps a boss type to its download track; several types share one track (DRAGON and
	/// BLUE_DRAGON, both wolves, FROG and FROG_BERSERK), and any type not listed gets BGM_Boss_DL.
	/// Example: FROG_BERSERK returns BGM_Frog_DL, whose table fallback is BGM_Boss. The ERROR start
	/// value is always replaced, since the default case covers every other type.
	/// </summary>
	public static BGMClips	GetBGMByBoss( CHARA_TYPE char_type ) {

		//==============================================
		// ボス別BGMリストに登録
		//==============================================
		BGMClips clip = BGMClips.ERROR;
		switch (char_type) {
		case CHARA_TYPE.DRAGON:								//============< 龍 >============
		case CHARA_TYPE.BLUE_DRAGON:						//============< 地龍 >============
			clip = BGMClips.BGM_Dragon_DL;
			break;
		case CHARA_TYPE.HOLY_DRAGON:						//============< 聖龍 >============
			clip = BGMClips.BGM_HolyDragon_DL;
			break;
		case CHARA_TYPE.WOLF_FIRE:							//============< 炎狼 >============
		case CHARA_TYPE.WOLF_DARK:							//============< 闇狼 >============
			clip = BGMClips.BGM_Wolf_DL;
			break;
		case CHARA_TYPE.FROG:								//============< 魔蛙 >============
		case CHARA_TYPE.FROG_BERSERK:						//============< 狂化した魔蛙 >============
			clip = BGMClips.BGM_Frog_DL;
			break;
		case CHARA_TYPE.BALLISTA:							//============< バリスタ >============
		case CHARA_TYPE.BALLISTA_BERSERK:					//============< 狂化したバリスタ >============
			clip = BGMClips.BGM_Ballista_DL;
			break;
		case CHARA_TYPE.BALLISTA_METAL:						//============< バリスタ（メタル） >============
			clip = BGMClips.BGM_BallistaMetal_DL;
			break;
		case CHARA_TYPE.MUSHROOM:							//============< マッシュルーム >============
			clip = BGMClips.BGM_Mushroom_DL;
			break;
		case CHARA_TYPE.GOLEM:								//============< ゴーレム（木1） >============
			clip = BGMClips.BGM_Golem_DL;
			break;
		case CHARA_TYPE.MINI_DRAGON_GREEN_EVENT:			//============< ドラゴンミニ >============
		case CHARA_TYPE.KING_MINI_DRAGON_GREEN_EVENT:		//============< キングドラゴンミニ >============
			clip = BGMClips.BGM_Minidragon_DL;
			break;
		case CHARA_TYPE.QUEEN:								//============< クイーン >============
			clip = BGMClips.BGM_Queen_DL;
			break;
		case CHARA_TYPE.DRYARD:								//============< ボスドルヤード >============
			clip = BGMClips.BGM_Dryard_DL;
			break;
		case CHARA_TYPE.SLIME_EVENT_FIRST:					//============< ミニキャンディスライム(ノーマル通常） >============
			clip = BGMClips.BGM_SlimeFirst_DL;
			break;
		case CHARA_TYPE.SLIME_EVENT_SECOND:					//============< ミニキャンディスライム(ノーマル連続） >============
			clip = BGMClips.BGM_SlimeSecond_DL;
			break;
		case CHARA_TYPE.SLIME_EVENT_THIRD:					//============< ミニキャンディスライム(ノーマルキング） >============
			clip = BGMClips.BGM_SlimeThird_DL;
			break;
		case CHARA_TYPE.SLIME_EVENT_FOURTH:					//============< ミニキャンディスライム(ドロップ１） >============
			clip = BGMClips.BGM_SlimeFourth_DL;
			break;
		case CHARA_TYPE.SLIME_EVENT_FIFTH:					//============< ミニキャンディスライム(ドロップ２） >============
			clip = BGMClips.BGM_SlimeFifth_DL;
			break;
		case CHARA_TYPE.SLIME_EVENT_SIXTH:					//============< ミニキャンディスライム(ドロップ３） >============
			clip = BGMClips.BGM_SlimeSixth_DL;
			break;
		case CHARA_TYPE.SLIME_EVENT_SEVENTH:				//============< ミニキャンディスライム(ドロップ４） >============
			clip = BGMClips.BGM_SlimeSeventh_DL;
			break;
		case CHARA_TYPE.SLIME_EVENT_EIGHTTH:				//============< ミニキャンディスライム(ドロップ５） >============
			clip = BGMClips.BGM_SlimeEightth_DL;
			break;
		case CHARA_TYPE.KING_MIMIC_CHINESE:					//============< キングミミックチャイナ >============
			clip = BGMClips.BGM_KingMimicChinese_DL;
			break;
		case CHARA_TYPE.COCKATRICE:							// コカトリキング
			clip = BGMClips.BGM_Cockatrice_DL;
			break;
		case CHARA_TYPE.DARK_LIGHT_DEMON:					//闇光の魔族
			clip = BGMClips.BGM_DarkLightDemon_DL;
			break;
		case CHARA_TYPE.WIND_DRAGON:						//風龍
			clip = BGMClips.BGM_WindDragon_DL;
			break;
		case CHARA_TYPE.IRON_GIANT:							//鉄騎士
			clip = BGMClips.BGM_IronGiant_DL;
			break;

		default:
			clip = BGMClips.BGM_Boss_DL;
			break;
		}

		return( clip );
	}
}
/// <summary>
/// Holds a set of sound paths and loads all of them in one pass whenever it is marked dirty; it
/// starts dirty, so the first EnsureSoundsLoaded loads everything.
/// </summary>
public class SoundLoader
{
	/// <summary>
	/// Paths are relative to BattleSE's base path; being a set, a path added twice is loaded once.
	/// </summary>
	private HashSet<string> _soundPaths = new HashSet<string>();
	private bool _dirty = true;

	public SoundLoader()
	{
	}

	public bool IsDirty { get { return this._dirty; } }
	/// <summary>
	/// Adding paths here does not set the dirty flag; call MakeDirty afterwards or new paths wait
	/// until the next dirty pass.
	/// </summary>
	public HashSet<string> SoundPaths { get { return this._soundPaths; } }

	public void MakeDirty()
	{
		this._dirty = true;
	}

	/// <summary>
	/// Each dirty pass walks the whole set, but LoadSound skips paths already in Sounds.ClipDict,
	/// so a repeated pass adds no duplicates.
	/// </summary>
	public void EnsureSoundsLoaded()
	{
		if (this._dirty)
		{
			foreach (string path in this._soundPaths)
			{
				this.LoadSound(path);
			}

			this._dirty = false;
		}
	}

	/// <summary>
	/// Needs Sounds.BattleSE registered, which happens in Sounds.Start. GetClipOnlyResources
	/// returns a cached clip or tries Resources.Load and caches any hit; the ! uses
	/// UnityEngine.Object's bool test, so only when both miss is the clip loaded with
	/// UnityUtils.LoadAsset and stored under the combined path. That Add cannot collide, since a
	/// cache hit would have returned earlier.
	/// </summary>
	private void LoadSound(string path)
	{
		string newPath = AssetPathUtils.CombinePaths(new[] { Singleton<Sounds>.I.BattleSE.RESOURCE_BASE_PATH, path });
		if (!Sounds.GetClipOnlyResources(newPath))
		{
			var clip = UnityUtils.LoadAsset<UnityEngine.AudioClip>(newPath, true);
			Sounds.ClipDict.Add(newPath, clip);
		}
	}
}

/// <summary>
/// Component that plays battle sounds by alias: the given name is replaced by its mapped path when
/// one exists, then played between the BeginPlaySound and EndPlaySound hooks.
/// </summary>
public abstract class SoundPlayer : UnityEngine.MonoBehaviour
{
	protected abstract Dictionary<string, string> SoundPathsForAliases { get; }

	public void PlaySound(string soundPath)
	{
		// When the lookup yields null the original name is kept, so a plain path also works.
		soundPath = DictionaryUtils.GetValueOrDefault(this.SoundPathsForAliases, soundPath) ?? soundPath;
		this.BeginPlaySound(soundPath);
		// EndPlaySound sits in finally so it runs even if PlayBattleSE throws.
		try
		{
			Singleton<Sounds>.I.PlayBattleSE(soundPath);
		}
		finally
		{
			this.EndPlaySound(soundPath);
		}
	}

	protected virtual void BeginPlaySound(string soundPath) { }

	protected virtual void EndPlaySound(string soundPath) { }
}

/// <summary>
/// Self-referencing generic: static fields exist once per closed type, so each concrete player
/// class gets its own alias table and loader, shared by all its instances.
/// </summary>
public abstract class SoundPlayerTemplate<TSoundPlayer> : SoundPlayer
	where TSoundPlayer : SoundPlayerTemplate<TSoundPlayer>
{
	private static SoundLoader _sharedSoundLoader = null;
	private static Dictionary<string, string> _sharedSoundPathsForAliases = new Dictionary<string, string>();

	public static SoundLoader SharedSoundLoader
	{
		get
		{
			if (_sharedSoundLoader == null)
			{
				_sharedSoundLoader = new SoundLoader();
				// Takes a snapshot of the alias targets at first access; aliases added to
				// SharedSoundPathsForAliases later are not copied into the loader.
				_sharedSoundLoader.SoundPaths.UnionWith(SharedSoundPathsForAliases.Values);
				_sharedSoundLoader.MakeDirty();
			}

			return _sharedSoundLoader;
		}
	}
	protected static Dictionary<string, string> SharedSoundPathsForAliases { get { return _sharedSoundPathsForAliases; } }

	protected override Dictionary<string, string> SoundPathsForAliases { get { return SharedSoundPathsForAliases; } }

	protected override void BeginPlaySound(string soundPath)
	{
		// 最低でも一回は SoundPlayer を通して SE を鳴らしていないといけない。
		// ここで EnsureSoundsLoaded が呼ばれることで、オブジェクトプールなどにインスタンス化された後の
		// AudioClip も確実に読み込まれるようになる。
		SharedSoundLoader.EnsureSoundsLoaded();
	}
}

public class Sounds : Singleton<Sounds>
{
	/// <summary>
	/// Cap on plays of one clip name per frame; PlaySE rejects only once the count is above it, so
	/// 4 plays pass. Trace: counts go 1, 2, 3, 4; the fifth call sees 3 &lt; 4 and returns null.
	/// </summary>
	private const int SAME_FRAME_PLAYABLE_SAME_SE_NUM = 3;

    public AudioSource m_BGMPlayer;
    public AudioClip m_BGMClip;
    /// <summary>
    /// Template cloned into the pool in Start; StopAllSEs also stops it, but PlaySE never plays on
    /// it.
    /// </summary>
    public AudioSource m_SEPlayer;
    private List<AudioSource> m_SEPlayerList;
    public AudioSource m_LoopSEPlayer;
    public float m_VibeTime;
    private SEParameter m_SEParameter;
    private UISEParameter m_UISEParameter;
    private VoiceParameter m_VoiceParameter;
    /// <summary>
    /// Static cache shared by all instances, SEParameter._Cache and SoundLoader; keys are whatever
    /// path each caller passes.
    /// </summary>
    private static Dictionary<string, AudioClip> m_ClipDict;
    /// <summary>
    /// Filled in Start under "Battle", "UI" and "Skill"; BattleSE, UISE and SkillSE return null
    /// until then.
    /// </summary>
    private Dictionary<string, SEParameter> SEParameters = new Dictionary<string, SEParameter>();
    /// <summary>
    /// ERROR means no track; IEPlayBGM compares against this to skip replaying the current track.
    /// </summary>
    private BGMClips m_CurrentBGMId = BGMClips.ERROR;
    public bool m_IsSEEnabled = true;
    public bool m_IsBGMEnabled = true;
    /// <summary>
    /// Number of pooled SE sources, so at most this many effects overlap.
    /// </summary>
    [SerializeField]
    private int m_SEChannelCount = 8;
    private List<BGMClips> m_UIBGMList = new List<BGMClips>();
    /// <summary>
    /// Play counts per clip name for the current frame, cleared in LateUpdate.
    /// </summary>
    private Dictionary<string, int> m_SEPlayNum = new Dictionary<string, int>();

    public static string SETTING_SE
	{
		get { return UserSettings.SETTINGS_PREFIX + UserSettings.SETTING_KEY.SE; }
	}

    public static string SETTING_BGM
	{
		get { return UserSettings.SETTINGS_PREFIX + UserSettings.SETTING_KEY.BGM; }
	}

    public SEParameter GetSeParam(string key)
    {
        if (!SEParameters.ContainsKey(key))
            return null;
        return SEParameters[key];
    }

    public BattleSEParameter BattleSE{
        get{ return GetSeParam("Battle") as BattleSEParameter; }
    }

    public UISEParameter UISE{
        get{ return GetSeParam("UI") as UISEParameter; }
    }

    public SkillSEParameter SkillSE{
        get{ return GetSeParam("Skill") as SkillSEParameter; }
    }

    public VoiceParameter VoiceParameter{
        get{ return m_VoiceParameter; }
    }

    /// <summary>
    /// Reads saved settings, lists the download tracks PrepareUIBGM loads, and empties ClipDict;
    /// BattleSE.Init runs only if a "Battle" parameter is already registered at this point.
    /// </summary>
    protected override void Initialize()
	{
        LoadFrom();

        m_UIBGMList.Add(BGMClips.BGM_Battle_DL);
        m_UIBGMList.Add(BGMClips.BGM_MainTitle_DL);
        m_UIBGMList.Add(BGMClips.BGM_Menu_DL);
        m_UIBGMList.Add(BGMClips.BGM_Gacha_DL);
        m_UIBGMList.Add(BGMClips.BGM_Quest_DL);
        m_UIBGMList.Add(BGMClips.BGM_Evolve_DL);

        if (BattleSE != null)
        {
            BattleSE.Init();
        }
        ClipDict.Clear();
	}

    void Start()
    {
        // Builds the pool once; each clone gets a two-digit index suffix, the first "00", and is
        // parented under this object.
        if (m_SEPlayerList == null || m_SEPlayerList.Count <= 0)
        {
            m_SEPlayerList = new List<AudioSource>();
            for (int i = 0; i < m_SEChannelCount; i++)
            {
                AudioSource source = Instantiate(m_SEPlayer) as AudioSource;
                if (source != null)
                {
                    source.name += m_SEPlayerList.Count.ToString("D2");
                    source.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
                    source.pitch = 1f;
                    source.transform.parent = transform;
                    m_SEPlayerList.Add(source);
                }
            }
        }

        // Dictionary.Add throws on a repeated key, so these registrations must run once; a missing
        // asset registers null and the typed getters then return null.
        SEParameters.Add("Battle", (SEParameter)Resources.Load("SE/BattleSEParameter", typeof(SEParameter)));
        SEParameters.Add("UI", (SEParameter)Resources.Load("SE/UISEParameter", typeof(SEParameter)));
        SEParameters.Add("Skill", (SEParameter)Resources.Load("SE/SkillSEParameter", typeof(SEParameter)));
        m_VoiceParameter = (VoiceParameter)Resources.Load("SE/VoiceParameter", typeof(VoiceParameter));
    }

    void LateUpdate()
    {
        // Resets the per-frame caps after every Update of the frame.
        m_SEPlayNum.Clear();
    }

    /// <summary>
    /// Each change is written to PlayerPrefs at once.
    /// </summary>
    public bool SEEnabled
    {
        set
        {
            m_IsSEEnabled = value;
            SaveTo(); 
        }
        get { return m_IsSEEnabled; }
    }

    public bool BGMEnabled
	{
        set
        {
            m_IsBGMEnabled = value;
            // Disabling clears the current track; enabling resumes the player's clip at volume 1.
            if (!value)
                StopBGM();
            else
                ResumeBGM();
            SaveTo();
        }
        get { return m_IsBGMEnabled; }
    }

    public void SaveTo()
    {
        PlayerPrefs.SetInt(SETTING_SE, (m_IsSEEnabled == false) ? 0 : 1);
        PlayerPrefs.SetInt(SETTING_BGM, (m_IsBGMEnabled == false) ? 0 : 1);
        PlayerPrefs.Save();
    }

    public void LoadFrom()
    {
        // Missing keys read as 1, so both default to on; any stored value other than 1 reads as
        // off.
        m_IsSEEnabled = (PlayerPrefs.GetInt(SETTING_SE, 1) == 1) ? true : false;
        m_IsBGMEnabled = (PlayerPrefs.GetInt(SETTING_BGM, 1) == 1) ? true : false;
    }

    public void Vibe()
    {
        // Ignores calls within 0.3 s of the last vibration.
        if ((Time.time - m_VibeTime) > 0.3f)
        {
            Handheld.Vibrate();
            m_VibeTime = Time.time;
        }
    }

    #region BGM

    /// <summary>
    /// Loads the download tracks listed in Initialize; UnloadUIBGM only drops their holders from
    /// prepared_bgm.
    /// </summary>
    public void PrepareUIBGM() {
        PrepareBGM(m_UIBGMList);
    }

    public void UnloadUIBGM() {
        foreach(var bgm in m_UIBGMList) {
            UnLoadBGM(bgm);
        }
    }

    /// <summary>
    /// Queues a load for each listed track that is not built in, not yet prepared and reported
    /// present by ResourceManager; the version is the table's 1 unless PlayerPrefs overrides it
    /// under the enum name. With nothing to queue, oncomplete runs at once on the calling stack;
    /// otherwise it runs from the load callback.
    /// </summary>
    public void PrepareBGM(List<BGMClips> clipIndex, Action oncomplete = null) {
        List<LoadCommand> command = new List<LoadCommand>();
        foreach(var clip in clipIndex) {
            if (BGMClipPair.TABLE[(int)clip].is_builtin) continue;
            if (prepared_bgm.Where(bgm => bgm.Key == clip.ToString()).Count() > 0) continue;
            if (ResourceManager.I.CheckFileExists(clip.ToString())) {
                int version = BGMClipPair.TABLE[(int)clip].version;
                if (PlayerPrefs.HasKey(clip.ToString())) {
                    version = PlayerPrefs.GetInt(clip.ToString());
                }
                command.Add(new LoadCommand(clip.ToString(), version, false));
            }
        }

        if (command.Count == 0) {
            if (oncomplete != null) {
                oncomplete();
            }
            return;
        }
        
        ResourceManager.I.Load(command, (holders) => {
            foreach (var h in holders) {
                // Keys already present are kept, so a second completion for the same track does
                // not throw.
                if (!prepared_bgm.ContainsKey(h.Key)) prepared_bgm.Add(h.Key, h.Value);
            }
 
            if (oncomplete != null) {
                oncomplete();
            }
        }, null, null);
    }

    public void UnLoadBGM(BGMClips clipindex) {
        // Built-in tracks never enter prepared_bgm, so they are skipped.
        if (BGMClipPair.TABLE[(int)clipindex].is_builtin) return;

        string name = clipindex.ToString();

        if (prepared_bgm.ContainsKey(name)) {
            prepared_bgm.Remove(name);
        }
    }

    /// <summary>
    /// Holders of preloaded download tracks, keyed by the BGMClips name.
    /// </summary>
    private Dictionary<string, ResourceHolder> prepared_bgm = new Dictionary<string, ResourceHolder>();
    /// <summary>
    /// Each started IEPlayBGM stays here until StopBGM stops and clears them.
    /// </summary>
    private List<Coroutine> m_BGMCoroutines = new List<Coroutine>();

    public void PlayBGM(BGMClips clipIndex, Action onComplete = null)
    {
        m_BGMCoroutines.Add(StartCoroutine(IEPlayBGM(clipIndex, onComplete)));
    }

    IEnumerator IEPlayBGM(BGMClips clipIndex, Action onComplete)
    {
        // Cancels a running fade-out first so its completion cannot stop the new track.
        iTween.StopByName(m_BGMPlayer.gameObject, "FadeOut");
        // Asking for the current track ends here without calling onComplete, so FadeInBGM does not
        // fade in that case.
        if (m_CurrentBGMId == clipIndex)
        {
            yield break;
        }

        // Volume 0 keeps a disabled BGM silent while the current id is still tracked.
        m_BGMPlayer.audio.volume = (m_IsBGMEnabled == false) ? 0 : 1;
        AudioClip next_clip = null;

        if (BGMClipPair.TABLE[(int)clipIndex].is_builtin) {
            next_clip = (AudioClip)Resources.Load("BGM/" + clipIndex.ToString());
        }
        else if(ResourceManager.I.CheckFileExists(clipIndex.ToString())) {
            // Waits up to targetFrameRate * 5 frames for the resource, e.g. 300 frames at 60 fps;
            // with a target rate of zero or below the limit is not positive and the loop gives up
            // after one check.
            int additional_limit_frame = Application.targetFrameRate * 5;
            while(next_clip == null) {
                var bgm_res = ResourceManager.I.GetResource(clipIndex.ToString());
                if (bgm_res != null && bgm_res.Resource != null) next_clip = (AudioClip)bgm_res.Resource;
                if (next_clip != null || additional_limit_frame <= 0) break;
                yield return new WaitForEndOfFrame();
                additional_limit_frame--;
            }
            
        }

        // The id becomes the fallback track, and the clip loads by that track's own fallback name,
        // which for a built-in is itself. Example: BGM_Frog_DL missing becomes BGM_Boss and loads
        // "BGM/BGM_Boss"; if BGM_Boss already plays, nothing changes.
        if (next_clip == null) {
            clipIndex = BGMClipPair.TABLE[(int)clipIndex].fall_back;
            if (m_CurrentBGMId == clipIndex) {
                yield break;
            }
            next_clip = (AudioClip)Resources.Load("BGM/" + BGMClipPair.TABLE[(int)clipIndex].fall_back);
        }

        m_BGMPlayer.Stop();
        if (m_BGMClip != null)
        {
            Resources.UnloadAsset(m_BGMClip);
            m_BGMClip = null;
        }

        // The stored id is the fallback when one was used.
        m_CurrentBGMId = clipIndex;
        m_BGMClip = next_clip;
        m_BGMPlayer.clip = m_BGMClip;
        m_BGMPlayer.Play();

        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Once the track starts, volume fades from 0 to 1 over duration seconds; when BGM is off it
    /// stays 0.
    /// </summary>
    public void FadeInBGM(BGMClips clipIndex, float duration)
    {
        iTween.Stop(m_BGMPlayer.gameObject);
        PlayBGM(clipIndex, () =>
        {
            m_BGMPlayer.audio.volume = 0;
            if (BGMEnabled)
            {
                iTween.ValueTo(m_BGMPlayer.gameObject, iTween.Hash(
                    "name", "FadeIn",
                    "from", (float)0,
                    "to", (float)1,
                    "time", duration,
                    "onupdate", (Action<float>)((float val) =>
                    {
                        m_BGMPlayer.audio.volume = val;
                    }),
                    "oncomplete", (Action<float>)((float val) =>
                    {
                        
                    })
                ));
            }
        });
    }

    public void StopBGM()
    {
        // Also cancels any pending IEPlayBGM, so a track still waiting for its download never
        // starts; the timers stopping looped sound effects run on.
        m_BGMCoroutines.ForEach(StopCoroutine);
        m_BGMCoroutines.Clear();
        m_BGMPlayer.Stop();
        m_BGMClip = null;
        m_CurrentBGMId = BGMClips.ERROR;
    }

    /// <summary>
    /// Named "FadeOut" so IEPlayBGM can cancel it; at the end it stops the BGM unless stop_bgm is
    /// false, which leaves the track playing at volume 0, then calls oncomplete.
    /// </summary>
    public void FadeOutBGM(float duration, Action oncomplete = null, bool stop_bgm = true)
    {
        iTween.Stop(m_BGMPlayer.gameObject);
        iTween.ValueTo(m_BGMPlayer.gameObject, iTween.Hash(
            "name", "FadeOut",
            "from", m_BGMPlayer.audio.volume,
            "to", (float)0,
            "time", duration,
            "onupdate", (Action<float>)((float val) =>
            {
                m_BGMPlayer.audio.volume = val;
            }),
            "oncomplete", (Action<float>)((float val) =>
            {
                if (stop_bgm) {
                    StopBGM();
                }
                if (oncomplete != null) {
                    oncomplete();
                }
            })
        ));
    }

    /// <summary>
    /// 再生中のBGMの長さを返す。
    /// </summary>
    /// <returns>再生時間[s]。BGMプレイヤーが無い場合は0.0ｆを返す。</returns>
    public float GetCurrentBgmLength()
    {
        if( m_BGMPlayer != null )
        {
            return m_BGMPlayer.audio.clip.length;
        }
        else
        {
            return 0.0f;
        }
    }

    #endregion


    #region SE

    /// <summary>
    /// Returns the source used, or null when the clip is null, SE is off, the per-frame cap is hit
    /// or every pooled source is busy. The count rises before the free-source check, so a call
    /// dropped for lack of a channel still uses up the frame's allowance.
    /// </summary>
    public AudioSource PlaySE(AudioClip clip, float volume = 1f, float pitch = 1f, bool loop = false, float? loopLength = null)
    {
        if (clip == null)
        {
            return null;
        }

        if (!m_IsSEEnabled) {
            return null;
        }

        if( m_SEPlayNum.ContainsKey(clip.name) ) {
            if (SAME_FRAME_PLAYABLE_SAME_SE_NUM < m_SEPlayNum[clip.name] ) {
                return null;
            }
            m_SEPlayNum[clip.name] += 1;
        }
        else {
            m_SEPlayNum.Add(clip.name, 1);
        }

        // Takes the first idle pool entry.
        AudioSource source = m_SEPlayerList.FirstOrDefault(s => !s.isPlaying);
        if (source == null)
        {
            return null;
        }

        source.audio.clip = clip;
        source.volume = volume;
        source.pitch = pitch;

        if (loop)
        {
            source.loop = true;
            // With loopLength a timer stops the loop after that many seconds; without it the
            // caller must stop the source, e.g. via StopBattleSE.
            if (loopLength != null)
            {
                UnityUtils.InvokeAfterSeconds(this, loopLength.Value, () =>
                {
                    source.Stop();
                });
            }
        }
        else
        {
            source.loop = false;
        }

        source.audio.Play();

        return source;
    }

    /// <summary>
    /// Reports only on the first pooled source holding the clip; false when none holds it.
    /// </summary>
    public bool isPlaying(AudioClip clip)
    {
        foreach (AudioSource source in m_SEPlayerList)
        {
            if (source.audio.clip == clip)
            {
                return source.isPlaying;
            }
        }
        return false;
    }

    /// <summary>
    /// Playback position in seconds of the first pooled source holding the clip, 0 when none does.
    /// </summary>
    public float GetTime(AudioClip clip)
    {
        foreach (AudioSource source in m_SEPlayerList)
        {
            if (source.audio.clip == clip)
            {
                return source.audio.time;
            }
        }
        return 0.0f;
    }

    public void PreloadBattleSE(string path)
    {
        BattleSE.GetClip(path);
    }

    public void PreloadSkillSE(string path)
    {
        SkillSE.GetClip(path);
    }

    public void PlayBattleSE(string path)
    {
        PlaySE(BattleSE.GetClip(path));
    }

    /// <summary>
    /// Returns the source so a loop, which has no length limit here, can be passed to StopBattleSE.
    /// </summary>
    public AudioSource PlayBattleSE(string path, bool isLoop)
    {
        return PlaySE(BattleSE.GetClip(path), 1.0f, 1.0f, isLoop);
    }

    public void StopBattleSE(AudioSource src)
    {        
        StopSE(src);
    }

    public void PlaySkillSE(string path)
    {
        PlaySE(SkillSE.GetClip(path));
    }

    public AudioSource PlaySkillSESource(string path)
    {
        return PlaySE(SkillSE.GetClip(path));
    }

    /// <summary>
    /// Stops only when isPlaying finds the clip playing on the first pooled source holding it,
    /// which need not be this source.
    /// </summary>
    public void StopSkillSE(AudioSource audio)
    {
        if (audio == null)
            return;

        if (isPlaying(audio.clip))
        {
            StopSE(audio);
        }
    }

    public void PlayVoice(string assetbundle_path, string path)
    {
        PlaySE(VoiceParameter.GetClip(assetbundle_path, path));
    }

    public void PlayUISE(string path, float volume=1f, float pitch=1f)
    {
        PlaySE(UISE.GetClip(path), volume, pitch);
    }

    /// <summary>
    /// Stops the template and every pooled source; the loop SE player and BGM keep running.
    /// </summary>
    public void StopAllSEs()
    {
        m_SEPlayer.audio.Stop();
        m_SEPlayerList.ForEach(source =>
        {
            source.audio.Stop();
        });
    }

    /// <summary>
    /// 指定したSE Sourceを止める
    /// </summary>
    /// <param name="source">止めたいソース</param>
    public void StopSE(AudioSource source)
    {
        // Acts only on a source that belongs to the pool; any other source is ignored.
        List<AudioSource> play_sources = m_SEPlayerList.FindAll(s => s == source);
        play_sources.ForEach(s =>
        {
            source.audio.Stop();
        });
    }

    public void StopLoopSE()
    {
        m_LoopSEPlayer.Stop();
    }

    public void PauseBgmFromNative(string mode)
    {
        // null or 空文字は無視
        if (mode == null || mode == string.Empty)
            return;

        // Only the exact, case-sensitive string "false" stops the BGM; any other non-empty value
        // resumes it.
        bool IsFalture = mode.Equals("false");

        if (IsFalture)
        {
            // ポーズ
            StopBGM();
        }
        else
        {
            // 再開
            ResumeBGM();
        }
    }

    /// <summary>
    /// BGMを再開する
    /// BGMが再生中の場合は反映しない
    /// 再生中/中断中にかかわらず、BGMのボリュームにも反映する
    /// </summary>
    void ResumeBGM()
    {
        float volume = m_IsBGMEnabled == false ? 0 : 1;

        // 再生中、かつ再生中のクリップのボリュームが同じ場合は何もしない
        if (m_BGMPlayer.isPlaying && Math.Abs(m_BGMPlayer.volume - volume) < float.Epsilon)
        {
            return;
        }

        // StopBGM leaves the player's clip assigned, so after a pause from native code Play
        // restarts that same track, while m_CurrentBGMId stays ERROR.
        m_BGMPlayer.audio.volume = (m_IsBGMEnabled == false) ? 0 : 1;
        m_BGMPlayer.Play();
    }

    #endregion

    #region properties
    public BGMClips CurrentBGMId
    {
        get { return m_CurrentBGMId; }
    }
    
    public List<BGMClips> UIBGMList
    {
        get { return m_UIBGMList; }
    }

    /// <summary>
    /// Created on first access and shared statically; Initialize clears it.
    /// </summary>
    public static Dictionary<string, AudioClip> ClipDict
    {
        get
        {
            if (m_ClipDict == null)
                m_ClipDict = new Dictionary<string, AudioClip>();
            return m_ClipDict;
        }
    }

    /// <summary>
    /// Checks the cache by exact path, then Resources; only a clip that loads is cached, so misses
    /// are retried on each call.
    /// </summary>
    public static AudioClip GetClipOnlyResources(string path)
    {
        AudioClip clip = null;

        if (ClipDict.TryGetValue(path, out clip))
        {
            return clip;
        }
        clip = Resources.Load(path) as AudioClip;

        if (clip != null)
        {
            ClipDict.Add(path, clip);
        }
        return clip;
    }

    /// <summary>
    /// Cache key is the path as given, while SEParameter.GetClip combines it with
    /// RESOURCE_BASE_PATH; a cached hit returns even when param is null. SoundLoader stores
    /// combined paths, so its entries match here only when the caller passes the combined form.
    /// </summary>
    public static AudioClip GetClip(SEParameter param, string path)
    {
        AudioClip clip = null;

        if (ClipDict.TryGetValue(path, out clip))
        {
            return clip;
        }

        if (param == null)
            return null;

        clip = param.GetClip(path);

        if (clip != null)
        {
            ClipDict.Add(path, clip);
        }
        return clip;
    }
    #endregion
}

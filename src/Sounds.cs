using System.Collections.Generic;

/// <summary>
/// Pairs a music track with the track to play in its place, for example when downloaded music is
/// not there; version starts at 1 for every entry.
/// </summary>
public class BGMClipPair
{
	public BGMClips main;
	public BGMClips fall_back;
	public bool		is_builtin;
	public int		version;

	public BGMClipPair(BGMClips _main, BGMClips _fallback, bool builtin)
	{
		main = _main;
		fall_back = _fallback;
		is_builtin = builtin;
		version = 1;
	}
	
	/// <summary>
	/// Built-in tracks fall back to themselves. Downloadable boss tracks fall back to BGM_Boss,
	/// menu-style ones to BGM_Menu, and battle-style ones to BGM_Battle.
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
	/// Maps a boss type to its downloadable track. Variants that share music, such as the berserk
	/// forms, share a case. Any type not listed gets the generic BGM_Boss_DL, never ERROR.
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
/// Loads a set of sound paths once; adding paths after a load needs MakeDirty before the next
/// EnsureSoundsLoaded picks them up.
/// </summary>
public class SoundLoader
{
	private HashSet<string> _soundPaths = new HashSet<string>();
	private bool _dirty = true;

	public SoundLoader()
	{
	}

	public bool IsDirty { get { return this._dirty; } }
	/// <summary>
	/// Returns the live set, so callers can add paths to it directly.
	/// </summary>
	public HashSet<string> SoundPaths { get { return this._soundPaths; } }

	public void MakeDirty()
	{
		this._dirty = true;
	}

	/// <summary>
	/// Does nothing until the loader is dirty again, so repeated calls cost only a flag check.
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

	private void LoadSound(string path)
	{
		string newPath = AssetPathUtils.CombinePaths(new[] { Singleton<Sounds>.I.BattleSE.RESOURCE_BASE_PATH, path });
		// Skips paths already cached, so Add below does not throw on a duplicate key.
		if (!Sounds.GetClipOnlyResources(newPath))
		{
			var clip = UnityUtils.LoadAsset<UnityEngine.AudioClip>(newPath, true);
			Sounds.ClipDict.Add(newPath, clip);
		}
	}
}

/// <summary>
/// Base player: maps an alias to its real path, then plays it as a battle sound effect between the
/// begin and end hooks.
/// </summary>
public abstract class SoundPlayer : UnityEngine.MonoBehaviour
{
	protected abstract Dictionary<string, string> SoundPathsForAliases { get; }

	public void PlaySound(string soundPath)
	{
		// An unknown name is played as given, so both aliases and raw paths work.
		soundPath = DictionaryUtils.GetValueOrDefault(this.SoundPathsForAliases, soundPath) ?? soundPath;
		this.BeginPlaySound(soundPath);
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
/// Each TSoundPlayer closes the generic type differently, so every subclass gets its own static
/// loader and alias table.
/// </summary>
public abstract class SoundPlayerTemplate<TSoundPlayer> : SoundPlayer
	where TSoundPlayer : SoundPlayerTemplate<TSoundPlayer>
{
	private static SoundLoader _sharedSoundLoader = null;
	private static Dictionary<string, string> _sharedSoundPathsForAliases = new Dictionary<string, string>();

	/// <summary>
	/// Built on first use from the alias values present at that moment; aliases added later are not
	/// in its path set.
	/// </summary>
	public static SoundLoader SharedSoundLoader
	{
		get
		{
			if (_sharedSoundLoader == null)
			{
				_sharedSoundLoader = new SoundLoader();
				_sharedSoundLoader.SoundPaths.UnionWith(SharedSoundPathsForAliases.Values);
				_sharedSoundLoader.MakeDirty();
			}

			return _sharedSoundLoader;
		}
	}
	protected static Dictionary<string, string> SharedSoundPathsForAliases { get { return _sharedSoundPathsForAliases; } }

	protected override Dictionary<string, string> SoundPathsForAliases { get { return SharedSoundPathsForAliases; } }

	/// <summary>
	/// Runs before every play, so clips for objects created later, for example from a pool, are
	/// still loaded before the sound is played.
	/// </summary>
	protected override void BeginPlaySound(string soundPath)
	{
		// 最低でも一回は SoundPlayer を通して SE を鳴らしていないといけない。
		// ここで EnsureSoundsLoaded が呼ばれることで、オブジェクトプールなどにインスタンス化された後の
		// AudioClip も確実に読み込まれるようになる。
		SharedSoundLoader.EnsureSoundsLoaded();
	}
}

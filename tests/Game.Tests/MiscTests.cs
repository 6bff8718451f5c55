using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiscTests
{
	[DebugCommand("misc-add", description = "adds two numbers", aliases = new[] { "madd" })]
	static int Add(int a, int b) { return a + b; }

	/// The debug console's steps: find every command by its attribute, then run one by name or
	/// alias. Called in a process of its own (see TestProgram), as the test runner's own assemblies
	/// carry attributes that cannot be read.
	public static string RunDebugCommands()
	{
		DebugCommand.Initialize_DebugCommand();
		return string.Join("|", new object[] {
			string.Join(",", DebugCommand.GetCommands()),
			DebugCommand.RunCommand("misc-add", new[] { "2", "3" }),
			DebugCommand.RunCommand("madd", new[] { "3", "4" }),
			DebugCommand.RunCommand("no-such-command", new string[0]) ?? "null",
			DebugCommand.GetCommandString("misc-add").Replace("\n", "/").Replace("\t", ""),
		});
	}

	[Fact]
	public void DebugCommandIsFoundByItsAttributeAndRunByNameOrAlias()
	{
		var start = new ProcessStartInfo("dotnet", "exec \"" + typeof(MiscTests).Assembly.Location + "\" debug-commands")
		{
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		using (var process = Process.Start(start))
		{
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.Equal("misc-add|5|7|null|misc-add <a> <b>/adds two numbers/Alias: madd",
				output.Split('\n').Last(l => l.Length > 0).Trim());
		}
	}

	/// The music as a battle starts, through Sounds as the battle states call it: the set-up
	/// prepares the battle tracks and plays the battle track, the last wave plays its boss's track.
	/// Downloaded tracks are not in the cache, so each falls back to its built-in track.
	[Fact]
	public void BattleMusicStartsAndSwitchesToTheBossThroughSounds()
	{
		Engine.Reset();
		Host.Register();
		SceneBuilder.Add("ResourceManager", "ResourceManager");
		var sounds = (Sounds)SceneBuilder.Add("Sounds", "Sounds");
		Host.Step();

		bool prepared = false;
		sounds.PrepareBGM(new List<BGMClips> { BGMClips.BGM_Battle_DL, BGMClips.BGM_Skill_DL }, () => prepared = true);
		Assert.True(prepared);
		sounds.PlayBGM(BGMClips.BGM_Battle_DL);
		Host.Step();
		Assert.Equal(BGMClips.BGM_Battle, sounds.CurrentBGMId);
		Assert.Equal("BGM_Battle", sounds.m_BGMPlayer.clip.name);
		Assert.True(sounds.m_BGMPlayer.isPlaying);

		sounds.PlayBGM(BGMClipPair.GetBGMByBoss(CHARA_TYPE.DRAGON));
		Host.Step();
		Assert.Equal(BGMClips.BGM_Boss, sounds.CurrentBGMId);
		AudioClip boss = sounds.m_BGMPlayer.clip;
		Assert.Equal("BGM_Boss", boss.name);

		// Another track with the same fallback leaves the playing one as it is.
		sounds.PlayBGM(BGMClips.BGM_Frog_DL);
		Host.Step();
		Assert.Same(boss, sounds.m_BGMPlayer.clip);

		sounds.StopBGM();
		Assert.Equal(BGMClips.ERROR, sounds.CurrentBGMId);
		Assert.False(sounds.m_BGMPlayer.isPlaying);
	}
}

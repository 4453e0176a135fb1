/*
 * Drives the menu scene with text commands passed to Do, such as click, wait and screen. It then
 * checks the returned screen dump, the objects Player.Find locates and the game's state. StartWith
 * writes key=value lines to the prefs file before Player.Start, so a test that calls it begins
 * from that saved progress. The screen assertions match exact fragments of the dump: sprite names
 * in brackets, quoted label text and the trailing sounds line.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu jobs, played through the example's MenuScene.</summary>
public class MenuTests : GameTest
{
	void StartWith(params string[] savedPrefs)
	{
		// The lines are written before Player.Start is given the path, so the saved values are
		// there when the game starts.
		File.WriteAllLines(prefs, savedPrefs);
		Player.Start(prefs);
	}

	[Fact]
	public void TheMainMenuShowsWithTheProgressAndSoundFlagsSaved()
	{
		// A value of 0 for the Locked keys must leave level 1 and pack 1 Open, and 0 for both
		// sound flags must leave sound off, with the dump ending in "sounds: -".
		StartWith("SoundEnabled=0", "MusicEnabled=0", "Level1Locked=0", "Pack1Locked=0");
		string screen = Do("screen");
		foreach (string button in new[] { "PlayButton", "SettingsButton", "CreditsButton", "UpgradesButton", "ExitButton" })
			Assert.Contains(button, screen);
		Assert.EndsWith("sounds: -", screen);
		Assert.False(GameManager.GetSoundManager().SoundEnabled);
		Assert.Equal(PlayerData.LockState.Open, Game.playerData.levelsStates[1]);
		Assert.Equal(PlayerData.LockState.Open, Game.playerData.packsStates[1]);
	}

	[Fact]
	public void ButtonsGoFromMenuToMenu()
	{
		// Each pair is a button and an object that appears only in the menu it opens, and the main
		// menu must be gone afterwards. Every button but PlayButton is followed by BackButton, so
		// PlayButton comes last and leaves pack selection open for the steps below.
		foreach (var (button, shows) in new[] { ("SettingsButton", "SoundButton"), ("CreditsButton", "Credits/BackButton"), ("UpgradesButton", "BonusColumn"), ("PlayButton", "Pack1") })
		{
			Do("click " + button, "wait 0.1");
			Assert.NotNull(Player.Find(shows));
			Assert.Null(Player.Find("MainMenu"));
			if (button != "PlayButton") Do("click BackButton", "wait 0.1");
		}
		// Pack1 then Point1 opens the level card (StartGame). BackButton returns to SelectPack,
		// and PlayButton on the card loads the Prototype scene.
		Do("click Pack1", "wait 2", "click Point1", "wait 2");
		Assert.NotNull(Player.Find("StartGame"));
		Do("click BackButton", "wait 0.1");
		Assert.NotNull(Player.Find("SelectPack"));
		Do("click Point1", "wait 2", "click PlayButton");
		Assert.Equal("Prototype", Host.CurrentScene);
	}

	[Fact]
	public void AnOpenPackZoomsAndDrawsThePathThroughItsUnlockedLevelsALockedOneCantBeClicked()
	{
		StartWith("Level1Locked=0");
		Do("click PlayButton", "wait 0.1");
		Assert.Contains("Pack2 [UI_pack2_lock]", Do("screen"));
		Do("click Pack2", "wait 1");
		// 384 is the orthographic size with no pack zoomed, and the locked Pack2 leaves it there.
		// The open Pack1 zooms to 230 and draws more than five path points, which BackButton
		// removes again.
		Assert.Equal(384, Camera.main.orthographicSize);
		Do("click Pack1", "wait 2.5");
		Assert.Equal(230, Camera.main.orthographicSize);
		Assert.True(All<tk2dSprite>().Count(s => s.ShownName == "UI_path_point") > 5);
		Assert.NotNull(Player.Find("Pack1/Point2"));
		Do("click BackButton", "wait 2");
		Assert.Equal(384, Camera.main.orthographicSize);
		Assert.Equal(0, All<tk2dSprite>().Count(s => s.ShownName == "UI_path_point"));
		// Without Pack1Locked=0 the ZoneEnded mark is absent. The next test sets that key and
		// expects both the mark and Pack2's unlocked sprite.
		Assert.Null(Player.Find("Pack1/ZoneEnded"));
	}

	[Fact]
	public void AFinishedPackShowsItsEndMark()
	{
		StartWith("Pack1Locked=0");
		Do("click PlayButton", "wait 0.1");
		Assert.Contains("Pack2 [UI_pack2]", Do("screen"));
		Assert.NotNull(Player.Find("Pack1/ZoneEnded"));
	}

	[Fact]
	public void ALevelCardShowsTheBestScoresStarsZombiesAndAmmunition()
	{
		// The Level0 keys fill the card shown as LEVEL 1. Score3 has no key, so it shows "-".
		// Zombies=3 must give KillCount a child 3 but no child 4.
		StartWith("Level0Score1=900", "Level0Score2=800", "Level0Stars=2", "Level0Zombies=3");
		Do("click PlayButton", "click Pack1", "wait 2", "click Point1", "wait 2");
		string screen = Do("screen");
		// Each slot's sprite name must be followed on the next dump line by its Count label, so
		// these strings embed the dump's newline and indentation. Only three slots may appear.
		foreach (string shown in new[] { "LEVEL 1", "Score1 \"900\"", "Score2 \"800\"", "Score3 \"-\"", "Star1 [Etoile_on]", "Star2 [Etoile_off]",
			"Slot0 [Oeil]\n        Count \"1\"", "Slot1 [Crane]\n        Count \"3\"", "Slot2 [Estomac]\n        Count \"1\"" })
			Assert.Contains(shown, screen);
		Assert.DoesNotContain("Slot3", screen);
		Assert.NotNull(Player.Find("KillCount/3"));
		Assert.Null(Player.Find("KillCount/4"));
	}

	[Fact]
	public void TheSoundAndMusicSwitchesShowTheirBarsAndPauseAndResumeTheMusic()
	{
		Do("click SettingsButton", "wait 0.1");
		Assert.Null(Player.Find("SoundButton/SoundBar"));
		// The AudioSource is fetched before the clicks so the same source can be checked after
		// each toggle.
		AudioSource music = GameObject.Find("MenuManager").audio;
		Do("click SoundButton", "click MusicButton");
		Assert.NotNull(Player.Find("SoundButton/SoundBar"));
		Assert.NotNull(Player.Find("MusicButton/MusicBar"));
		Assert.False(Game.playerData.SoundEnabled);
		Assert.False(music.isPlaying);
		// A second MusicButton click resumes the music while sound stays off, so the status line
		// names music only.
		Do("screen", "click MusicButton");
		Assert.True(music.isPlaying);
		Assert.EndsWith("sounds: music", Do("screen"));
	}

	[Fact]
	public void TheCreditsRollUpward()
	{
		Do("click CreditsButton", "wait 0.1");
		// The first child whose name begins with CreditLabel is tracked. After one second it must
		// have risen 100 units, compared to zero decimals, and after six more it must be
		// deactivated.
		Transform first = GameObject.Find("Credits").transform.Cast<Transform>().First(t => t.name.StartsWith("CreditLabel"));
		float y = first.position.y;
		Do("wait 1");
		Assert.Equal(y + 100, first.position.y, 0);
		Do("wait 5");
		Assert.False(first.gameObject.active);
		Assert.Contains("\"Thanks for playing\"", Do("screen"));
	}

	[Fact]
	public void TheUpgradeMenuShowsEachSlotsLevelAndASlotsPopup()
	{
		// Skull1=2 must show level 2 on SkullColumn/Sprite1, and the slot's popup must show a cost
		// of 2500.
		StartWith("Skull1=2");
		Do("click UpgradesButton", "wait 0.1");
		Assert.Null(Player.Find("Popup"));
		Assert.Equal("2", Player.Find("SkullColumn/Sprite1").transform.Find("LevelLabel").GetComponent<tk2dTextMesh>().ShownText);
		Do("click SkullColumn/Sprite1");
		string screen = Do("screen");
		foreach (string shown in new[] { "\"Cost : 2500\"", "\"Skull\"", "UpgradeLevel \"2\"", "\"Skull level 2\"" })
			Assert.Contains(shown, screen);
		Do("click CloseButton");
		Assert.Null(Player.Find("Popup"));
	}

	[Fact]
	public void DeletingTheProgressAndExitingLeaveAnEmptyPrefsFile()
	{
		StartWith("Level0Score1=900", "Level1Locked=0");
		// DeleteButton is pressed inside settings, and BackButton returns to the main menu, where
		// ExitButton requests a quit. The prefs file must then hold no lines.
		Do("click SettingsButton", "click DeleteButton", "click BackButton", "click ExitButton");
		Assert.True(Host.QuitRequested);
		Assert.Empty(File.ReadAllLines(prefs));
	}
}

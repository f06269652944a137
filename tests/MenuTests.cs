/*
 * Boots the game through Play and Scenes, clicks menu buttons and checks the state, loaded level,
 * music and mute that follow. The SaveManager tests each point the data folder at a new temporary
 * directory, then check the saved file's round trip, how best scores merge per field and what
 * happens on bad input.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using SniperSquirrel.ScoreSaving;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The default 1280x720 screen is 16:9, so endless play must leave out each of these canvases.
	/// </summary>
	static readonly string[] OtherCanvases = { "4:3 Canvas", "3:2 Canvas", "16:10 Canvas", "5:3 Canvas" };

	/// <summary>
	/// Each call sets a new GUID folder, so no save file from another test is seen. Reading
	/// persistentDataPath creates the folder, and the returned path is the file read back in
	/// ClearDataResetsSavedBestOnDisk.
	/// </summary>
	static string Fresh()
	{
		Engine.DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		return Application.persistentDataPath + "/sniperSave.json";
	}

	static ScoreData S(int points, float time, int bolts)
	{
		return new ScoreData { Points = points, TimeToComplete = time, BoltsUsed = bolts };
	}

	/// <summary>
	/// This is the AudioSource on the GameManager's own object, which plays the menu and play
	/// music.
	/// </summary>
	static AudioSource Music { get { return Play.Game.GetComponent<AudioSource>(); } }

	static bool Interactable(string name) { return GameObject.Find(name).GetComponent<Button>().interactable; }

	[Fact]
	public void BootSizesScreenShowsLogosThenMenuWithMusic()
	{
		Play.Boot("size=1024x768");
		Assert.Equal("4:3 Canvas", Scenes.Get(Play.Game, "_canvasTag"));
		Play.Boot();
		Assert.Equal("16:9 Canvas", Scenes.Get(Play.Game, "_canvasTag"));
		// The scale is screen height over 320, so at 720 pixels it is 2.25.
		Assert.Equal(720f / 320f, Play.Game.ObjectScale.y);
		Assert.Equal(GameState.Logos, Play.Game.State);
		// After 1.6 seconds the logos are done, and the menu is level 2.
		Play.Wait(1.6f);
		Assert.Equal(GameState.MainMenu, Play.Game.State);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Same(Play.Game.MenuBGSound, Music.clip);
		Assert.True(Music.isPlaying);
	}

	[Fact]
	public void MuteStopsSoundAndIsRestoredAtNextStart()
	{
		Play.Boot();
		Play.Wait(2);
		Program.Click("MuteBtn");
		Assert.True(Play.Game.AudioManager.IsMuted);
		Assert.DoesNotContain(Play.Game.GetComponentsInChildren<AudioSource>(), s => s.isPlaying);
		// Scenes.Boot rather than Play.Boot keeps the same data folder, so the second start reads
		// the mute setting that the click saved.
		Scenes.Boot();
		Play.Wait(2);
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(Play.Game.AudioManager.IsMuted);
		Assert.False(Music.isPlaying);
		Assert.False(Interactable("MuteBtn"));
		Assert.True(Interactable("UnmuteBtn"));
	}

	[Fact]
	public void ClearDataResetsSavedBestOnDisk()
	{
		string file = Fresh();
		// The best is written before booting, so the menu's SaveManager loads 500 from disk;
		// Scenes.Boot keeps the folder that Fresh chose.
		new SaveManager().SetInfiniteScore(S(500, 30, 4));
		Scenes.Boot();
		Play.Wait(2);
		var game = (SaveManager)Scenes.Get(Play.Game, "_saveManager");
		Assert.Equal(500, game.InfiniteScore.Points);
		Program.Click("ClearDataBtn");
		Assert.Equal(0, game.InfiniteScore.Points);
		var best = JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("InfiniteScoreData");
		Assert.Equal(0, best.GetProperty("Points").GetInt32());
		Assert.Equal(0, best.GetProperty("TimeToComplete").GetSingle());
	}

	[Fact]
	public void QuitBtnEndsProgram()
	{
		Play.Boot();
		Play.Wait(2);
		Program.Click("QuitBtn");
		Assert.True(Engine.QuitRequested);
		// Once quit is requested, Run returns false and plays no further frames.
		Assert.False(Program.Run("frames 1"));
	}

	[Fact]
	public void StartBtnSetsUpEndlessPlay()
	{
		Play.Endless();
		Assert.Equal(3, Application.loadedLevel);
		Assert.NotNull(GameObject.FindWithTag("16:9 Canvas"));
		Assert.All(OtherCanvases, t => Assert.Null(GameObject.FindWithTag(t)));
		Assert.Equal("0", Play.Text("ScoreText"));
		Assert.Equal("000", Play.Text("TimeText"));
		Assert.Null(GameObject.FindWithTag("PausePanel"));
		Assert.Null(GameObject.FindWithTag("GameOverPanel"));
		Assert.NotNull(GameObject.Find("DebugBtn"));
		Assert.NotNull(Play.Game.Player);
		// This is the bottom-left corner of the view. The player must start within 20 units to its
		// right and 32 × 2.25 + 8 = 80 units above it.
		Vector3 corner = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 2));
		Vector3 at = Play.Game.Player.transform.position;
		Assert.InRange(at.x - corner.x, 0, 20);
		Assert.Equal(corner.y + 32 * Play.Game.ObjectScale.y + 8, at.y, 3);
		Assert.Equal("play music", Music.clip.name);
		Assert.True(Music.isPlaying);
		Play.Wait(3);
		// The time text is padded to three digits, so three seconds shows as 003.
		Assert.Equal("003", Play.Text("TimeText"));
		// Passing _isDebug=false as a boot argument takes the debug button away.
		Play.Endless(false, "_isDebug=false");
		Assert.Null(GameObject.Find("DebugBtn"));
	}

	[Fact]
	public void SaveFileRoundTrip()
	{
		Fresh();
		var save = new SaveManager();
		save.SetInfiniteScore(new ScoreData { Points = 700, TimeToComplete = 12.5f, BoltsUsed = 9, Acorns = 3 });
		// This stores the score for act 2, slot 5.
		save.SetActScore(S(50, 0, 0), 2, 5);
		var back = new SaveManager();
		Assert.Equal(700, back.InfiniteScore.Points);
		Assert.Equal(12.5f, back.InfiniteScore.TimeToComplete);
		Assert.Equal(9, back.InfiniteScore.BoltsUsed);
		Assert.Equal(3, back.InfiniteScore.Acorns);
		Assert.Equal(50, back.Act02Scores[5].Points);
		Assert.Equal(20, back.ChallengeScores.Count);
	}

	[Fact]
	public void EachFieldKeepsItsBest()
	{
		Fresh();
		var save = new SaveManager();
		save.SetInfiniteScore(S(100, 50, 10));
		save.SetInfiniteScore(S(80, 60, 5));
		var inf = save.InfiniteScore;
		// Each field keeps its best separately: 100 points beats 80, and for the infinite score
		// the larger time (60) and the larger bolt count (10) are kept.
		Assert.Equal(new object[] { 100, 60f, 10 }, new object[] { inf.Points, inf.TimeToComplete, inf.BoltsUsed });
		save.SetChallengeScore(S(100, 50, 10), 1);
		// Challenge 1 sits at index 0, and a first score in an empty slot is taken as it is.
		var fresh = save.ChallengeScores[0];
		Assert.Equal(new object[] { 100, 50f, 10 }, new object[] { fresh.Points, fresh.TimeToComplete, fresh.BoltsUsed });
		// The slot object is edited in place, so the assertion below sees whatever SetActScore
		// changed on that same object.
		var slot = save.Act01Scores[3];
		slot.Points = 100;
		slot.TimeToComplete = 50;
		slot.BoltsUsed = 10;
		save.SetActScore(S(80, 40, 12), 1, 3);
		// For act scores the smaller time wins, 40 over 50, and the smaller bolt count wins, 10
		// over 12, unlike the infinite score above.
		Assert.Equal(new object[] { 100, 40f, 10 }, new object[] { slot.Points, slot.TimeToComplete, slot.BoltsUsed });
		// A new SaveManager reads the file, which proves SetActScore saved the new time.
		Assert.Equal(40f, new SaveManager().Act01Scores[3].TimeToComplete);
	}

	[Fact]
	public void BadInputsGiveFreshDataWithoutThrowing()
	{
		string file = Fresh();
		var save = new SaveManager();
		save.SetActScore(S(999, 1, 1), 4, 0);
		// Act 4, slot 0 is expected to leave no file behind.
		Assert.False(File.Exists(file));
		// A file that is not valid JSON must still load as fresh data, with all 20 challenge
		// slots.
		File.WriteAllText(file, "not json {{");
		var garbage = new SaveManager();
		Assert.Equal(0, garbage.InfiniteScore.Points);
		Assert.Equal(20, garbage.ChallengeScores.Count);
	}
}

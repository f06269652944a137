/*
 * Drives the endless game mode through scripted drops, swipes, clicks and frame steps, and checks
 * scoring, hit reactions, misses, pausing and the round-ending flows. Each test starts a round
 * with Play.Endless, places falling objects with Play.Drop at viewport positions converted by At,
 * and advances time with Frames or Play.Wait so the engine's contact and timer logic runs. Hit
 * scores through the same collision path as real play by moving the target onto a freshly fired
 * bolt. Tests that need misses to end the round pass "_isDebug=false"; the default round keeps
 * playing after three misses, as DebugMissesAndUncountedObjectsDontEndRound asserts.
 */
using System.Linq;
using SniperSquirrel.FallingObject;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScoringTests
{
	/// <summary>
	/// Viewport fractions run from 0 to 1 across the camera view, so (0.5, 0.9) is centred near the
	/// top; z is forced to 0 to keep objects on the 2D play plane.
	/// </summary>
	static Vector3 At(float x, float y)
	{
		Vector3 p = Camera.main.ViewportToWorldPoint(new Vector3(x, y, 0));
		return new Vector3(p.x, p.y, 0);
	}

	static GameObject Fire()
	{
		// A fixed lower-left to upper-right swipe lasting 0.6 seconds; the bolt is found by tag,
		// so Fire returns null when no bolt was spawned, which the stun test relies on.
		Program.Swipe(new Vector2(200, 100), new Vector2(600, 500), 0.6f);
		return GameObject.FindWithTag("Bolt");
	}

	static void Frames(int n) { Engine.RunFrames(n, Program.FrameLength); }

	/// <summary>Fires a bolt and puts the object on it; the frames' contacts do the rest.</summary>
	static void Hit(FallingObjectBase fo)
	{
		fo.transform.position = At(0.5f, 0.9f);
		fo.transform.position = Fire().transform.position;
		Frames(2);
	}

	static int Count(string name) { return Engine.SceneObjects().Count(g => g.name == name); }

	/// <summary>
	/// Missed0i is the i-th miss marker; its override sprite stays null until that miss has been
	/// recorded.
	/// </summary>
	static Sprite Missed(int i) { return GameObject.Find("Missed0" + i).GetComponent<Image>().overrideSprite; }

	[Fact]
	public void BoltHitScoresAndPopsTextSparksAndSound()
	{
		Play.Endless(false, "_isDebug=false");
		var acorn = Play.Drop<FallingObjectNormal>("Acorn", At(0.5f, 0.9f));
		Hit(acorn);
		Assert.False(acorn.gameObject.activeSelf);
		// An acorn scores 100; its floating score text and sparks are clones that are gone after
		// about 1.2 seconds.
		Assert.Equal("100", Play.Text("ScoreText"));
		Assert.Equal(1, Count("ScoreText(Clone)"));
		GameObject sparks = GameObject.Find("Sparks(Clone)");
		Assert.True(sparks.particleSystem.isPlaying);
		Assert.Contains(Play.Game.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "pop");
		Play.Wait(1.2f);
		Assert.Equal(0, Count("ScoreText(Clone)"));
		Assert.True(sparks == null);
	}

	[Fact]
	public void PointsFloorAtZeroAndTimeBonusPaysOnce()
	{
		Play.Endless();
		GameManager g = Play.Game;
		g.IncrementPoints(100);
		// Points are clamped at zero: 100 then -500 yields 0 rather than -400, and the HUD text
		// follows.
		g.IncrementPoints(-500);
		Assert.Equal(0, g.Score.Points);
		Assert.Equal("0", Play.Text("ScoreText"));
		// A completion time of 1000.5 pays a one-off bonus of 1000 points and sets TimeBonuses to
		// 1, while the time display reads 000; adding 2 more shows 002 with no second bonus.
		g.IncrementTimeToComplete(1000.5f);
		Assert.Equal(1000, g.Score.Points);
		Assert.Equal(1, g.Score.TimeBonuses);
		Assert.Equal("000", Play.Text("TimeText"));
		g.IncrementTimeToComplete(2f);
		Assert.Equal(1000, g.Score.Points);
		Assert.Equal("002", Play.Text("TimeText"));
	}

	[Fact]
	public void TwoStageTakesTwoBoltsAndShrugsOffExplosions()
	{
		Play.Endless(false, "_isDebug=false");
		var walnut = Play.Drop<FallingObjectTwoStage>("Walnut", At(0.5f, 0.9f));
		// The first hit leaves the walnut active and pays only PointsOnFirstHit; the second hit
		// removes it and adds BaseValue.
		Hit(walnut);
		Assert.True(walnut.gameObject.activeSelf);
		Assert.Equal(walnut.PointsOnFirstHit, Play.Game.Score.Points);
		Hit(walnut);
		Assert.False(walnut.gameObject.activeSelf);
		Assert.Equal(walnut.PointsOnFirstHit + walnut.BaseValue, Play.Game.Score.Points);

		var acorn = Play.Drop<FallingObjectNormal>("Acorn", At(0.3f, 0.8f));
		var nut = Play.Drop<FallingObjectTwoStage>("Walnut", At(0.7f, 0.8f));
		// An explosion spawned on each object kills the acorn, but the two-stage walnut survives
		// untouched with Health 2.
		foreach (Component c in new Component[] { acorn, nut })
			Object.Instantiate(Scenes.Prefabs["Explosion"], c.transform.position, Quaternion.identity);
		Frames(2);
		Assert.False(acorn.gameObject.activeSelf);
		Assert.True(nut.gameObject.activeSelf);
		Assert.Equal(2, nut.Health);
	}

	[Fact]
	public void BombThrowsScaledPiecesAndStunsPlayer()
	{
		Play.Endless(false, "_isDebug=false");
		var bomb = Play.Drop<FallingObjectExploding>("Bomb", At(0.5f, 0.9f));
		Hit(bomb);
		var pieces = Engine.SceneObjects().Where(g => g.name == "Piece(Clone)").ToList();
		// Piece count is checked through launch directions: each velocity angle from Atan2 is
		// rounded to two decimals, so NumberOfPieces pieces must fly along that many distinct
		// headings.
		Assert.Equal(bomb.NumberOfPieces, pieces.Select(p => System.Math.Round(System.Math.Atan2(p.rigidbody2D.velocity.y, p.rigidbody2D.velocity.x), 2)).Distinct().Count());
		Assert.All(pieces, p => Assert.Equal(2 * Play.Game.ObjectScale.y, p.transform.localScale.y, 3));
		// While stunned, swiping spawns no bolt; after TimeToStunPlayer elapses, firing works
		// again.
		Assert.False(Play.Game.Player.CanShoot);
		Assert.True(Fire() == null);
		Play.Wait(bomb.TimeToStunPlayer);
		Assert.True(Play.Game.Player.CanShoot);
		Assert.True(Fire() != null);
	}

	[Fact]
	public void ClockHalvesGravityAndSlowsAFreshFallerOnce()
	{
		Play.Endless(false, "_isDebug=false");
		var other = Play.Drop<FallingObjectNormal>("Acorn", At(0.7f, 0.9f));
		var clock = Play.Drop<FallingObjectSlowTime>("Clock", At(0.5f, 0.9f));
		clock.transform.position = Fire().transform.position;
		Rigidbody2D body = other.rigidbody2D;
		// Expected vertical velocity after one frame of normal gravity, vy + g × gravityScale ×
		// frame length; the clock hit in that same frame must halve it.
		float v = body.velocity.y + Physics2D.gravity.y * body.gravityScale * Program.FrameLength;
		Frames(1);
		Assert.False(clock.gameObject.activeSelf);
		Assert.Equal(0.5f, Play.Game.GravityMultiplier);
		Assert.Equal(v * 0.5f, body.velocity.y, 3);
	}

	[Fact]
	public void ReusedFallerFallsAtItsScaledSpeed()
	{
		Play.Endless();
		var acorn = Play.Drop<FallingObjectNormal>("Acorn", At(0.5f, 0.9f));
		Frames(1);
		// Killing, reactivating and dropping again must reset velocity to the prefab's MoveSpeed.y
		// multiplied by ObjectScale.y.
		acorn.Kill();
		acorn.gameObject.SetActive(true);
		acorn.Drop();
		float speed = Scenes.Prefabs["Acorn"].GetComponent<MovementComponent2D>().MoveSpeed.y * Play.Game.ObjectScale.y;
		Assert.Equal(speed, acorn.rigidbody2D.velocity.y, 3);
	}

	[Fact]
	public void StarGivesExplodingBoltWhoseBlastKillsObjects()
	{
		Play.Endless(false, "_isDebug=false");
		var powerups = Play.Game.PowerupController;
		Hit(Play.Drop<FallingObjectPowerup>("Star", At(0.5f, 0.9f)));
		Assert.Equal(PowerupType.Explode, powerups.GetActivePowerup());

		var acorn = Play.Drop<FallingObjectNormal>("Acorn", At(0.5f, 0.9f));
		GameObject bolt = Fire();
		// Firing consumes the Explode powerup, but the explosion only appears once the bolt hits,
		// at the bolt's LastOnScreenPosition.
		Assert.Equal(PowerupType.None, powerups.GetActivePowerup());
		Assert.True(GameObject.Find("Explosion(Clone)") == null);
		acorn.transform.position = bolt.transform.position;
		Frames(2);
		GameObject boom = GameObject.Find("Explosion(Clone)");
		Assert.Equal(bolt.GetComponent<BoltBehaviour>().LastOnScreenPosition, boom.transform.position);

		var victim = Play.Drop<FallingObjectNormal>("Acorn", At(0.5f, 0.9f));
		victim.transform.position = boom.transform.position;
		Frames(2);
		Assert.False(victim.gameObject.activeSelf);
		// The total of 200 covers the acorn hit by the bolt plus the blast's victim.
		Assert.Equal(200, Play.Game.Score.Points);
	}

	[Fact]
	public void PowerupQueueDropsOldestPastThree()
	{
		Play.Endless();
		var powerups = Play.Game.PowerupController;
		// Four powerups go into a three-slot queue, so the oldest, Explode, is dropped; using them
		// yields Looping, Chain, Looping, then None once empty.
		foreach (PowerupType t in new[] { PowerupType.Explode, PowerupType.Looping, PowerupType.Chain, PowerupType.Looping })
			powerups.GivePlayerPowerup(t, null);
		Assert.Equal(new[] { PowerupType.Looping, PowerupType.Chain, PowerupType.Looping, PowerupType.None },
			Enumerable.Range(0, 4).Select(i => powerups.UseActivePowerup()));
	}

	[Fact]
	public void ThirdMissEndsRoundWithGameOverPanel()
	{
		Play.Endless(false, "_isDebug=false");
		Play.Game.IncrementPoints(250);
		Play.Drop<FallingObjectNormal>("Acorn", At(0.3f, 0.1f));
		Play.Drop<FallingObjectNormal>("Acorn", At(0.6f, 0.1f));
		// Acorns dropped at viewport height 0.1 fall off-screen within 2.5 seconds, each counting
		// as a miss.
		Play.Wait(2.5f);
		Assert.NotNull(Missed(2));
		Assert.Null(Missed(3));
		Assert.Equal(GameState.InfinitePlay, Play.Game.State);

		Play.Drop<FallingObjectNormal>("Acorn", At(0.5f, 0.1f));
		Play.Wait(2.5f);
		Assert.NotNull(Missed(3));
		Assert.Equal(GameState.InfiniteGameOver, Play.Game.State);
		Assert.All(Play.Game.Player.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
		Assert.NotNull(GameObject.Find("GameOverPanel"));
		Assert.True(GameObject.Find("PauseBtn") == null);
		// Round time is formatted to three digits; the pattern requires between 1 and 9 whole
		// seconds.
		string time = ((int)Play.Game.Score.TimeToComplete).ToString("D3");
		Assert.Matches("^00[1-9]$", time);
		Assert.Equal("250", Play.Text("PlayerScoreText"));
		Assert.Equal(time, Play.Text("PlayerTimeText"));
		// With no earlier rounds, high score and best time take this round's values.
		Assert.Equal("250", Play.Text("HighScoreText"));
		Assert.Equal(time, Play.Text("BestTimeText"));
	}

	[Fact]
	public void DebugMissesAndUncountedObjectsDontEndRound()
	{
		Play.Endless();
		var walnut = Play.Drop<FallingObjectTwoStage>("Walnut", At(0.3f, 0.1f));
		var uncounted = Play.Drop<FallingObjectNormal>("Acorn", At(0.6f, 0.1f));
		// Neither the two-stage walnut nor an object with IsCountedForMiss false marks a miss;
		// three counted misses fill the markers yet the round continues.
		uncounted.IsCountedForMiss = false;
		Play.Wait(2.5f);
		Assert.False(walnut.gameObject.activeSelf || uncounted.gameObject.activeSelf);
		Assert.Null(Missed(1));
		for (int i = 1; i <= 3; i++)
			Play.Drop<FallingObjectNormal>("Acorn", At(0.2f * i, 0.1f));
		Play.Wait(2.5f);
		Assert.NotNull(Missed(3));
		Assert.Equal(GameState.InfinitePlay, Play.Game.State);
	}

	[Fact]
	public void PauseStopsGameTimeUntilUnpaused()
	{
		Play.Endless();
		Play.Wait(1.5f);
		Program.Click("PauseBtn");
		Assert.NotNull(GameObject.Find("PausePanel"));
		// No round has finished yet, so the pause panel shows a high score of 0 and a best time of
		// 000.
		Assert.Equal("0", Play.Text("HighScoreText"));
		Assert.Equal("000", Play.Text("BestTimeText"));
		Assert.Equal(0f, Time.timeScale);
		string time = Play.Text("TimeText");
		Play.Wait(2);
		// With timeScale at 0 the time text is frozen across two seconds of waiting.
		Assert.Equal(time, Play.Text("TimeText"));
		Program.Click("UnpauseBtn");
		Play.Wait(1.2f);
		Assert.Equal(1f, Time.timeScale);
		Assert.NotEqual(time, Play.Text("TimeText"));
	}

	[Fact]
	public void RestartReplaysAndAfterTenMinutesShowsAdFirst()
	{
		Play.Endless();
		PlayerBehaviour player = Play.Game.Player;
		Play.Game.IncrementPoints(100);
		// The debug button ends the round, so Restart is available without any misses.
		Program.Click("DebugBtn");
		Program.Click("RestartBtn");
		Frames(2);
		Assert.Equal(GameState.InfinitePlay, Play.Game.State);
		Assert.Equal("0", Play.Text("ScoreText"));
		// The old player was destroyed, and Unity's destroyed objects compare equal to null.
		Assert.True(player == null);
		Assert.True(Play.Game.Player != null);

		AndroidJavaObject.connectivity = false;
		Program.Click("PauseBtn");
		// A single 601-second frame pushes elapsed play past ten minutes, so the next restart goes
		// through PreInfiniteInterstitial first.
		Engine.RunFrame(601f);
		Program.Click("RestartBtn");
		Assert.Equal(GameState.PreInfiniteInterstitial, Play.Game.State);
		Assert.NotNull(GameObject.Find("AdIndicator"));
		// With connectivity off, the ad step completes within two frames and normal time scale
		// returns.
		Frames(2);
		Assert.Equal(GameState.InfinitePlay, Play.Game.State);
		Assert.Null(GameObject.Find("AdIndicator"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void QuitAndDebugButtonsEndRoundAsGameOver()
	{
		// Each click sequence gets a fresh round: pause then quit, or the debug button alone.
		foreach (string[] clicks in new[] { new[] { "PauseBtn", "QuitBtn" }, new[] { "DebugBtn" } })
		{
			Play.Endless();
			foreach (string name in clicks)
				Program.Click(name);
			Assert.Equal(GameState.InfiniteGameOver, Play.Game.State);
			Assert.NotNull(GameObject.Find("GameOverPanel"));
		}
	}
}

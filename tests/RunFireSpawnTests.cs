/*
 * Plays endless mode frame by frame and through Program.Swipe. It checks that the run speeds up,
 * that the camera, background tiles and terrain pieces follow, how bolts fire from swipes, and
 * when and where the spawner drops objects. Call reaches private SpawnManager methods through
 * reflection, and Scenes.Get and Scenes.Set read and write its private fields.
 */
using System;
using System.Linq;
using System.Reflection;
using SniperSquirrel.RandomTerrain;
using UnityEngine;
using Xunit;

public class RunFireSpawnTests
{
	static GameObject[] Bolts() { return GameObject.FindGameObjectsWithTag("Bolt"); }

	static void Swipe(float x0, float y0, float x1, float y1, float seconds = 0.6f) { Program.Swipe(new Vector2(x0, y0), new Vector2(x1, y1), seconds); }

	static SpawnManager Spawner() { return (SpawnManager)UnityEngine.Object.FindObjectOfType(typeof(SpawnManager)); }

	static object Call(SpawnManager sm, string method, params object[] args)
	{
		return typeof(SpawnManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sm, args);
	}

	/// <summary>
	/// The player's run velocity is taken away here, leaving only the speed that the swipe gave the
	/// bolt.
	/// </summary>
	static float BoltSpeed(GameObject bolt) { return (bolt.rigidbody2D.velocity - Play.Game.Player.GetComponent<AutoMoveBehaviour>().Speed).magnitude; }

	[Fact]
	public void RunSpeedsUpWhileCameraBackgroundTerrainFollowAndSignGoes()
	{
		Play.Endless();
		Transform cam = Camera.main.transform, tile = GameObject.Find("Tile0").transform, piece = GameObject.Find("TerrainPiece 0").transform;
		GameObject sign = GameObject.Find("TutorialSign");
		Assert.Equal(Play.Game.ObjectScale, sign.transform.localScale);
		float camX = cam.position.x, tileJump = 0, pieceJump = 0;
		for (int i = 0; i < 660; i++)
		{
			float t = tile.localPosition.x, p = piece.position.x;
			Engine.RunFrame(Program.FrameLength);
			// The largest single-frame forward shift catches the moment a tile or piece is moved
			// ahead, not its ordinary motion.
			tileJump = Math.Max(tileJump, tile.localPosition.x - t);
			pieceJump = Math.Max(pieceJump, piece.position.x - p);
		}
		// At the 2.25 scale, the final speed is 300 × 2.25 = 675.
		Assert.Equal(300f * Play.Game.ObjectScale.y, Play.Game.Player.GetComponent<AutoMoveBehaviour>().Speed.x, 2);
		Assert.True(cam.position.x > camX + 3000);
		Assert.Equal(3 * 512f, tileJump, 1);
		Assert.Equal(((TerrainManager)UnityEngine.Object.FindObjectOfType(typeof(TerrainManager))).TerrainWidth, pieceJump, 1);
		// Unity equality counts the destroyed sign as null.
		Assert.True(sign == null);
		// This only checks that the type exists and has a parameterless constructor; if GetType
		// returns null, CreateInstance throws.
		Activator.CreateInstance(typeof(TerrainManager).Assembly.GetType("SniperSquirrel.RandomTerrain.TerrainPieceData"));
	}

	[Fact]
	public void SwipeFiresPooledBoltInItsDirectionPlusRunSpeedAndItDiesOffScreen()
	{
		Play.Endless();
		Swipe(300, 300, 600, 600);
		GameObject bolt = Assert.Single(Bolts());
		Vector2 v = bolt.rigidbody2D.velocity - Play.Game.Player.GetComponent<AutoMoveBehaviour>().Speed;
		Assert.True(v.x > 100);
		// A 45° up-right swipe should give about equal x and y speed, within 1.
		Assert.InRange(v.y - v.x, -1f, 1f);
		Play.Wait(2);
		Assert.False(bolt.activeSelf);
		Swipe(300, 300, 600, 600);
		// The bolt is deactivated once it leaves the screen, and the next swipe reuses that same
		// pooled object.
		Assert.Same(bolt, Assert.Single(Bolts()));
	}

	[Fact]
	public void ShortQuickDownwardAndCooldownSwipesFireNothing()
	{
		Play.Endless();
		// This swipe is too slow, the next one too short at about 42 pixels, and the third goes
		// downward; none of them may fire.
		Swipe(300, 300, 600, 600, 0.4f);
		Swipe(300, 300, 330, 330);
		Swipe(300, 600, 600, 300);
		Assert.Empty(Bolts());
		// With a five-second cooldown, the second swipe comes too soon to fire.
		Play.Game.Player.fireCooldown = 5;
		Swipe(300, 300, 600, 600);
		Swipe(300, 300, 600, 600);
		Assert.Single(Bolts());
	}

	[Fact]
	public void QuickerSwipeFiresFasterAndFoxLooksBackOnlyPastStraightUp()
	{
		Play.Endless();
		Animator fox = Play.Game.Player.GetComponentsInChildren<Animator>().First(a => a.gameObject.name == "Fox");
		// This swipe goes up and to the left, past straight up, and in 0.5 seconds rather than 2.
		Swipe(600, 300, 300, 600, 0.5f);
		Assert.True(fox.GetBool("look_back"));
		float fast = BoltSpeed(Assert.Single(Bolts()));
		Play.Wait(2);
		Swipe(300, 300, 600, 600, 2f);
		Assert.False(fox.GetBool("look_back"));
		float slow = BoltSpeed(Assert.Single(Bolts()));
		// At the 2.25 scale, the slow bolt's speed should be 0.5 × 200 × 2.25 = 225, give or take
		// 1.
		Assert.InRange(slow, 0.5f * 200 * Play.Game.ObjectScale.y - 1, 0.5f * 200 * Play.Game.ObjectScale.y + 1);
		Assert.True(fast > 3 * slow);
	}

	[Fact]
	public void MouseSwipeFiresWithoutTouch()
	{
		Play.Endless(false, "_isMobile=false");
		Swipe(300, 300, 600, 600);
		Assert.Single(Bolts());
	}

	[Fact]
	public void FallingObjectsAppearAfterFirstWaitAboveTheView()
	{
		Play.Endless(true);
		Camera cam = Camera.main;
		GameObject box = null;
		int frames = 0;
		// The loop waits at most 300 frames for the first falling object.
		while (box == null && frames++ < 300)
		{
			Engine.RunFrame(Program.FrameLength);
			box = GameObject.FindGameObjectsWithTag("FallingObject").FirstOrDefault();
		}
		Assert.InRange(frames * Program.FrameLength, 2.7f, 3.6f);
		Vector3 d = box.transform.position - cam.transform.position;
		// Dividing by the view size and adding 0.5 turns the offset from the camera's centre into
		// a viewport coordinate. The box must appear at 80% of the view's height, while x may lie
		// past the right edge, up to 2.05.
		Assert.InRange(d.y / (2 * cam.orthographicSize) + 0.5f, 0.79f, 0.81f);
		Assert.InRange(d.x / (2 * cam.orthographicSize * cam.aspect) + 0.5f, 0.35f, 2.05f);
	}

	[Fact]
	public void PoolIndexIsPickedByWeightAndNeverAtWeightZero()
	{
		Play.Endless();
		SpawnManager sm = Spawner();
		sm.FallingObjectsUsed = new FallingObjectList();
		foreach (int w in new[] { 5, 3, 0, 2 })
			sm.FallingObjectsUsed.FallingObjects.Add(new FallingObjectInfo { weight = w });
		sm.FallingObjectsUsed.RecalculateWeight();
		// A fixed seed makes the 10000 draws repeatable.
		UnityEngine.Random.seed = 7;
		var counts = new int[4];
		for (int i = 0; i < 10000; i++)
			counts[(int)Call(sm, "choosePoolIndex")]++;
		// The weights 5, 3, 0 and 2 add up to 10, so the expected counts are 5000, 3000, 0 and
		// 2000, each allowed ±200.
		Assert.InRange(counts[0], 4800, 5200);
		Assert.InRange(counts[1], 2800, 3200);
		Assert.Equal(0, counts[2]);
		Assert.InRange(counts[3], 1800, 2200);
	}

	[Fact]
	public void GenerationsShortenGapsLengthenAndSetBack()
	{
		Play.Endless(true);
		SpawnManager sm = Spawner();
		Scenes.Set(sm, "_generationLength", 1);
		Scenes.Set(sm, "_curGeneration", 5);
		Scenes.Set(sm, "_targetSetbackGen", 4);
		// Ranges holding a single value take chance out of the setback, so the generation and
		// target asserted below are exact.
		Scenes.Set(sm, "_setbackRange", new Vector2(2, 2));
		Scenes.Set(sm, "_genToSetbackRange", new Vector2(7, 7));
		Play.Wait(3.6f);
		Assert.Equal(2, Scenes.Get(sm, "_curGeneration"));
		Assert.Equal(7, Scenes.Get(sm, "_targetSetbackGen"));
		Assert.Equal(16, Scenes.Get(sm, "_generationLength"));
		Assert.Equal(new Vector2(0.25f, 1f), Scenes.Get(sm, "_currentTimeRange"));
		Call(sm, "setGeneration", 3);
		// Generation 2 spawns every 0.25 to 1 seconds and generation 3 every 0.1 to 0.75 seconds,
		// so higher generations drop objects more often.
		Assert.Equal(new Vector2(0.1f, 0.75f), Scenes.Get(sm, "_currentTimeRange"));
		// A negative generation is expected to end up at 0, with length 10 and gaps of 0.75 to 1.5
		// seconds.
		Call(sm, "setGeneration", -2);
		Assert.Equal(0, Scenes.Get(sm, "_curGeneration"));
		Assert.Equal(10, Scenes.Get(sm, "_generationLength"));
		Assert.Equal(new Vector2(0.75f, 1.5f), Scenes.Get(sm, "_currentTimeRange"));
	}
}

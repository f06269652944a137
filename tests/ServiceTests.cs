/*
 * Exercises the ad manager, sound manager, chain lightning, coroutine host, sorting and movement
 * helpers against the scripted engine. ProbeNetwork records each instance in a static list and
 * counts ShowAd calls, finishing each show at once, so ad tests can read which network was chosen
 * from Shows(). The constructor resets the engine and clears that list, because xUnit builds a new
 * class instance for each test, and _done counts OnAdCompleted events for the current test.
 * AndroidJavaObject.connectivity switches the network state the ad code sees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LansaDex.Ads;
using LansaDex.Ads.AdNetworks;
using LansaDex.Utility;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ProbeNetwork : InterstitialAdNetwork
{
	public static readonly List<ProbeNetwork> Made = new List<ProbeNetwork>();
	public int Shows;

	public ProbeNetwork()
	{
		Made.Add(this);
		// Ready from construction, so only priority decides which probe is shown.
		IsReady = true;
	}

	public override void ShowAd()
	{
		Shows++;
		// Finishing synchronously raises completion inside ShowInterstitial, letting asserts
		// follow the call directly.
		RaiseFinished(this);
	}

	public override void LoadNewAd() { }

	/// <summary>
	/// Lets a test trigger a load failure on one chosen instance.
	/// </summary>
	public void FailLoad() { RaiseLoadFail(this); }
}

public class ServiceTests
{
	private int _done;

	public ServiceTests()
	{
		Engine.Reset();
		ProbeNetwork.Made.Clear();
	}

	private AdManager Ads(params Type[] networks)
	{
		var ads = new AdManager(false, false, networks);
		ads.OnAdCompleted += (s, e) => _done++;
		return ads;
	}

	private static int[] Shows() { return ProbeNetwork.Made.Select(p => p.Shows).ToArray(); }

	[Fact]
	public void MainMenuButtonShowsInterstitialThenLoadsMenu()
	{
		foreach (string[] args in new[] { new string[0], new[] { "_isEditorWithoutRemote=false" } })
		{
			Play.Endless(false, args);
			// The editor run stays offline, while the run with _isEditorWithoutRemote=false goes
			// online; both must reach the main menu, level 2, within 0.1 seconds.
			AndroidJavaObject.connectivity = args.Length > 0;
			Program.Click("PauseBtn");
			Program.Click("MainMenuBtn");
			Assert.NotNull(GameObject.Find("AdIndicator"));
			Assert.Equal(GameState.PreMenuInterstitial, Play.Game.State);
			Play.Wait(0.1f);
			Assert.Equal(GameState.MainMenu, Play.Game.State);
			Assert.Equal(2, Application.loadedLevel);
		}
	}

	[Fact]
	public void AdsShowFirstNetworkByPriorityAndFallBackOffline()
	{
		AndroidJavaObject.connectivity = true;
		AdManager ads = Ads(typeof(ProbeNetwork), typeof(ProbeNetwork), typeof(ProbeNetwork));
		ads.ShowInterstitial();
		// Three equal-priority probes: only the first shows.
		Assert.Equal(new[] { 1, 0, 0 }, Shows());
		Assert.Equal(1, _done);
		AndroidJavaObject.connectivity = false;
		// Offline, no network shows, yet completion is still raised; with no networks at all,
		// completion is raised both offline and online, giving 4.
		ads.ShowInterstitial();
		Assert.Equal(new[] { 1, 0, 0 }, Shows());
		Assert.Equal(2, _done);
		AdManager none = Ads();
		none.ShowInterstitial();
		AndroidJavaObject.connectivity = true;
		none.ShowInterstitial();
		Assert.Equal(4, _done);
	}

	[Fact]
	public void FailedLoadRaisesOnlyThatNetworksPriority()
	{
		AndroidJavaObject.connectivity = true;
		AdManager ads = Ads(typeof(ProbeNetwork), typeof(ProbeNetwork), typeof(ProbeNetwork));
		List<ProbeNetwork> made = ProbeNetwork.Made;
		made[1].FailLoad();
		// One failure moves that probe's Priority from 0 to 11 and leaves the others at 0.
		Assert.Equal(11, made[1].Priority);
		Assert.Equal(0, made[0].Priority);
		made[0].FailLoad();
		ads.ShowInterstitial();
		// With probes 0 and 1 both failed, the untouched third probe shows, so lower Priority
		// values go first.
		Assert.Equal(new[] { 0, 0, 1 }, Shows());
	}

	[Fact]
	public void AdMobRegistersTestDeviceAndShows()
	{
		AndroidJavaObject.connectivity = true;
		TextWriter console = Console.Out;
		var log = new StringWriter();
		// Console output is captured for the log asserts and restored in finally so a failure
		// cannot leave it redirected.
		Console.SetOut(log);
		try
		{
			var ads = new AdManager(true, true, typeof(AdMobNetwork), typeof(DummyAdNetwork));
			ads.OnAdCompleted += (s, e) => _done++;
			ads.ShowInterstitial();
		}
		finally
		{
			Console.SetOut(console);
		}
		// The expected test-device id is the uppercase hex MD5 of the machine name's UTF-8 bytes.
		string id = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)));
		Assert.Contains("Added " + id, log.ToString());
		Assert.Contains("Ad should be ready", log.ToString());
		Assert.Equal(1, _done);
	}

	[Fact]
	public void UnityAdsFinishedAndSkippedCompleteFailedMovesItBehind()
	{
		AndroidJavaObject.connectivity = true;
		AdManager ads = Ads(typeof(UnityAdsNetwork), typeof(ProbeNetwork));
		ads.ShowInterstitial();
		Advertisement.showResult = ShowResult.Skipped;
		ads.ShowInterstitial();
		// The default result and Skipped both count as completed, giving 2.
		Assert.Equal(2, _done);
		Advertisement.showResult = ShowResult.Failed;
		ads.ShowInterstitial();
		Assert.Equal(2, _done);
		// A failed Unity Ads show raises no completion and does not fall through to the probe in
		// the same call.
		Assert.Equal(new[] { 0 }, Shows());
		ads.ShowInterstitial();
		Assert.Equal(3, _done);
		// The next call uses the probe, so the failure moved Unity Ads behind it.
		Assert.Equal(new[] { 1 }, Shows());
	}

	/// <summary>
	/// A one-sample, one-channel clip at 44100 Hz, enough to tell clips apart by identity.
	/// </summary>
	private static AudioClip Clip(string name) { return AudioClip.Create(name, 1, 1, 44100, false); }

	private static SoundManager Sound(out AudioSource[] sources)
	{
		Play.Boot();
		// Waiting 0.1 seconds after boot gives the game object time to create its audio sources;
		// index 0 is background, 1 player movement, and 2 and 3 take turns for Other.
		Play.Wait(0.1f);
		sources = Play.Game.GetComponentsInChildren<AudioSource>();
		return Play.Game.AudioManager;
	}

	[Fact]
	public void SoundLoopsRoutesTakesTurnsStopsByKindAndMutes()
	{
		AudioSource[] src;
		SoundManager sound = Sound(out src);
		AudioClip bg = Clip("bg"), run = Clip("run"), a = Clip("a"), b = Clip("b"), c = Clip("c");
		sound.PlaySound(SoundType.Background, bg);
		sound.PlaySound(SoundType.PlayerMovement, run);
		Assert.True(src[0].isPlaying && src[0].loop && src[0].clip == bg);
		Assert.True(src[1].isPlaying && src[1].loop && src[1].clip == run);
		sound.PlaySound(SoundType.Other, a);
		sound.PlaySound(SoundType.Other, b);
		Assert.True(src[2].clip == a && src[3].clip == b && src[3].isPlaying);
		sound.PlaySound(SoundType.Other, c);
		// The third Other clip wraps back to src[2], leaving b on src[3].
		Assert.True(src[2].clip == c && src[2].isPlaying && src[3].clip == b);
		sound.StopSound(SoundType.Other);
		Assert.False(src[2].isPlaying || src[3].isPlaying);
		Assert.True(src[0].isPlaying && src[1].isPlaying);
		sound.StopSound(SoundType.PlayerMovement);
		Assert.True(src[0].isPlaying && !src[1].isPlaying);
		sound.IsMuted = true;
		sound.PlaySound(SoundType.Background, bg);
		sound.PlaySound(SoundType.Other, a);
		// While muted, neither looping nor one-shot sounds start.
		Assert.DoesNotContain(src, s => s.isPlaying);
	}

	[Fact]
	public void SoundTurnRestartsAfterStopAndUnmuteResumesOnlyBackground()
	{
		AudioSource[] src;
		SoundManager sound = Sound(out src);
		AudioClip a = Clip("a"), b = Clip("b");
		sound.PlaySound(SoundType.Other, a);
		sound.StopSound(SoundType.Other);
		// Stopping resets the turn, so b lands on src[2] again.
		sound.PlaySound(SoundType.Other, b);
		Assert.True(src[2].clip == b && src[2].isPlaying);
		sound.PlaySound(SoundType.Other, null);
		// A null clip does not advance the turn, so a lands on src[3] rather than src[2].
		sound.PlaySound(SoundType.Other, a);
		Assert.Same(a, src[3].clip);
		sound.PlaySound(SoundType.Background, a);
		sound.PlaySound(SoundType.PlayerMovement, b);
		sound.IsMuted = true;
		// Unmuting resumes only the background loop, not movement or one-shot sounds.
		sound.IsMuted = false;
		Assert.True(src[0].isPlaying);
		Assert.False(src[1].isPlaying || src[2].isPlaying);
	}

	private static GameObject At(string tag, float x)
	{
		var go = new GameObject(tag) { tag = tag };
		go.transform.position = new Vector3(x, 0, 0);
		return go;
	}

	[Fact]
	public void ChainLightningJumpsToNearestInRangeAndStops()
	{
		var boltObject = new GameObject("Bolt", typeof(ParticleSystem));
		LightningBolt bolt = boltObject.AddComponent<LightningBolt>();
		// A jump wait of 0.5 seconds matches the waits below, so each Play.Wait covers one jump.
		boltObject.AddComponent<ChainLightningBehaviour>().WaitTimeForJump = 0.5f;
		ParticleSystem particles = boltObject.GetComponent<ParticleSystem>();
		GameObject start = At("Untagged", 5), c = At("FallingObject", -30), far = At("FallingObject", 56);
		GameObject a = At("FallingObject", 10), b = At("FallingObject", 20);
		// TestLightning starts the chain from the untagged object at x=5.
		new GameObject("Test").AddComponent<TestLightning>().initial = start.transform;
		Engine.RunFrame(Program.FrameLength);
		Assert.Same(a.transform, bolt.target);
		Assert.True(particles.particleCount > 0);
		Play.Wait(0.6f);
		// Each jump destroys the object hit one step earlier: start goes when b is targeted, and a
		// goes when c is targeted.
		Assert.Same(b.transform, bolt.target);
		Assert.True(start == null);
		Play.Wait(0.5f);
		Assert.Same(c.transform, bolt.target);
		Assert.True(a == null && b != null);
		Play.Wait(0.5f);
		// After c the chain ends with particles cleared, and far at x=56 is never reached.
		Assert.True(b == null && c == null && far != null);
		Assert.Equal(0, particles.particleCount);
		GameObject again = At("Untagged", 5);
		// StartLightning restarts the same bolt; with no remaining target it destroys the start
		// object and stops the particles.
		boltObject.GetComponent<ChainLightningBehaviour>().StartLightning(again.transform);
		Assert.True(particles.isPlaying);
		Play.Wait(0.6f);
		Assert.True(again == null && !particles.isPlaying);
	}

	/// <summary>
	/// Records the value, yields for one frame, then records "resumed" so a test can see both the
	/// start and the later resumption.
	/// </summary>
	private static IEnumerator Steps(List<object> seen, object value)
	{
		seen.Add(value);
		yield return null;
		seen.Add("resumed");
	}

	[Fact]
	public void CoroutineHostRunsDelegatesAndSorterSetsLayer()
	{
		Play.Endless();
		Engine.RunFrame(Program.FrameLength);
		Renderer sign = GameObject.Find("TutorialSign").renderer;
		Assert.Equal("foreground", sign.sortingLayerName);
		// After the first frame the tutorial sign sits on the foreground sorting layer at order 5.
		Assert.Equal(5, sign.sortingOrder);
		var seen = new List<object>();
		var host = Play.Game.GetComponent<CoroutineHost>();
		host.StartCoroutineDelegate(() => Steps(seen, "plain"));
		CoroutineHost.CoroutineMethodParams withArgs = p => Steps(seen, p);
		host.StartCoroutineDelegate(withArgs, new object[] { 7, "x" });
		// The argument form passes a single object[] whose first element is the delegate itself,
		// followed by the given arguments.
		Assert.Equal(new object[] { withArgs, 7, "x" }, (object[])seen[1]);
		Assert.Equal("plain", seen[0]);
		Engine.RunFrame(Program.FrameLength);
		// Both coroutines resume after one frame, giving two "resumed" entries.
		Assert.Equal(2, seen.Count(o => "resumed".Equals(o)));
	}

	[Fact]
	public void MovementMovesSlowsStopsAndSmoothRandomIsSmooth()
	{
		Play.Boot();
		var m = new GameObject("Mover").AddComponent<MovementComponent2D>();
		m.MoveSpeed = new Vector2(4, 2);
		m.SpeedReduction = 0.2f;
		Engine.RunFrame(Program.FrameLength);
		// The first frame scales MoveSpeed.y by ObjectScale.y, so 2 becomes 2 × scale.
		Assert.Equal(2 * Play.Game.ObjectScale.y, m.MoveSpeed.y, 4);
		Rigidbody2D body = m.rigidbody2D;
		m.Move(1, -1);
		Assert.Equal(new Vector2(m.MoveSpeed.x, -m.MoveSpeed.y), body.velocity);
		m.Slow();
		// Slow multiplies x velocity by SpeedReduction: 4 × 0.2 = 0.8.
		Assert.Equal(m.MoveSpeed.x * m.SpeedReduction, body.velocity.x, 4);
		m.StopInY();
		Assert.Equal(new Vector2(m.MoveSpeed.x * m.SpeedReduction, 0), body.velocity);
		m.StopInX();
		Assert.Equal(Vector2.zero, body.velocity);
		m.SpeedReduction = 0;
		body.velocity = new Vector2(3, 0);
		m.Slow();
		// A SpeedReduction of 0 leaves velocity unchanged at 3 rather than zeroing it.
		Assert.Equal(3, body.velocity.x);

		var xs = new List<float>();
		var fs = new List<float>();
		for (int i = 0; i < 6; i++)
		{
			Vector3 v = SmoothRandom.GetVector3(10);
			float f = SmoothRandom.Get(1000);
			Engine.RunFrame(Program.FrameLength);
			// Within one frame, values move by less than 0.02, yet across the 5-second waits the
			// six samples must spread by more than 0.2.
			Assert.True((SmoothRandom.GetVector3(10) - v).magnitude < 0.02f);
			Assert.True(Math.Abs(SmoothRandom.Get(1000) - f) < 0.02f);
			xs.Add(v.x);
			fs.Add(f);
			Play.Wait(5);
		}
		Assert.True(xs.Max() - xs.Min() > 0.2f && fs.Max() - fs.Min() > 0.2f);
	}
}

/*
 * Runs as a persistent singleton that drives the game's state machine, level loading, interstitial
 * ads, scoring and the default reactions of falling objects. Setting State calls initState, which
 * starts timers, flags an ad or requests a level, while the actual load and ad display wait for
 * LateUpdate. Because the object survives level loads, OnLevelWasLoaded finds the camera and UI of
 * each new scene again. For the play scene (index 3) it also resets the score, builds the
 * score-text pool and calls InfiniteModeLevelData, which spawns the player and counts misses.
 * Falling objects receive their hit, destroy and hit-bottom handlers through AddDefaultHandlers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using LansaDex.Utility;
using LansaDex.Ads;
using LansaDex.Attributes;
using SniperSquirrel.ScoreSaving;
using SniperSquirrel.FallingObject;

/// <summary>
/// Manages overall game state, including creating falling objects.
/// </summary>
[RequireComponent(typeof(CoroutineHost))]
[RequireComponent(typeof(PowerupController))]
[RequireComponent(typeof(SoundManager))]
public class GameManager : Singleton<GameManager>
{
	// CLASS MEMBER DATA

	public event GravityUpdateEventHandler GravityUpdate;

	//Inspector view
	[PrivateSerialized("Bolt Prefab")]
	[SerializeField]
	private GameObject _boltPrefab;

	[SerializeField]
	[PrivateSerialized("Score Text Prefab")]
	private GameObject _scoreTextPrefab;

	/// <summary>
	/// Changed at runtime through the GravityMultiplier setter, which also notifies GravityUpdate
	/// subscribers.
	/// </summary>
	[PrivateSerialized("Gravity Multiplier")]
	[SerializeField]
	private float _gravityMultiplier = 1;

	[PrivateSerialized("Player Prefab")]
	[SerializeField]
	private GameObject _playerPrefab;

	[PrivateSerialized("Explosion Prefab")]
	[SerializeField]
	private GameObject _explosionPrefab;

	[PrivateSerialized("USE DEBUG MODE")]
	[SerializeField]
	private bool _isDebug = true;

	[SerializeField]
	[PrivateSerialized("USE ADS")]
	private bool _useAds = true;

	[PrivateSerialized("IS MOBILE BUILD")]
	[SerializeField]
	private bool _isMobile = true;

	/// <summary>
	/// Either editor flag makes Awake build the ad manager with only the dummy ad network.
	/// </summary>
	[SerializeField]
	[PrivateSerialized("IS EDITOR W/REMOTE")]
	private bool _isEditorWithRemote = false;

	[SerializeField]
	[PrivateSerialized("IS EDITOR W/O REMOTE")]
	private bool _isEditorWithoutRemote = true;

	public AudioClip MenuBGSound;

	/// <summary>
	/// Its Init runs each time the play scene loads, and it holds the miss-counting handler that
	/// AddDefaultHandlers attaches.
	/// </summary>
	[SerializeField]
	private InfiniteModeLevelData _infModeManager = new InfiniteModeLevelData();

	/// <summary>
	/// These three delegates are built once in Awake and shared by every falling object through
	/// AddDefaultHandlers.
	/// </summary>
	public FallingObjectHitEventHandler DefaultHitHandler;

	public FallingObjectDestroyEventHandler DefaultDestroyHandler;

	public FallingObjectHitBottomEventHandler DefaultHitBottomHandler;


	//Other stuff
	private GameState _state;

	/// <summary>
	/// Runs only during the Logos state, timing the 1.5 second wait before Update switches to the
	/// main menu.
	/// </summary>
	private SimpleTimer _levelChangeTimer = new SimpleTimer();

	/// <summary>
	/// One score object is reused across runs; the play-scene load and ResetScore clear it instead
	/// of replacing it.
	/// </summary>
	private ScoreData _currentScore = new ScoreData();
	/// <summary>
	/// Null outside the play scene, which makes IncrementPoints and IncrementTimeToComplete skip
	/// their text updates.
	/// </summary>
	private Text _scoreText;
	private Text _timeText;

	private bool _isPaused;
	private GameObject _gameOverPanel;

	/// <summary>
	/// Found only when the play scene loads, so the interstitial states that show it are expected
	/// to be entered from that scene.
	/// </summary>
	private GameObject _adIndicator;

	// SaveManager to save score data
	private SaveManager _saveManager;
	private AdManager _adManager;

	/// <summary>
	/// Started on the first play-scene load; once 600 seconds have passed, the next restart goes
	/// through an interstitial, which stops the timer so the following play-scene load starts it
	/// again.
	/// </summary>
	private SimpleTimer _showInterstitialTimer = new SimpleTimer(600f); //10 min

	/// <summary>
	/// Set by SafeLoadLevel and consumed in LateUpdate, so a level is requested at once but loaded
	/// at the end of the frame.
	/// </summary>
	private int _nextLevelToLoad;
	private bool _loadNextLevel;

	/// <summary>
	/// Set by the two interstitial states and cleared after one ShowInterstitial call in
	/// LateUpdate.
	/// </summary>
	private bool _shouldLoadAd;

	// Camera setup stuff.
	private readonly Dictionary<float, string> _aspectRatioToTag = new Dictionary<float, string>
	{
		{ 1.3333334f, "4:3 Canvas" },
		{ 1.5f, "3:2 Canvas" },
		{ 1.6f, "16:10 Canvas" },
		{ 1.6666666f, "5:3 Canvas" },
		{ 1.7777778f, "16:9 Canvas" }
	};

	/// <summary>
	/// The table key nearest the screen aspect; it and _cameraHeight are captured once by
	/// setupSizing and reapplied by selectCanvas on each play-scene load.
	/// </summary>
	private float _useAspect;
	private string _canvasTag;

	private float _cameraHeight;

	// Particle Stuff
	private GameObjectPool _scoreEffectPool;

	private PowerupController _powerupController;

	// CLASS PROPERTIES

	public bool IsDebug
	{
		get{ return _isDebug; }
	}

	public bool UseAds
	{
		get{ return _useAds; }
	}

	public bool IsMobile
	{
		get{ return _isMobile; }
	}

	public bool IsEditorWithRemote
	{
		get{ return _isEditorWithRemote; }
	}

	public bool IsEditorWithoutRemote
	{
		get{ return _isEditorWithoutRemote; }
	}

	public PowerupController PowerupController
	{
		get{ return _powerupController; }
	}

	public float GravityMultiplier
	{
		get{ return _gravityMultiplier; }
		set
		{ 
			// The value is stored through OnGravityChange, so every assignment, including the
			// multiplication in BoxDestroyDefault, raises GravityUpdate when anyone listens.
			OnGravityChange( value );
		}
	}

	public GameObject BoltPrefab
	{
		get{ return _boltPrefab; }
		set
		{ 
			_boltPrefab = value;
		}
	}

	public GameObject ExplosionPrefab
	{
		get{ return _explosionPrefab; }
	}

	/// <summary>
	/// Set in setupSizing as screen height over 320 on X and Y, e.g. 2 on a 640-pixel-high screen;
	/// it scales the player position, score text and particle effects.
	/// </summary>
	public Vector3 ObjectScale
	{
		get;
		private set;
	}

	public Camera CurrentCamera
	{
		get;
		private set;
	}

	public PlayerBehaviour Player
	{
		get;
		set;
	}

	public SoundManager AudioManager
	{
		get;
		private set;
	}

	/// <summary>
	/// Called when the script is loaded.
	/// </summary>
	void Awake()
	{
		//Initialize variables.
		base.Awake();
		// The manager persists across level loads, which is why OnLevelWasLoaded has to look up
		// scene objects again.
		DontDestroyOnLoad( this.gameObject );

		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 0;
		QualitySettings.antiAliasing = 0;

		AudioManager = GetComponent<SoundManager>();

		CurrentCamera = Camera.main;
		// Needs CurrentCamera assigned just above.
		setupSizing();

		// Initialize sub manager
		if( IsEditorWithRemote || IsEditorWithoutRemote )
		{
			// In the editor only the dummy network is registered; device builds register another
			// network ahead of the dummy one.
			_adManager = new AdManager( true, IsDebug, typeof( LansaDex.Ads.AdNetworks.DummyAdNetwork ) );
		}
		else
		{
			_adManager = new AdManager( true, IsDebug, typeof( LansaDex.Ads.AdNetworks.AdMobNetwork ),
                typeof(LansaDex.Ads.AdNetworks.DummyAdNetwork));
		}
		// Completion of any interstitial routes through handleInterstitialEnd, which picks the
		// next state from the current one.
		_adManager.OnAdCompleted += handleInterstitialEnd;

		// Initialize the game boot state
		State = GameState.Logos;

		_saveManager = new SaveManager();

		DefaultHitHandler = new FallingObjectHitEventHandler( BoxHitDefault );
		DefaultDestroyHandler = new FallingObjectDestroyEventHandler( BoxDestroyDefault );
		DefaultHitBottomHandler = new FallingObjectHitBottomEventHandler( BoxHitBottomDefault );

		_powerupController = GetComponent<PowerupController>();
	}

	/// <summary>
	/// Raises the update event.
	/// </summary>
	void Update()
	{
		// The timer only runs in Logos, and entering MainMenu stops it, so the expiry acts once.
		if( _levelChangeTimer.IsRunning && _levelChangeTimer.IsExpired )
		{
			switch( _state )
			{
				case GameState.Logos:
					State = GameState.MainMenu;
					break;

				default:
					break;
			}
		}
			
		// Check for any state-dependent gameplay things
		if( _state == GameState.ChallengePlay || _state == GameState.InfinitePlay || _state == GameState.StoryPlay )
		{
			// Time.deltaTime is scaled, so while PausePlay holds timeScale at 0 no play time
			// accrues.
			IncrementTimeToComplete( Time.deltaTime );
		}
	}

	/// <summary>
	/// Raises the late update event.
	/// </summary>
	void LateUpdate()
	{
		// Waiting for isLoadingLevel keeps a request from starting a load while another is in
		// progress; the flag stays set until the load can begin.
		if( _loadNextLevel && !Application.isLoadingLevel )
		{
			Debug.Log( "Loading next level" );
			Application.LoadLevel( _nextLevelToLoad );
			_loadNextLevel = false;
		}

		if( _shouldLoadAd )
		{
			Debug.Log( "Trying to show ad" );
			// Clearing the flag after one call means each interstitial state shows one ad.
			_adManager.ShowInterstitial();
			_shouldLoadAd = false;
		}
	}

	/// <summary>
	/// Raises the level was loaded event.
	/// </summary>
	/// <param name="lvl">The index of the level that was loaded.</param>
	void OnLevelWasLoaded( int lvl )
	{
		Handheld.ClearShaderCache();
		// Clearing these stops score updates from writing into text of an unloaded scene until the
		// play scene finds new ones.
		_scoreText = null;
		_timeText = null;
		CurrentCamera = Camera.main;

		switch( lvl )
		{
		// When audio is muted, the mute button moves to the front of its siblings and is disabled
		// while the unmute button is enabled; nothing is changed when unmuted.
		case 2: //Main menu
			AudioManager.PlaySound( SoundType.Background, MenuBGSound );

			// Setting the mute button staff
			GameObject unmuteBtn = GameObject.FindGameObjectWithTag( "UnmuteBtn" );
			GameObject muteBtn = GameObject.FindGameObjectWithTag( "MuteBtn" );
			if( AudioManager.IsMuted )
			{
				muteBtn.transform.SetAsFirstSibling();
				muteBtn.GetComponent<Button>().interactable = false;
				unmuteBtn.GetComponent<Button>().interactable = true;
			}
			break;

		case 3:
			selectCanvas();
	
			// The interstitial timer keeps running across restarts and is started here only when
			// stopped, as on the first load or after an interstitial.
			if (!_showInterstitialTimer.IsRunning) {
				_showInterstitialTimer.Start();
			}

			_adIndicator = GameObject.Find( "AdIndicator" );
			_adIndicator.SetActive( false );

			// Initialize play text
			_scoreText = GameObject.Find("ScoreText").GetComponent<Text>();
			_scoreText.text = "0";

			_timeText = GameObject.Find("TimeText").GetComponent<Text>();
			_timeText.text = "000";

			// Initialize pause stuff
			GameObject pausePanel = GameObject.FindWithTag( "PausePanel" );
			pausePanel.SetActive( false );

			GameObject debugBtn = GameObject.FindWithTag( "DebugBtn" );
			if( !IsDebug )
			{
				debugBtn.SetActive( false );
			}

			// Initialize game over panel
			_gameOverPanel = GameObject.FindWithTag( "GameOverPanel" );
			_gameOverPanel.SetActive( false );

			// Make sure points are cleared
			_currentScore.Reset();

			// Setup score pool, scaling as appropriate
			_scoreEffectPool = GameObjectPool.CreateNewPool( _scoreTextPrefab, 
				10, 
				(go) =>
				{
					// Each pooled object passed to this callback has its character size scaled by
					// ObjectScale.y, so a size of 1 becomes 2 at a scale of 2.
					var t = go.GetComponent<TextMesh>();
					t.characterSize = t.characterSize * Instance.ObjectScale.y;

					go.GetComponent<MeshRenderer>().sortingLayerName = "foreground_particles";
				});

			_infModeManager.Init( IsDebug, _playerPrefab );

			// A pause left active when leaving the play scene would otherwise keep the time scale
			// at 0.
			Time.timeScale = 1;
			_isPaused = false;
			break;
		}
	}

	private void setupSizing()
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;

		// Use available area to our advantage, ideally.
		float screenAspect = (float)Screen.width / Screen.height;
		CurrentCamera.aspect = screenAspect;
		CurrentCamera.ResetAspect();

		// Always update camera size to reflect backing device resolution
		CurrentCamera.orthographicSize = Screen.height / 2;

		// The nearest key wins: 1280x720 gives about 1.7778 and matches the 16:9 entry, while
		// 1024x768 gives 1.3333 and the 4:3 canvas; ties keep the earlier entry because the
		// comparison is strict.
		float bestAspect = 10000f;
		float bestDiff = 10000f;

		foreach( var kvp in _aspectRatioToTag )
		{
			float diff = Mathf.Abs( kvp.Key - screenAspect );
			if( diff < bestDiff )
			{
				bestAspect = kvp.Key;
				bestDiff = diff;
			}
		}

		_useAspect = bestAspect;
		// The lookup finds its key because bestAspect was copied from one of the table's own keys.
		_canvasTag = _aspectRatioToTag[ bestAspect ];

		_cameraHeight = CurrentCamera.orthographicSize;
		Debug.Log( "Screen width/height: " + Screen.width + "/" + Screen.height +
			" Using aspect ratio: " + _useAspect + 
			" with a camera height of: " + _cameraHeight +
			" and the canvas " + _canvasTag );

		// Object scale should be 1:1 with backing texture.
		ObjectScale = new Vector3( Screen.height / 320f, Screen.height / 320f, 1 );
		Debug.Log( "Object scale: " + ObjectScale );
	}

	private void selectCanvas()
	{
		// Resetting this way will force the camera to attempt a more optimal rect
		// which should basically always be full-screen.
		CurrentCamera.aspect = _useAspect;
		CurrentCamera.ResetAspect();

		CurrentCamera.orthographicSize = _cameraHeight;

		// Each of the five canvas tags is looked up and all but the chosen one are deactivated, so
		// the scene is expected to hold an active object for each tag.
		foreach( var kvp in _aspectRatioToTag )
		{
			var canvas = GameObject.FindGameObjectWithTag( kvp.Value );
			if( kvp.Value != _canvasTag )
			{
				canvas.SetActive( false );
			}
		}
	}

	public void OnGravityChange( float newGravity )
	{
		_gravityMultiplier = newGravity;
		// _gravityMultiplier is updated even without listeners; only the log and the event are
		// skipped.
		if( GravityUpdate != null )
		{
			Debug.Log( string.Format( "Gravity Multiplier was changed to {0}", newGravity ) );
			GravityUpdate( this, new GravityUpdateEventArgs( newGravity ) );
		}
	}

	public void BoxDestroyDefault( object sender, FallingObjectEventArgs e )
	{
		// Update the score text or save it off
		if( sender is FallingObjectSlowTime )
		{
			// Slow-time boxes scale gravity instead of scoring: a multiplier of 1 and a
			// SlowPercentage of 0.5 give 0.5, and a second such box gives 0.25; a percentage of 0
			// or less only logs an error.
			FallingObjectSlowTime fobj = sender as FallingObjectSlowTime;
			if( fobj != null && fobj.SlowPercentage > 0 )
			{
				GravityMultiplier *= fobj.SlowPercentage;
			}
			else
			{
				Debug.LogError("Invalid gravity in slow time box");
			}
		}
		else if( sender is FallingObjectBase )
		{
			var fallingObject = sender as FallingObjectBase;
			// The format prefixes positives with a plus and negatives with a minus, and shows zero
			// as "0": 50 shows "+50", -20 shows "-20".
			ShowScoreText( fallingObject.gameObject.transform.position, fallingObject.BaseValue.ToString( "+#;-#;0" ), new Color( 1, 1, 0 ) );
			IncrementPoints( fallingObject.BaseValue );
		}

		// This cast serves the sound and particles below whichever branch ran above.
		var fob = sender as FallingObjectBase;

		// Play the sound
		AudioManager.PlaySound( SoundType.Other, fob.DestructionSound );

		// Drop a particle effect, if it is set
		if( fob.DestructionPrefab != null )
		{
			// The effect is scaled by ObjectScale.y and destroyed half a second after its system's
			// duration.
			var particles = (GameObject)UnityEngine.Object.Instantiate( fob.DestructionPrefab, fob.transform.position, Quaternion.identity );

			// Update the size to reflect the object scale, see also SetupSizing
			particles.particleSystem.startSize = particles.particleSystem.startSize * Instance.ObjectScale.y;
			particles.particleSystem.startSpeed = particles.particleSystem.startSpeed * Instance.ObjectScale.y;

			// Start the stupid thing, this is the only way it seems to be able to work.
			particles.particleSystem.Play();

			Destroy ( particles, particles.particleSystem.duration + 0.5f );
		}
	}

	public void BoxHitDefault( object sender, FallingObjectHitEventArgs e )
	{
		GameObject hitByObj = e.HitByGameObject;
		var fallingObject = ( FallingObjectBase )sender;

		// A bolt hit freezes the object by making it kinematic and subtracts the bolt's DamageRate
		// before killing the bolt; Health 3 and DamageRate 1 leave 2, so the block below restores
		// physics.
		if( hitByObj.gameObject.tag == "Bolt" )
		{
			fallingObject.gameObject.rigidbody2D.isKinematic = true;

			BoltBehaviour bb = hitByObj.gameObject.GetComponent<BoltBehaviour>();
			if( bb == null )
			{
				Debug.LogError( "Hit by bolt with no behaviour" );
				return;
			}
			fallingObject.Health -= bb.DamageRate;
			bb.Kill();

			if( fallingObject.Health <= 0 )
			{
				// An object brought to 0 or less by a bolt stays kinematic with zero velocity.
				fallingObject.gameObject.rigidbody2D.velocity = Vector2.zero;
			}
		}
		else if( hitByObj.gameObject.layer == LayerMask.NameToLayer( "explosion_bits" ) && !( sender is FallingObjectTwoStage ) )
		{
			// Two stage falling objects aren't very good at being destroyed by bombs, and we don't want to make it too easy.
			fallingObject.Health = 0;
		}

		// Any surviving object, whatever hit it, gets physics back and moves at 1.5 times its
		// MovementComponent2D MoveSpeed.
		if( fallingObject.Health > 0 )
		{
			fallingObject.gameObject.rigidbody2D.isKinematic = false;
			fallingObject.gameObject.rigidbody2D.velocity = fallingObject.gameObject.GetComponent<MovementComponent2D>().MoveSpeed * 1.5f;
		}
	}

	public void BoxHitBottomDefault( object sender, FallingObjectEventArgs e )
	{
		if( sender is FallingObjectBase )
		{
			( sender as FallingObjectBase ).Kill();
		}
	}

	public void HandleRestartBtnClick()
	{
		// Unpausing first restores the time scale before the next state is chosen.
		if( _isPaused )
		{
			PausePlay();
		}

		// Move them to the interstitial screen if we're due
		if( _showInterstitialTimer.IsExpired ) {
			Debug.Log( "Moving to Interstitial." );
			// Stopping the timer lets the next play-scene load restart it, giving another 600
			// seconds before the next interstitial.
			_showInterstitialTimer.Stop();
			Instance.State = GameState.PreInfiniteInterstitial;
		} else {
			Debug.Log( "Restarting play." );
			Instance.State = GameState.InfinitePlay;
		}
	}

	public void AddDefaultHandlers( FallingObjectBase fallingObject )
	{
		fallingObject.BoxHitByBolt += Instance.DefaultHitHandler;
		fallingObject.BoxDestroy += Instance.DefaultDestroyHandler;
		fallingObject.BoxHitBottom += Instance.DefaultHitBottomHandler;

		// Hook up the infinite mode handler if we're in infinite mode
		switch( Application.loadedLevel )
		{
		case 3: //Play Screen
			// The infinite-mode delegate is created by InfiniteModeLevelData.Init on play-scene
			// load, so objects created in that scene get the miss counter as well as the defaults.
			fallingObject.BoxHitBottom += _infModeManager.InfiniteModeHitBottmHandler;
			break;
		}
	}

	// <summary>
	// Gets the state of the game.
	// </summary>
	// <value>The state.</value>
	public GameState State
	{
		get{ return _state; }
		set
		{
			// Every assignment reruns initState, even with an unchanged value, so setting
			// InfinitePlay while already playing requests a reload of level 3.
			_state = value;
			initState();
		}
	}
	private void initState()
	{
		Debug.Log( "Initializing for State=" + State.ToString() );
		switch( _state )
		{
			// The Logos wait is 1.5 seconds, after which Update moves on to MainMenu.
			case GameState.Logos:
				_levelChangeTimer.Stop();
				_levelChangeTimer.TargetTime = 1.5f;
				_levelChangeTimer.Start();
				break;

			// Both interstitial states show the ad indicator and leave the ad itself to
			// LateUpdate.
			case GameState.PreMenuInterstitial:
				Debug.Log( "Enabling ad indicator" );
				_adIndicator.SetActive( true );
				Debug.Log( "Flagging for ad load" );
				_shouldLoadAd = true;
				break;

			case GameState.PreInfiniteInterstitial:
				_adIndicator.SetActive( true );
				_shouldLoadAd = true;
				break;

			case GameState.MainMenu:
				_levelChangeTimer.Stop();
				SafeLoadLevel( 2 );
				break;

			case GameState.InfinitePlay:
				SafeLoadLevel( 3 );
				break;

			case GameState.InfiniteGameOver:
				// Stop the music but don't change the levels.
				AudioManager.StopAllSounds();
				// The play scene stays loaded; only the sounds stop and the game-over panel is
				// shown.
				showGameOverInfinite();
				break;
			default:
				break;
		}
	}

	public void SafeLoadLevel( int levelIdx )
	{
		// Sounds stop at once while the load itself waits for LateUpdate.
		AudioManager.StopAllSounds();
		_nextLevelToLoad = levelIdx;
		_loadNextLevel = true;
	}

	private void handleInterstitialEnd( object sender, System.EventArgs e )
	{
		switch( State )
		{
			case GameState.PreMenuInterstitial:
				State = GameState.MainMenu;
				break;
			case GameState.PreInfiniteInterstitial:
				State = GameState.InfinitePlay;
				break;
			// Any other state falls back to Logos, which restarts the logo timer and so leads back
			// to the main menu.
			default:
				State = GameState.Logos;
				break;
		}
	}

	/// <summary>
	/// Recurses through all children, turning off each renderer it finds.
	/// </summary>
	private void disableRenderers( GameObject go )
	{
		if( go.renderer != null )
		{
			go.renderer.enabled = false;
		}

		for( int i = 0; i < go.transform.childCount; i++ )
		{
			disableRenderers( go.transform.GetChild( i ).gameObject );
		}
	}

	private void enableRenderers( GameObject go )
	{
		if( go.renderer != null )
		{
			go.renderer.enabled = true;
		}

		for( int i = 0; i < go.transform.childCount; i++ )
		{
			enableRenderers( go.transform.GetChild( i ).gameObject );
		}
	}

	private void showGameOverInfinite()
	{
		// Hide the player
		var players = GameObject.FindGameObjectsWithTag( "Player" ).Where( 
			( go ) => go.transform.parent == null ).ToArray();
		// Only root objects tagged Player are considered, and the break hides just the first of
		// them.
		foreach( var pl in players )
		{
			disableRenderers( pl );
			break;
		}

		// Hide the movers
		var movers = GameObject.FindGameObjectsWithTag( "FallingObject" );
		// Falling objects lose only their own renderer, not their children's, and are halted by
		// zeroing gravity scale and velocity.
		foreach( var mover in movers )
		{
			if( mover.renderer != null )
			{
				mover.renderer.enabled = false;
			}
			if( mover.rigidbody2D != null )
			{
				mover.rigidbody2D.gravityScale = 0;
				mover.rigidbody2D.velocity = Vector2.zero;
			}
		}

		//Hide pause button
		var pbtn = GameObject.FindGameObjectWithTag( "PauseBtn" );
		pbtn.SetActive( false );

		// Show the panel
		_gameOverPanel.SetActive( true );

		// Save the score data
		_saveManager.SetInfiniteScore( _currentScore );

		// The best score is read after saving, so it already includes whatever SetInfiniteScore
		// stored for this run.
		ScoreData best = _saveManager.InfiniteScore;
		GameObject.FindGameObjectWithTag( "PlayerScoreText" ).GetComponent<Text>().text = _currentScore.Points.ToString();
		// "D3" pads the whole seconds to three digits: 42.7 seconds shows "042".
		GameObject.FindGameObjectWithTag( "PlayerTimeText" ).GetComponent<Text>().text = ((int)_currentScore.TimeToComplete).ToString( "D3" );

		GameObject.FindGameObjectWithTag( "HighScoreText" ).GetComponent<Text>().text = best.Points.ToString();
		Debug.Log( "Best Points: " + best.Points );

		GameObject.FindGameObjectWithTag( "BestTimeText" ).GetComponent<Text>().text = ((int)best.TimeToComplete).ToString( "D3" );
		Debug.Log( "Best Time: " + best.TimeToComplete );
	}

	private void buttonOnClickEventSetup( GameObject goWithBtn, UnityEngine.Events.UnityAction callback )
	{
		Button btn = goWithBtn.GetComponent<Button>();
		if( btn.onClick == null )
		{
			btn.onClick = new Button.ButtonClickedEvent();
		}
		btn.onClick.AddListener( callback );
	}

	// GAME DATA HANDLERS

	/// <summary>
	/// Resets the score.
	/// </summary>
	public void ResetScore()
	{
		_currentScore.Reset();
	}

	public void ResetSaveData()
	{
		_saveManager.ResetSave();
	}

	/// <summary>
	/// Increments the points.
	/// </summary>
	/// <param name="value">Value.</param>
	public void IncrementPoints( int value )
	{
		// Points never fall below 0: 5 plus -10 stores 0.
		_currentScore.Points += value;
		if( _currentScore.Points < 0 )
		{
			_currentScore.Points = 0;
		}

		if( _scoreText != null )
		{
			_scoreText.text = _currentScore.Points.ToString();
		}
	}

	public void IncrementTimeToComplete( float value )
	{
		_currentScore.TimeToComplete += value;
		// One 1000-point bonus is granted per full 1000 seconds: at 1000.4 seconds, 1000 / 1000 is
		// 1 and TimeBonuses is 0, so 1000 points are added and TimeBonuses becomes 1.
		if( (int)_currentScore.TimeToComplete / 1000 > _currentScore.TimeBonuses  )
		{
			IncrementPoints( 1000 );
			_currentScore.TimeBonuses++;
		}

		if( _timeText != null )
		{
			// The display wraps every 1000 seconds: 1000.4 shows "000" and 1042 shows "042".
			_timeText.text = ( (int)_currentScore.TimeToComplete % 1000 ).ToString( "D3" );
		}
	}

	public void IncrementBoltsUsed(int value)
	{
		_currentScore.BoltsUsed += value;
	}

	public void SetAcorns( int value )
	{
		_currentScore.Acorns = value;
	}

	public void ShowScoreText( Vector3 position, string scoreStr, Color color )
	{
		// Relies on the pool built when the play scene loads; MeshScaleEffect then animates the
		// text.
		GameObject scoreTextObj = _scoreEffectPool.GetGameObject();
		scoreTextObj.SetActive( true );
		scoreTextObj.transform.position = position;
		var tm = scoreTextObj.GetComponent<TextMesh>();
		tm.text = scoreStr;
		tm.color = color;
		scoreTextObj.renderer.enabled = true;
		scoreTextObj.GetComponent<MeshScaleEffect>().StartScaling();
	}

	// <summary>
	// Gets the current point total and time.
	// </summary>
	// <value>The point total.</value>
	public ScoreData Score
	{
		get{ return _currentScore; }
	}

	public void PausePlay()
	{
		if( !_isPaused )
		{
			// Pausing also refreshes the stored best points and time on the pause panel.
			ScoreData best = _saveManager.InfiniteScore;
			GameObject.FindGameObjectWithTag( "HighScoreText" ).GetComponent<Text>().text = best.Points.ToString();
			GameObject.FindGameObjectWithTag( "BestTimeText" ).GetComponent<Text>().text = ((int)best.TimeToComplete).ToString( "D3" );

			Time.timeScale = 0;
			_isPaused = true;
		}
		else
		{
			Time.timeScale = 1;
			_isPaused = false;
		}
	}

	public void QuitPlay()
	{
		// Infinite play goes to its game-over screen, story play back to the story menu and
		// challenge play to its game-over state; other states are left unchanged.
		switch( Instance.State )
		{
			case GameState.InfinitePlay:
				State = GameState.InfiniteGameOver;
				break;

			case GameState.StoryPlay:
				State = GameState.StoryMenu;
				break;
			
			case GameState.ChallengePlay:
				State = GameState.ChallengeGameOver;
				break;
			
			default:
			break;
		}
	}

	public void DebugQuitPlay()
	{
		// Performs the same state mapping as QuitPlay.
		switch( Instance.State )
		{
			case GameState.InfinitePlay:
				State = GameState.InfiniteGameOver;
				break;

			case GameState.StoryPlay:
				State = GameState.StoryMenu;
				break;

			case GameState.ChallengePlay:
				State = GameState.ChallengeGameOver;
				break;

			default:
				break;
		}
	}
}

/// <summary>
/// Stores values for individual levels, for ease of implemntation
/// </summary>
[Serializable]
public class InfiniteModeLevelData
{
	/// <summary>
	/// Sprite swapped into one miss indicator for each counted miss.
	/// </summary>
	public Sprite MissedImage;

	public AudioClip BGSound;

	public FallingObjectHitBottomEventHandler InfiniteModeHitBottmHandler;

	/// <summary>
	/// When true, misses are still counted and shown but never end the game.
	/// </summary>
	public bool DEBUG = false;

	public int NormalObjectsMissedLimit = 3;

	/// <summary>
	/// Can count past the three indicator images, which is why the handler checks the array bounds
	/// before writing.
	/// </summary>
	private int _missed = 0;
	private Image[] _missedImgs = new Image[ 3 ];

	public void Init( bool debugOn, GameObject playerPrefab )
	{
		// Make sure we're cleared up.
		_missed = 0;

		// Setup Debug mode
		DEBUG = debugOn;

		// Add the handler
		InfiniteModeHitBottmHandler = new FallingObjectHitBottomEventHandler( infiniteModeHitBottmHandler );

		// Looks up the indicators by tags built from "Missed0" and the index plus one, so the
		// scene needs Missed01 to Missed03.
		for( int i = 0; i < _missedImgs.Length; ++i )
		{
			_missedImgs[ i ] = GameObject.FindGameObjectWithTag( "Missed0" + ( i + 1 ).ToString() ).GetComponent<Image>();
			Debug.Log( _missedImgs[ i ] == null );
		}

		// Position the player
		var pos = Camera.main.ViewportToWorldPoint( new Vector3( 0, 0, 2 ) ) + 
			new Vector3( 0, 32f * Singleton<GameManager>.Instance.ObjectScale.y + 8 );
		// The player spawns at the bottom-left corner of the view, two units deep, raised by 32
		// times ObjectScale.y plus 8: at a scale of 2 that is 72 units.
		var player = (GameObject)UnityEngine.Object.Instantiate( playerPrefab, pos, Quaternion.identity );

		Singleton<GameManager>.Instance.Player = player.GetComponent<PlayerBehaviour>();

		Singleton<GameManager>.Instance.AudioManager.PlaySound( SoundType.Background, BGSound );
	}

	private void infiniteModeHitBottmHandler( object sender, FallingObjectEventArgs e )
	{
		// Only normal objects flagged IsCountedForMiss count, and none after game over, so game
		// over is entered once; with a limit of 3 the third miss ends the run.
		if( Singleton<GameManager>.Instance.State != GameState.InfiniteGameOver &&
			sender is FallingObjectNormal &&
			( sender as FallingObjectNormal ).IsCountedForMiss )
		{
			if( _missed < _missedImgs.Length )
			{
				_missedImgs[ _missed ].overrideSprite = MissedImage;
			}
			_missed += 1;

			if( !DEBUG && _missed >= NormalObjectsMissedLimit )
			{
				Singleton<GameManager>.Instance.State = GameState.InfiniteGameOver;
			}
		}

	}
}

/*
 * Drops falling objects onto the player in generations once the game enters a play state. Update
 * starts the doSpawns coroutine whenever none is running. Each run spawns _generationLength
 * objects at random intervals, picking each object's pool by weight. It then advances the
 * generation, sometimes jumping to a random one, and calls setGeneration to shorten the intervals
 * and lengthen the next generation. _isSpawning keeps two runs from overlapping.
 */
using UnityEngine;
using System.Collections;
using LansaDex.Utility;
using LansaDex.Attributes;
using SniperSquirrel.FallingObject;

/**
 * Handles spawning new falling objects-- enemies, powerups, etc-- 
 * that descend onto the player, and invokes their drop method.
 */
public class SpawnManager : MonoBehaviour 
{	
	[Space(16f, order = 13)]
	public FallingObjectList FallingObjectsUsed;
	
	[SerializeField]
	[PrivateSerialized("Time before first spawn")]
	[Header("Spawn Point Timing Info", order = 0)]
	private float _timeToFirstSpawn = 2.0f;
	[SerializeField]
	[PrivateIntRange( "Spawns per Generation", "The number of spawns that are considered a single generation", 0, 1000)]	
	private int _generationLength = 10;
	[PrivateIntRange("Inc Spawns per Generation", 0, 20), SerializeField]
    private int _generationLengthInc = 3;	
	/// <summary>
	/// Hard floor and ceiling for the interval bounds that setGeneration computes.
	/// </summary>
	[TwoVarRange("Time between spawns allowed", "The minimum and maximum amount of time between spawns that will EVER be allowed", 0.010f, 5.0f)]
    [SerializeField] 
    private Vector2 _timeAllowedRange = new Vector2(0.1f, 3.0f);
	[SerializeField]
	[TwoVarRange("Start time between spawns range", "Time between spawns at start", 0.010f, 5.0f)]
	private Vector2 _startTimeRange = new Vector2(0.75f, 1.5f);
	
	[PrivateFloatRange("Min Time Dec Rate", "The rate at which the minimum time decreases PER GENERATION", 0f , 10f), SerializeField]
	private float _minTimeDec = 0.25f;
	[SerializeField]
	[PrivateFloatRange("Max Time Dec Rate", "The rate at which the maximum time decreases PER GENERATION", 0f , 10f)]
	private float _maxTimeDec = 0.25f;	

	/// <summary>
	/// Viewport x runs from 0 to 1 across the screen, so a range up to 2.0 can start objects beyond
	/// the right edge.
	/// </summary>
	[Header("Spawning Location (pct of Viewport)", order = 7)]
	[TwoVarRange("Spawn X Pos As Viewport Pct Range", 0.40f, 2.0f, order = 8)]
	[SerializeField]
	private Vector2 _spawnPctRange = new Vector2(0.4f, 2.0f);	
	[PrivateFloatRange("Spawn Y Pos As Viewport Pct", 0.75f, 1.1f, order = 9)]
	[SerializeField]
	private float _spawnYPctPos = 0.8f;
	
	/// <summary>
	/// Holds whole numbers in a Vector2, rounded when drawn; the setback generation is drawn again
	/// after each setback.
	/// </summary>
	[Space(8f, order = 10)]
	[Header("Difficulty Spikes", order = 11)]
	[TwoVarIntRange("Generation when setback occurs", 1, 10, order = 12)]
	[SerializeField]
	private Vector2 _genToSetbackRange = new Vector2(3, 10);
	[SerializeField]
	[TwoVarIntRange("Generation to setback to", 0, 10, order = 13)]
	private Vector2 _setbackRange = new Vector2(3, 10);
	
	private Camera _camera;
	private bool _isSpawning;
	/// <summary>
	/// Current interval bounds, with the minimum in x and the maximum in y.
	/// </summary>
	private Vector2 _currentTimeRange = new Vector2(0.75f, 1.5f);
	private SimpleTimer _spawnTimer;
	private int _curGeneration;
	private int _startGenerationLength;
	private int _targetSetbackGen;
	
	private GameObjectPool[] _fallingObjectPools;

	// Use this for initialization
	private void Start () {
		_camera = Camera.main;
		
		_currentTimeRange = _startTimeRange;		
		
		FallingObjectsUsed.RecalculateWeight();
		_fallingObjectPools = new GameObjectPool[FallingObjectsUsed.Count];
		float totalWeight = FallingObjectsUsed.TotalWeight;
		for(int ii = 0; ii < _fallingObjectPools.Length; ii++)
			
		{
			float pct = FallingObjectsUsed[ii].weight / totalWeight;
			// For nonnegative weights, pool sizes fall between 20 and 30. With weights 3 and 1 the
			// shares are 0.75 and 0.25, giving ceil(22.5) = 23 and max(20, 8) = 20.
			_fallingObjectPools[ii] = GameObjectPool.CreateNewPool(FallingObjectsUsed[ii].prefab, Mathf.Max(20, Mathf.CeilToInt(pct * 30)), boxInit);
		}

		// Only the first wait adds _timeToFirstSpawn, for example 1.0 + 2.0 = 3.0 seconds; after
		// each spawn TargetTime is replaced by a plain interval.
		_spawnTimer = new SimpleTimer(Random.Range(_startTimeRange.x, _startTimeRange.y) + _timeToFirstSpawn);
		_startGenerationLength = _generationLength;
		_targetSetbackGen = Mathf.RoundToInt(Random.Range(_genToSetbackRange.x, _genToSetbackRange.y));
	}
	
	// Update is called once per frame
	private void Update () {
		if(!_isSpawning)
		{
			// Start spawn cycle if the player has started playing.		
			if(Singleton<GameManager>.Instance.State == GameState.ChallengePlay 
				|| Singleton<GameManager>.Instance.State == GameState.StoryPlay
				|| Singleton<GameManager>.Instance.State == GameState.InfinitePlay)			
			{		
				// doSpawns sets _isSpawning before its first yield, so later frames do not start a
				// second run.
				StartCoroutine(doSpawns());
			}			
		}
	}	
	
	/**
	 * Helper coroutine for spawning at desired intervals.
	 */
	private IEnumerator doSpawns()
	{
		_isSpawning = true;		
		// The game-over check can end a generation early, but the generation still advances below.
		for(int gen = 0; gen < _generationLength && Singleton<GameManager>.Instance.State != GameState.InfiniteGameOver; gen++)
		{
			_spawnTimer.Start();
			while(!_spawnTimer.IsExpired)
			{
				yield return null;
			}
			_spawnTimer.Stop();
					
			// The next interval is drawn now, from the current generation's range.
			_spawnTimer.TargetTime = Random.Range(_currentTimeRange.x, _currentTimeRange.y);
			
			int poolIdx = choosePoolIndex();				
			
			GameObject box = _fallingObjectPools[poolIdx].GetGameObject();			

			// A null pooled object means nothing spawns, yet the interval still counts toward the
			// generation.
			if(box != null)
			{
				box.SetActive(true);
				box.renderer.enabled = true;
				box.collider2D.enabled = true;
				// A z of 1 places the object one unit in front of the camera.
				box.transform.position = _camera.ViewportToWorldPoint(new Vector3(Random.Range(_spawnPctRange.x, _spawnPctRange.y), _spawnYPctPos, 1));
				box.GetComponent<FallingObjectBase>().Drop();
			}

			yield return null;
		}		
		
		_curGeneration++;
		// With a target of 5, finishing generation 6 triggers a jump. The new generation is drawn
		// from _setbackRange (default 3 to 10), which may be above the current one, and a new
		// target is drawn.
		if(_curGeneration > _targetSetbackGen)
		{
			_curGeneration = Mathf.RoundToInt(Random.Range(_setbackRange.x, _setbackRange.y));
			_targetSetbackGen = Mathf.RoundToInt(Random.Range(_genToSetbackRange.x, _genToSetbackRange.y));
		}
		setGeneration(_curGeneration);
		Debug.Log(_curGeneration);
		_isSpawning = false;
	}
	
	/**
	 * Helper method for setting generation-specific timings.
	 * Split out in order to be able to setback easier.
	 */
	private void setGeneration(int generation)
	{
		if(generation < 0)
		{
			generation = 0;
			_curGeneration = 0;
		}
			
		// Worked case with start 0.75..1.5, decrements of 0.25, allowed 0.1..3.0 and length 10
		// plus 3 per generation. Generation 2 gives 0.25..1.0 and 16 spawns; generation 4 gives a
		// minimum floored at 0.1 and a maximum of 0.5.
		_currentTimeRange.x = Mathf.Max(_timeAllowedRange.x, _startTimeRange.x - (generation * _minTimeDec));
		// Clamping the maximum to at least the minimum keeps Random.Range's bounds in order.
		_currentTimeRange.y = Mathf.Clamp(_startTimeRange.y - (generation * _maxTimeDec), _currentTimeRange.x, _timeAllowedRange.y);
		_generationLength = _startGenerationLength + (generation * _generationLengthInc);		
	}
	
	private int choosePoolIndex()
	{
		// The integer Random.Range excludes its upper bound. With weights 3 and 1, rolls 0 to 2
		// pick index 0, and roll 3 becomes 3 - 3 = 0 < 1 and picks index 1.
		int randomIndex = Random.Range(0, FallingObjectsUsed.TotalWeight);
		for(int ii = 0; ii < FallingObjectsUsed.Count; ii++)
		{
			if(randomIndex < FallingObjectsUsed[ii].weight)
				return ii;
			randomIndex -= FallingObjectsUsed[ii].weight;
		}
		return 0;
	}
	
	/// <summary>
	/// Initializer given to CreateNewPool: it scales each pooled object and registers the default
	/// handlers. Objects without FallingObjectBase are logged and left untouched.
	/// </summary>
	private void boxInit(GameObject boxGO)
	{
		FallingObjectBase fallingObj = boxGO.GetComponent<FallingObjectBase>();
		if(fallingObj == null)
		{
			Debug.LogError("Not a falling object");
			return;
		}
		
		boxGO.transform.localScale = Singleton<GameManager>.Instance.ObjectScale;
		Singleton<GameManager>.Instance.AddDefaultHandlers(fallingObj);
	}
}

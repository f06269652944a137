/*
 * Fires pooled bolts in response to swipes. Awake attaches a CameraFollow to the main camera that
 * targets this object. Start builds the bolt pool, finds the animators, plays the running sound
 * and subscribes FireBolt to swipes. FireBolt checks visibility, stun, cooldown and direction,
 * applies any active powerup, then launches a bolt whose velocity combines swipe speed with the
 * auto-move speed. Stun blocks shooting until Update has counted down the given time.
 */
using UnityEngine;
using LansaDex.Utility;

[RequireComponent(typeof(SwipeBehaviour))]
public class PlayerBehaviour : MonoBehaviour 
{
	public GameObject boltPrefab;
	public Sprite normalBolt;
	public AudioClip FireSound;
	public AudioClip RunningSound;
	
	public float boltSpeed = 3.0f;
	public float fireCooldown = 0.25f;
	public float boltOffset = 72.0f;
	public bool CanShoot
	{
		get;
		set;
	}
	public Sprite NextBoltSprite
	{
		get;
		set;
	}
	private SwipeBehaviour _swipe;
	private GameObjectPool _boltPool;
	private GameObject _bodyRoot;
	private Renderer _visibilityTester;
	private ParticleSystem _stunPart;
	private float _stunAccumulator;
	private float _stunTarget;
	/// <summary>
	/// Negative means the player has never fired, so the first shot skips the cooldown check.
	/// </summary>
	private float _lastFireTime = -1f;
	bool _isStunned;	
	
	private AutoMoveBehaviour _autoMove;
	
	private Animator _squirrelAnimator;
	private Animator _foxAnimator;	
	
	void Awake()
	{
		CameraFollow cam = Camera.main.gameObject.AddComponent<CameraFollow>();
		cam.target = transform;
		cam.timeToMove = 0.75f;
		
		_autoMove = GetComponent<AutoMoveBehaviour>();
	}
	
	void Start() 
	{
		CanShoot = true;
		transform.localScale = Singleton<GameManager>.Instance.ObjectScale;
		
		if(boltPrefab.rigidbody2D == null)
		{
			Debug.LogError("No Rigidbody2D found on Bolt prefab.");
		}		
		
		_boltPool = GameObjectPool.CreateNewPool(boltPrefab, 10);
		
		// The <SquirrelRoot> tag is the same as the fox, but anyway.  
		_bodyRoot = GameObject.FindGameObjectWithTag("SquirrelRoot");
		_visibilityTester = _bodyRoot.GetComponent<Renderer>();
		_stunPart = GetComponentInChildren<ParticleSystem>();
		if(_stunPart != null)
		{
			// The particle size follows the player's scale so the stun effect matches the scaled
			// sprite.
			_stunPart.startSize *= transform.localScale.y;
		}

		_swipe = GetComponent<SwipeBehaviour>();
		_swipe.OnSwipe += FireBolt;
		
		Singleton<GameManager>.Instance.AudioManager.PlaySound(SoundType.PlayerMovement, RunningSound);
		Animator[] animators = GetComponentsInChildren<Animator>();
		foreach(Animator animator in animators)
		{
			if(animator.gameObject.name == "Fox")
			{
				_foxAnimator = animator;	
			}
			else if(animator.gameObject.name == "Squirrel")
			{
				_squirrelAnimator = animator;
			}
			
			// Stops scanning once both named animators are found; any other animators are ignored.
			if(_foxAnimator != null && _squirrelAnimator != null)
			{
				break;
			}
		}
		
		if(_foxAnimator == null || _squirrelAnimator == null)
		{
			Debug.LogError("Could not find Animator for either Fox or Squirrel.  You're fucked, son.");
		}	
		else
		{
			_foxAnimator.SetBool("look_back", false);			
		}
	}
	
	void Update() 
	{
		if(_isStunned)
		{
			if(_stunAccumulator < _stunTarget)
				_stunAccumulator += Time.deltaTime;
			
			// For example, Stun(2) clears after about two seconds of accumulated frame time, then
			// stops the particles and restores shooting.
			_isStunned = _stunAccumulator < _stunTarget;
			if(!_isStunned)
			{
				_stunPart.Stop();
				CanShoot = true;
			}
		}
	}
	
	public void Stun(float timeToStun)
	{
		// A new stun during a stun is ignored rather than extending the current one.
		if(!_isStunned)
		{
			CanShoot = false;
			_stunTarget = timeToStun;
			_stunAccumulator = 0f;
			_stunPart.Play();
			_isStunned = true;
		}
	}
	
	public void FireBolt(SwipeBehaviour.TouchStartInfo startInfo, SwipeBehaviour.TouchInfo touch)
	{
		if(!_visibilityTester.isVisible || !CanShoot)
			return;
		
		// Uses real time, so the cooldown holds even when the time scale changes.
		if(_lastFireTime > 0 && Time.realtimeSinceStartup - _lastFireTime < fireCooldown)
			return;
		
		Vector2 offs = (touch.position - startInfo.startPosition).normalized;
		// Don't allow firing backwards, if the finger went backwards.
		if(offs.y < 0)
			return;
		
		// Because y is not negative, the angle lies between 0 and pi; above pi/2 the swipe points
		// left and the fox looks back.
		float angle = Mathf.Atan2(offs.y, offs.x);
		
		if(angle > Mathf.PI/2)
		{
			_foxAnimator.SetBool("look_back", true);
		}
		else
		{
			_foxAnimator.SetBool("look_back", false);
		}

		GameObject bolt = _boltPool.GetGameObject();
		bolt.SetActive(true);		
		Quaternion rot = Quaternion.Euler(0,0,Mathf.Rad2Deg * angle); 
		
		// Snap bolt to launch from squirrel thumbs (THIS JUST WORKS, YEAH!)
		bolt.transform.position = transform.position + new Vector3(32.0f,22.0f,0);
		bolt.transform.rotation = rot;		
		BoltPowerupBootstrapper bootstrap = bolt.GetComponent<BoltPowerupBootstrapper>(); 
		if(bootstrap != null)
		{
			// Set before Resurrect so the sprite choice below sees the powerup used for this shot.
			bootstrap.powerupType = Singleton<GameManager>.Instance.PowerupController.UseActivePowerup();
			bootstrap.BindPowerup();
		}
		
		BoltBehaviour boltBehaviour = bolt.GetComponent<BoltBehaviour>();
		if(boltBehaviour != null)
		{
			if(bootstrap != null && bootstrap.powerupType != PowerupType.None)
				boltBehaviour.Resurrect(NextBoltSprite != null ? NextBoltSprite : normalBolt);
			else
				boltBehaviour.Resurrect(normalBolt);
		}
			
		// The inverse of the swipe's duration. A 0.2 s swipe gives 5, which is kept at least 0.5,
		// multiplied by boltSpeed 3 to give 15, capped at 500, then scaled by the object scale.
		float dt = 1 / (Time.realtimeSinceStartup - startInfo.startTime);
		Vector2 wind = _autoMove.Speed;
		Vector2 playerV = Singleton<GameManager>.Instance.ObjectScale.y * Mathf.Min(Mathf.Max(0.5f, dt) * boltSpeed, 500f) * new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		// Adding the auto-move speed carries the runner's forward motion into the bolt.
		bolt.rigidbody2D.velocity = wind + playerV;
		
		_squirrelAnimator.SetTrigger("fire");
		Singleton<GameManager>.Instance.AudioManager.PlaySound(SoundType.Other, FireSound);
		_lastFireTime = Time.realtimeSinceStartup;
	}
}

/*
 * A pooled projectile that can be reused after it dies. Resurrect turns its physics, collider and
 * renderers back on with a given sprite. Kill reverses this, records the bolt's last position,
 * deactivates the object and raises BoltDestroyHandler. It also runs when the bolt leaves every
 * camera's view. The _willDie flag makes each call act only once per life.
 */
using UnityEngine;
using LansaDex.Utility;

public class BoltBehaviour : MonoBehaviour
{
	public int DamageRate = 1;
	public Vector3 LastOnScreenPosition
	{
		get;
		protected set;
	}
	public event BoltDestroyEventHandler BoltDestroyHandler;
	
	private Renderer[] _renderers;
	/// <summary>
	/// Starts true, so Kill does nothing until Resurrect has run once.
	/// </summary>
	private bool _willDie = true;
	
	void Awake()
	{
		if(collider2D == null)
		{
			Debug.LogError("Bolt missing a 2D collider.");
		}
		transform.localScale = Singleton<GameManager>.Instance.ObjectScale;
		_renderers = this.GetComponentsInChildren<Renderer>();
	}
	
	void OnBecameInvisible()
	{
		Kill();
	}
	
	public void Kill()
	{
		if(!_willDie)
		{
			collider2D.enabled = false;
			rigidbody2D.velocity = Vector2.zero;
			rigidbody2D.isKinematic = true;
			// Recorded before deactivation so listeners raised by OnKill can still read where the
			// bolt was.
			LastOnScreenPosition = gameObject.transform.position;
			DisableRenderers();							
			gameObject.SetActive(false);	
			_willDie = true;
			OnKill();						
		}	
	}
	
	protected virtual void OnKill()
	{
		// Fire off event handlers.
		if(BoltDestroyHandler != null)
	{
		BoltDestroyHandler(this, null);
		}	
	}
	
	public void Resurrect(Sprite useSprite)
	{
		if(_willDie)
		{
			rigidbody2D.isKinematic = false;
			collider2D.enabled = true;			
			(renderer as SpriteRenderer).sprite = useSprite;
			EnableRenderers();			
			_willDie = false;
		}
	}
	
	public void EnableRenderers()
	{
		foreach(Renderer renderer in _renderers)
		{
			renderer.enabled = true;
		}
		renderer.enabled = true;
	}
	
	public void DisableRenderers()
	{
		foreach(Renderer renderer in _renderers)
		{
			renderer.enabled = false;
		}
		renderer.enabled = false;
	}	
}

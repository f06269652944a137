using UnityEngine;
using LansaDex.Utility;

/// <summary>
/// Draws a jagged bolt of particles from initial to target while it emits; ChainLightningBehaviour
/// moves its ends.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class LightningBolt : Singleton<LightningBolt>
{
	public Transform initial;
	public Transform target;
	public int zigs = 100;
	public float speed = 1f;
	public float scale = 1f;

	private bool _isEmitting;
	private ParticleSystem.Particle[] _particles;

	void Start()
	{
		_particles = new ParticleSystem.Particle[zigs];
	}

	void Update()
	{
		if(!_isEmitting || initial == null || target == null)
		{
			return;
		}

		// Each particle sits at its share of the way along the bolt, pushed aside by its own smooth
		// noise so the line flickers over time.
		for(int i = 0; i < _particles.Length; i++)
		{
			float t = i / (float)(_particles.Length - 1);
			Vector3 jitter = SmoothRandom.GetVector3(speed * (i + 1)) * scale;
			_particles[i].position = Vector3.Lerp(initial.position, target.position, t) + jitter;
		}
		particleSystem.SetParticles(_particles, _particles.Length);
	}

	public void Emit()
	{
		_isEmitting = true;
		particleSystem.Play();
	}

	public void Stop()
	{
		_isEmitting = false;
		particleSystem.SetParticles(_particles, 0);
		particleSystem.Stop();
	}
}

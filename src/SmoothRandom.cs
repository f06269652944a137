/*
 * Samples one shared FractalNoise, created on first use, at a time derived from Time.time and
 * speed, so results follow game time.
 */
using UnityEngine;

public class SmoothRandom
{
	private static FractalNoise s_Noise;

	public static Vector3 GetVector3(float speed)
	{
		float time = Time.time * 0.01f * speed;
		return new Vector3(
			Get().HybridMultifractal(time, 15.73f, 0.58f), 
			Get().HybridMultifractal(time, 63.94f, 0.58f), 
			Get().HybridMultifractal(time, 0.2f, 0.58f));
	}

	public static float Get(float speed)
	{
		float time = Time.time * 0.01f * speed;
		// The extra 0.01 factor makes the scalar advance a hundredth as fast as GetVector3 at the
		// same speed.
		return Get().HybridMultifractal(time * 0.01f, 15.70f, 0.65f);
	}

	private static FractalNoise Get()
	{
		if (s_Noise == null)
		{
			s_Noise = new FractalNoise(1.27f, 2.04f, 8.36f);
		}

		return s_Noise;
	}
}

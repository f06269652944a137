// Stand-in for the FractalNoise class SmoothRandom draws on, which can't be had: a hybrid multifractal
// (Musgrave's) over 2D gradient noise, written from the algorithm.
using System;
using System.Linq;

public class FractalNoise
{
	private readonly int[] _perm = new int[512];
	private readonly float[] _exponents;
	private readonly float _lacunarity;
	private readonly float _octaves;

	/// <param name="inH">How fast the octaves fade: octave i weighs lacunarity^(-i*H).</param>
	/// <param name="inLacunarity">The frequency step between octaves.</param>
	/// <param name="inOctaves">How many octaves; a fraction adds part of one more.</param>
	public FractalNoise(float inH, float inLacunarity, float inOctaves)
	{
		_lacunarity = inLacunarity;
		_octaves = inOctaves;
		_exponents = new float[(int)inOctaves + 1];
		for (int i = 0; i < _exponents.Length; i++)
			_exponents[i] = (float)Math.Pow(inLacunarity, -i * inH);

		// A fixed shuffle, so the same inputs always give the same noise.
		var random = new System.Random(1);
		int[] p = Enumerable.Range(0, 256).OrderBy(i => random.Next()).ToArray();
		for (int i = 0; i < _perm.Length; i++)
			_perm[i] = p[i & 255];
	}

	/// <summary>
	/// Each octave adds its signal weighted by the ones before it, so smooth areas stay smooth and
	/// rough areas get rougher.
	/// </summary>
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (Noise(x, y) + offset) * _exponents[0];
		float weight = result;
		x *= _lacunarity;
		y *= _lacunarity;
		int i;
		for (i = 1; i < (int)_octaves; i++)
		{
			if (weight > 1f)
				weight = 1f;
			float signal = (Noise(x, y) + offset) * _exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= _lacunarity;
			y *= _lacunarity;
		}
		float remainder = _octaves - (int)_octaves;
		if (remainder > 0f)
			result += remainder * Noise(x, y) * _exponents[i];
		return result;
	}

	/// <summary>Gradient noise, about -1 to 1, zero at every whole-number point.</summary>
	private float Noise(float x, float y)
	{
		int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
		float xf = x - xi, yf = y - yi;
		float u = Fade(xf), v = Fade(yf);
		int a = _perm[xi & 255] + (yi & 255), b = _perm[(xi + 1) & 255] + (yi & 255);
		float bottom = Lerp(u, Grad(_perm[a], xf, yf), Grad(_perm[b], xf - 1, yf));
		float top = Lerp(u, Grad(_perm[a + 1], xf, yf - 1), Grad(_perm[b + 1], xf - 1, yf - 1));
		return Lerp(v, bottom, top);
	}

	private static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }

	private static float Lerp(float t, float a, float b) { return a + t * (b - a); }

	/// <summary>The dot product with one of eight gradient directions the hash picks.</summary>
	private static float Grad(int hash, float x, float y)
	{
		switch (hash & 7)
		{
			case 0: return x + y;
			case 1: return -x + y;
			case 2: return x - y;
			case 3: return -x - y;
			case 4: return x;
			case 5: return -x;
			case 6: return y;
			default: return -y;
		}
	}
}

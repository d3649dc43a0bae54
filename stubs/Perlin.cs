// Stand-in for the Perlin noise helper class: 3-D gradient (Perlin) noise, values in about -1..1.
// The permutation table is drawn from UnityEngine.Random, so a seeded run gives the same noise.
using System;

public class Perlin
{
	readonly int[] p = new int[512];

	static readonly int[,] grad = {
		{1,1,0},{-1,1,0},{1,-1,0},{-1,-1,0},{1,0,1},{-1,0,1},{1,0,-1},{-1,0,-1},
		{0,1,1},{0,-1,1},{0,1,-1},{0,-1,-1},{1,1,0},{0,-1,1},{-1,1,0},{0,-1,-1}
	};

	public Perlin()
	{
		int[] perm = new int[256];
		for (int i = 0; i < 256; i++) perm[i] = i;
		for (int i = 255; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			int tmp = perm[i]; perm[i] = perm[j]; perm[j] = tmp;
		}
		for (int i = 0; i < 512; i++) p[i] = perm[i & 255];
	}

	static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }
	static float Lerp(float t, float a, float b) { return a + t * (b - a); }

	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		return grad[h, 0] * x + grad[h, 1] * y + grad[h, 2] * z;
	}

	public float Noise(float x, float y, float z)
	{
		int fx = (int)Math.Floor(x), fy = (int)Math.Floor(y), fz = (int)Math.Floor(z);
		int X = fx & 255, Y = fy & 255, Z = fz & 255;
		x -= fx; y -= fy; z -= fz;
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int A = p[X] + Y, AA = p[A] + Z, AB = p[A + 1] + Z;
		int B = p[X + 1] + Y, BA = p[B] + Z, BB = p[B + 1] + Z;
		float r = Lerp(w,
			Lerp(v, Lerp(u, Grad(p[AA], x, y, z), Grad(p[BA], x - 1, y, z)),
			        Lerp(u, Grad(p[AB], x, y - 1, z), Grad(p[BB], x - 1, y - 1, z))),
			Lerp(v, Lerp(u, Grad(p[AA + 1], x, y, z - 1), Grad(p[BA + 1], x - 1, y, z - 1)),
			        Lerp(u, Grad(p[AB + 1], x, y - 1, z - 1), Grad(p[BB + 1], x - 1, y - 1, z - 1))));
		return Math.Max(-1f, Math.Min(1f, r));
	}
}

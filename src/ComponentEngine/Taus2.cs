namespace ComponentEngine
{
	/// <summary>
	/// Tausworthe generator (L'Ecuyer 1996, "taus2"): the same seed gives the same numbers on every
	/// client, so bullet spread stays in step.
	/// </summary>
	public class Taus2
	{
		private uint s1, s2, s3;

		public Taus2(uint seed)
		{
			if (seed == 0)
				seed = 1;
			s1 = 69069 * seed;
			if (s1 < 2) s1 += 2;
			s2 = 69069 * s1;
			if (s2 < 8) s2 += 8;
			s3 = 69069 * s2;
			if (s3 < 16) s3 += 16;
			// The first outputs depend too much on the seed; they are thrown away.
			for (int i = 0; i < 6; i++)
				Next();
		}

		private uint Next()
		{
			s1 = ((s1 & 4294967294u) << 12) ^ (((s1 << 13) ^ s1) >> 19);
			s2 = ((s2 & 4294967288u) << 4) ^ (((s2 << 2) ^ s2) >> 25);
			s3 = ((s3 & 4294967280u) << 17) ^ (((s3 << 3) ^ s3) >> 11);
			return s1 ^ s2 ^ s3;
		}

		/// <summary>
		/// A number in [0, 1).
		/// </summary>
		public double taus2_get_double()
		{
			return Next() / 4294967296.0;
		}
	}
}

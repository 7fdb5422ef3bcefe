namespace Chemi
{
	/// <summary>
	/// The game's own seeded random. Every draw comes from one generator, so clients seeded with the
	/// same match seed draw the same numbers in the same order. The int Range includes its maximum
	/// (MapManager.ChoiceMap draws Range(0, Count - 1)).
	/// </summary>
	public static class Random
	{
		private static System.Random m_pRandom = new System.Random();

		public static void InitRandom(int iSeed)
		{
			m_pRandom = new System.Random(iSeed);
		}

		public static int Range(int iMin, int iMax)
		{
			if (iMax < iMin)
				return iMin;
			return m_pRandom.Next(iMin, iMax + 1);
		}

		public static float Range(float fMin, float fMax)
		{
			return fMin + (float)m_pRandom.NextDouble() * (fMax - fMin);
		}
	}
}

// A shuffled bag of the indices 0..n-1: GetNextRandom gives each of them once, in random order, before any comes again.
using UnityEngine;

public class RandomUtils
{
	private int[]	m_aiRandomArray	= new int[0];
	private int		m_iNext			= 0;
	private int		m_iLast			= -1;

	public void SetRandomArray(int iSize)
	{
		m_aiRandomArray = new int[iSize];
		for (int i = 0; i < iSize; ++i)
			m_aiRandomArray[i] = i;
		// Setting m_iNext to the size forces a shuffle on the first call.
		m_iNext = iSize;
	}

	public int GetNextRandom()
	{
		// Returns 0 for a size of zero, or before any size is set.
		if (m_aiRandomArray.Length == 0)
			return 0;
		if (m_iNext >= m_aiRandomArray.Length)
		{
			// Fisher–Yates shuffle. Random.Range with ints excludes the maximum, so the partner
			// index lies in 0..i.
			for (int i = m_aiRandomArray.Length - 1; i > 0; --i)
				Swap(i, Random.Range(0, i + 1));
			// No index twice in a row across two bags
			if (m_aiRandomArray[0] == m_iLast && m_aiRandomArray.Length > 1)
				Swap(0, 1 + Random.Range(0, m_aiRandomArray.Length - 1));
			m_iNext = 0;
		}
		m_iLast = m_aiRandomArray[m_iNext++];
		return m_iLast;
	}

	private void Swap(int i, int j)
	{
		int iTmp = m_aiRandomArray[i];
		m_aiRandomArray[i] = m_aiRandomArray[j];
		m_aiRandomArray[j] = iTmp;
	}
}

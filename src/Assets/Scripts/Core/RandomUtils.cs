using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random draws.
/// </summary>
public static class RandomUtils
{
	/// <summary>
	/// The index drawn by weights. With normalize, the weights count relative to their sum and some index is always
	/// drawn (unless all are 0); without, they are probabilities and the draw misses (-1) with what they leave of 1.
	/// </summary>
	public static int RaffleOff(List<float> weights, bool normalize)
	{
		if (weights == null || weights.Count == 0)
		{
			return -1;
		}
		float total = 0f;
		foreach (float weight in weights)
		{
			total += Mathf.Max(0f, weight);
		}
		if (normalize)
		{
			if (total <= 0f)
			{
				return -1;
			}
		}
		else
		{
			total = 1f;
		}

		float roll = Random.value * total;
		for (int i = 0; i < weights.Count; i++)
		{
			float weight = Mathf.Max(0f, weights[i]);
			if (roll < weight)
			{
				return i;
			}
			roll -= weight;
		}
		if (normalize)
		{
			for (int i = weights.Count - 1; i >= 0; i--)
			{
				if (weights[i] > 0f)
				{
					return i;
				}
			}
		}
		return -1;
	}
}

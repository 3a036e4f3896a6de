/*
 * Supplies pairs of background colours, either by index or by weighted random choice, and records
 * the last index handed out in LastChoice.
 */
using System;
using UnityEngine;
public class BackgroundColorManager {
	private const bool debugEnabled = false;
	private const bool debugColorChoice = true;
	
	public static int LastChoice {get; private set;}
	private static ColorPair[] backgroundColors = new ColorPair[]{
		new ColorPair(34,182,145,202,190,156),
		new ColorPair(243,165,56,248,242,158),
		new ColorPair(131, 173,187,245,255,255),
	    new ColorPair(41, 142, 222, 147, 245, 255)
	};
	/// <summary>
	/// Needs one weight per entry of backgroundColors; with 4,2,2,1 the pairs come up 4, 2, 2 and 1
	/// times in 9.
	/// </summary>
	private static int[] colorSetWeights = new int[] {4, 2, 2, 1};
	/// <summary>
	/// Sum of the weights, computed on first use and then cached.
	/// </summary>
	private static int? totalWeights = null;
	
	public struct ColorPair
	{
		public readonly Color FirstColor;
		public readonly Color SecondColor;
		public ColorPair(int firstColorRed, int firstColorGreen, int firstColorBlue,
						 int secondColorRed, int secondColorGreen, int secondColorBlue)
		{
			// Channels are given from 0 to 255 and scaled to Unity's 0 to 1 range.
			FirstColor = new Color(firstColorRed/255.0f, firstColorGreen/255.0f, firstColorBlue/255.0f);
			SecondColor = new Color(secondColorRed/255.0f, secondColorGreen/255.0f, secondColorBlue/255.0f);
		}
	}
	
	public static ColorPair GetBackgroundColor(int backgroundNumber)
	{
		// An out-of-range index logs an error and falls back to pair 0 rather than throwing.
		if(backgroundNumber < 0 || backgroundNumber >= backgroundColors.Length)
		{
			Debug.LogError(string.Format("BACKGROUND COLORS: illegal background color chosen of {0} (outside valid range of 0 to {1}), defaulting to 0",
				backgroundNumber, backgroundColors.Length - 1
				));
			backgroundNumber = 0;
		}
		
		LastChoice = backgroundNumber;
		return backgroundColors[backgroundNumber];
	}
	
	public static ColorPair GetRandomBackgroundColor()
	{
		if (totalWeights == null)
		{
			totalWeights = 0;
			foreach(int weight in colorSetWeights)
				totalWeights = totalWeights + weight;
		}
		
		// Range with int arguments excludes its maximum, so this yields 1 to totalWeights
		// inclusive. Subtracting weights in turn picks the slot: a value of 5 leaves 1 after the
		// first weight and -1 after the second, giving index 1. Values 1-4 give index 0, and 9
		// gives index 3.
		int randomValue = UnityEngine.Random.Range(1, totalWeights.Value + 1);
		int chosenIndex = 0;
		foreach(int weight in colorSetWeights)
		{
			randomValue -= weight;
			if (randomValue <= 0)
				break;
			
			++chosenIndex;
		}

		return GetBackgroundColor(chosenIndex);
	}
}

/*
 * Tracks the selectable characters: prices parsed from a comma-separated list that
 * RefreshServerParameters can replace from ServerConfig, unlock state kept as PlayerPrefs keys,
 * the currently selected ID, and per-character rope colours. Character objects are built only by
 * GetCharacters, so SelectedCharacter returns null until that has run.
 */
using System;
using UnityEngine;

public class CharacterManager
{
    #region member variables
	const string currentlySelectedCharacterPlayerPrefsName = "CRCH";
	const int totalCharacters = 12;

    /// <summary>
    /// A price's position in the list is the character ID, so ID 0 costs 0 and ID 11 costs 7000.
    /// The list must stay in step with totalCharacters and characterRopeColors.
    /// </summary>
    private static string character_pricesInAscOrder = "0,75,100,200,500,1000,2000,2500,3000,4000,5000,7000";
    public static void RefreshServerParameters()
    {
        character_pricesInAscOrder = ServerConfig.GetStringFromPlayerPrefs(character_pricesInAscOrder, "character_pricesInAscOrder");
    }

    /// <summary>
    /// Re-reads and re-parses the list on every access. A non-numeric entry, including the empty
    /// one left by a trailing comma, makes Convert.ToInt32 throw FormatException.
    /// </summary>
    private static int[] characterPrices
    {
        get
        {
            string pricesCSV = ServerConfig.GetStringFromPlayerPrefs(character_pricesInAscOrder, "character_pricesInAscOrder");
            string[] pricesAsStringArray = pricesCSV.Split(new[] { ',' });
            
            return Array.ConvertAll<string, int>(pricesAsStringArray, Convert.ToInt32);
        }
    }

	struct RopeColors
	{
		public readonly Color RopeStartColor;
		public readonly Color RopeEndColor;
		public RopeColors(int ropeStartColorRed, int ropeStartColorGreen, int ropeStartColorBlue,
		                  int ropeEndColorRed, int ropeEndColorGreen, int ropeEndColorBlue)
		{
			RopeStartColor = new Color(ropeStartColorRed/255.0f, ropeStartColorGreen/255.0f, ropeStartColorBlue/255.0f);
			RopeEndColor = new Color(ropeEndColorRed/255.0f, ropeEndColorGreen/255.0f, ropeEndColorBlue/255.0f);
		}
	}
	
	/// <summary>
	/// One start/end pair per character ID, indexed by the selected ID.
	/// </summary>
	static RopeColors[] characterRopeColors = new RopeColors[]{
		new RopeColors(255, 235, 4, 255, 128, 0),
		new RopeColors(254, 122, 90, 113, 33, 131),
		new RopeColors(237, 171, 66, 22, 34, 109),
		new RopeColors(238, 0, 115, 110, 5, 236),
		new RopeColors(93, 205, 0, 0, 107, 30),
		new RopeColors(214, 158, 105, 194, 88, 55),
		new RopeColors(221, 166, 84, 235, 0, 0),
		new RopeColors(178, 21, 0, 255, 179, 0),
		new RopeColors(187, 0, 0, 255, 32, 14),
		new RopeColors(255, 102, 0, 234, 7, 7),
		new RopeColors(158, 0, 3, 255, 0, 0),
		new RopeColors(216, 130, 62, 137, 2, 0)
	};
	
	private static Persistent.Int currentlySelectedCharacter = new Persistent.Int(currentlySelectedCharacterPlayerPrefsName, 0, true);

    private static Character[] characters = new Character[totalCharacters];
	#endregion
	#region property accessors
	public static Character SelectedCharacter
	{
		get { return characters[currentlySelectedCharacter.GetValue()]; }
	}
	
	public static int SelectedCharacterID
	{
		get { return currentlySelectedCharacter.GetValue(); }
	}
	#endregion
	#region public api
	/// <summary>
	/// Returns the fixed array size of 12, not the length of the price list; it also rebuilds the
	/// Character objects as a side effect.
	/// </summary>
	public static int TotalNumberOfCharacters()
	{
		return GetCharacters().Length;
	}
	
	/// <summary>
	/// There is no range check here; an ID outside the 12 slots makes the selected-character and
	/// rope-colour lookups throw.
	/// </summary>
	public static void ChangeSelectedCharacter(int characterID)
	{
		currentlySelectedCharacter.SetValue(characterID);
	}
	
	/// <summary>
	/// A character counts as unlocked as soon as its CHML key exists, whatever value it holds; ID 0
	/// is always unlocked.
	/// </summary>
	public static bool IsCharacterWithIDLocked(int queryCharacterID)
	{
		if(queryCharacterID == 0) {
			return false;
		}
		return !PlayerPrefs.HasKey(string.Format("CHML{0}", queryCharacterID));
	}
	
	public static bool IsCharacterWithIDUnlocked(int queryCharacterID)
	{
		return !IsCharacterWithIDLocked(queryCharacterID);
	}
	
	public static bool IsCharacterSelectedEqualTo(int queryCharacterID)
	{
		return currentlySelectedCharacter.IsEqualTo(queryCharacterID);
	}
	
	public static void UnlockCharacterWithID(int characterID)
	{
		PlayerPrefs.SetInt(string.Format("CHML{0}", characterID), 1);
	}
	
	public static int GetPriceByCharacterID(int characterID)
	{
		return characterPrices[characterID];
	}
    #endregion

    #region color accessors
    /// <summary>
    /// Rebuilds the objects from the current prices on every call. A list of more than 12 prices
    /// throws IndexOutOfRangeException, while a shorter one leaves the later slots as they were.
    /// </summary>
    public static Character[] GetCharacters()
    {
        for (int id = 0; id < characterPrices.Length; id++)
        {
            characters[id] = new Character(id, characterPrices[id]);
        }
        return characters;
    }

	public static Color GetSelectedCharacterRopeStartColor()
	{
		return characterRopeColors[currentlySelectedCharacter.GetValue()].RopeStartColor;
	}
	
	public static Color GetSelectedCharacterRopeEndColor()
	{
		return characterRopeColors[currentlySelectedCharacter.GetValue()].RopeEndColor;
	}
    #endregion
}

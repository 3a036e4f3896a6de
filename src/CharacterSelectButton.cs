/*
 * Shows one character on the selection screen as a tinted button. Locked characters are greyed out
 * with their price and currency visible, while unlocked ones show the character image.
 * SetCharacterID loads the price and texture, then RefreshDisplay applies the lock state; Press
 * and Depress change the tint while the button is touched.
 */
using UnityEngine;

public class CharacterSelectButton : MonoBehaviour 
{
	#region members and fields
	static Color buttonUnlockedColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	static Color buttonLockedColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	static Color buttonPressedColor = new Color(0.75f, 0.75f, 0.75f, 1.0f);
		
	public Transform foregroundImage;
	public Transform priceText;
	public Transform currencyImage;

	private bool isDisplayedUnlocked = false;
	private int currentPrice = 0;
	
	int characterID;
	private bool locked = false;
	#endregion
	#region script events
	void Start()
	{
	}
	
	void Update()
	{
	}
	#endregion
	public void SetCharacterID(int id)
	{
		characterID = id;
		priceText.GetComponent<TextMesh>().text = "" + CharacterManager.GetPriceByCharacterID(id);
		// The texture is loaded from Resources under PLAYER_ followed by the ID.
		foregroundImage.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("PLAYER_" + characterID, typeof(Texture2D));
		RefreshDisplay();
	}
	
	/// <summary>
	/// Call this again after an unlock so the tint and the visible items match the new state;
	/// Depress relies on the state set here.
	/// </summary>
	public void RefreshDisplay()
	{
		if(CharacterManager.IsCharacterWithIDLocked(characterID)) 
		{
			locked = true;
			GetComponent<Renderer>().material.color = buttonLockedColor;
			Helpers.HideItem(foregroundImage);
			Helpers.ShowItem(priceText);
			Helpers.ShowItem(currencyImage);
			isDisplayedUnlocked = false;
		}
		else
		{
			locked = false;
			GetComponent<Renderer>().material.color = buttonUnlockedColor;
			Helpers.ShowItem(foregroundImage);
			Helpers.HideItem(priceText);
			Helpers.HideItem(currencyImage);
			isDisplayedUnlocked = true;
		}
	}
	
	public void Press()
	{
		GetComponent<Renderer>().material.color = buttonPressedColor;
	}
	
	/// <summary>
	/// Restores the tint for the state last applied by RefreshDisplay, not the current lock state.
	/// </summary>
	public void Depress()
	{
		Color desiredColor = isDisplayedUnlocked ? buttonUnlockedColor : buttonLockedColor;
		GetComponent<Renderer>().material.color = desiredColor;
	}
	
	public bool IsDisplayedUnlocked()
	{
		return isDisplayedUnlocked;
	}
	
	public int GetCharacterID()
	{
		return characterID;
	}
	
	public void SetPrice(int thePrice)
	{
		currentPrice = thePrice;
	}
}

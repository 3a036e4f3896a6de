/*
 * Runs the character shop. InitShop lays out one cloned button per character in a three-column
 * grid, and UpdateShop, called each frame by its owner, handles taps. A tapped character is
 * selected if it is unlocked, bought with strawberries if the player can afford it, or else marked
 * unaffordable. The result is stored and the button stays pressed. After 0.3 seconds the button is
 * released and the stored result picks the next step: main menu after a plain selection, the pack
 * shop when strawberries were short, and nothing after a purchase.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopScript : MonoBehaviour
{

	public CharacterSelectButton characterButtonMaster;
	public TextMesh shopStrawberryCountText;
	public GameObject closeButton;
	public AudioSource buttonSoundClick;
	public AudioSource buttonSoundLocked;
	public AudioSource buttonSoundUnlock;
	
	
	private enum CharacterSelectionResult
	{
		Undefined,
		Successful,
		Purchased,
		UnsuccessfulNotEnoughStrawberries
	}
	/// <summary>
	/// Set in CheckButtonHits and read once in UpdateShop when the press delay ends.
	/// </summary>
	private CharacterSelectionResult characterSelectionResult;
	
	private CharacterSelectButton[] theButtons;
	private bool characterButtonPressed = false;
	
	private static Color buttonDownColor = new Color(0.75f, 0.75f, 0.75f, 1f);
	private static Color buttonUpColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	private Vector3 oldCameraPos;
	private int numberOfCharacters = 0;
	
	/// <summary>
	/// Used both as a character ID and as an index into theButtons. InitShop gives button i the ID
	/// i.
	/// </summary>
	private int selectedButtonCharacterID = 0;
	
	private GameControl gameControlScript;


    const float buttonPressedDelay = 0.3f;
    /// <summary>
    /// Counts only while a press is pending, and is reset when the delay ends or a new press
    /// replaces the old one.
    /// </summary>
    private float buttonPressedTimer = 0f;


	/// <summary>
	/// theButtons is sized by TotalNumberOfCharacters but filled from GetCharacters, so the two
	/// counts must agree.
	/// </summary>
	public void InitShop(GameControl gameControlScript)
	{
		this.gameControlScript=gameControlScript;
		
		
		numberOfCharacters = CharacterManager.TotalNumberOfCharacters();
		theButtons = new CharacterSelectButton[numberOfCharacters];
		
		const int numberOfItemsPerRow = 3;
		
		float xDistance = 19f;
		float yDistance = 17.5f;
		
		Vector3 originalButtonPosition = characterButtonMaster.transform.position;
		Character[] characters = CharacterManager.GetCharacters();
		
		for (int i=0; i<characters.Length; i++)
		{
			// Example: i = 4 gives row 1 and col 1, so the button sits 19 to the right of the
			// template and 17.5 below it.
			int row = i / numberOfItemsPerRow;
			int col = i % numberOfItemsPerRow; //modulo
			
			Vector3 newButtonPosition = new Vector3
				(originalButtonPosition.x + (col*xDistance), originalButtonPosition.y - (row*yDistance), characterButtonMaster.transform.position.z);
	
			
			theButtons[i] = (CharacterSelectButton)Instantiate(characterButtonMaster, newButtonPosition, characterButtonMaster.transform.rotation);
			theButtons[i].SetCharacterID(i);
            theButtons[i].SetPrice(characters[i].CostInUnits);
		}

		Helpers.HideItem(characterButtonMaster.transform);

        RefreshStrawberryCount();
	}


	public void RefreshStrawberryCount()
	{
		int numberOfStrawberries=StrawberryCountDataStore.GetStrawberryCount();
		shopStrawberryCountText.text=numberOfStrawberries.ToString();
	}






	/// <summary>
	/// The delay must strictly exceed 0.3 seconds. The button is released before the result is
	/// acted on.
	/// </summary>
	public void UpdateShop()
	{
		//check for button presses
		if (Input.GetMouseButtonDown(0))
		{
            CheckButtonHits();         
		}
		
		if (characterButtonPressed)
        {
            buttonPressedTimer += Time.deltaTime;
            if (buttonPressedTimer > buttonPressedDelay)
            {
                buttonPressedTimer = 0f;
                theButtons[selectedButtonCharacterID].Depress();
                
                characterButtonPressed = false;

                if (characterSelectionResult == CharacterSelectionResult.Successful)
                {
                    CharacterManager.ChangeSelectedCharacter(selectedButtonCharacterID);

                    // Returns to the main menu only if the selection took hold and the button now
                    // shows as unlocked.
                    if (CharacterManager.IsCharacterSelectedEqualTo(selectedButtonCharacterID) && theButtons[selectedButtonCharacterID].IsDisplayedUnlocked())
                    {
                        gameControlScript.ShowMainMenu();
                    }
                }
                else if (characterSelectionResult == CharacterSelectionResult.UnsuccessfulNotEnoughStrawberries)
                {
                    // A press the player could not afford sends them to the pack shop to buy more
                    // strawberries.
                    gameControlScript.ShowPackShop();
                }
                else if (characterSelectionResult == CharacterSelectionResult.Purchased)
                {
                    //no reason -- just didn't work out this character set before -- now everything is unlocked and the character is selected
                }
            }
		}
	}
	
	
	
	/// <summary>
	/// The close check does not return, so a tap that hits both close and a character button still
	/// runs the character loop.
	/// </summary>
	private void CheckButtonHits()
	{
		if (Helpers.CheckButtonHit(closeButton.transform))
		{
            if (GameData.soundEnabled) buttonSoundClick.Play();

			//clicked on it before continuing
			characterButtonPressed=false;
			//and off we go
			gameControlScript.ShowMainMenu();
		}
		
		
		
		for (int i=0; i< numberOfCharacters; i++)
		{
			if (Helpers.CheckButtonHit(theButtons[i].transform))
			{
				// a press still waiting on its delay releases its button; the new press gets a full delay
				if (characterButtonPressed)
				{
					theButtons[selectedButtonCharacterID].Depress();
					buttonPressedTimer = 0f;
				}
				theButtons[i].Press();
				
				selectedButtonCharacterID = theButtons[i].GetCharacterID();

                characterButtonPressed = true;

				// Unlocked characters are selected at no cost.
				if (CharacterManager.IsCharacterWithIDUnlocked(selectedButtonCharacterID))
				{
					//selected
					CharacterManager.ChangeSelectedCharacter(selectedButtonCharacterID);
					theButtons[selectedButtonCharacterID].RefreshDisplay();
					
					characterSelectionResult = CharacterSelectionResult.Successful;

                    if (GameData.soundEnabled) buttonSoundClick.Play();
				}
				else
				{
					//check if player can buy character
					int numberOfStrawberries = StrawberryCountDataStore.GetStrawberryCount();
					int price = CharacterManager.GetPriceByCharacterID(selectedButtonCharacterID);
					
					// The purchase goes through when the balance equals the price. Example: 50
					// strawberries at price 50 buys the character and leaves 0.
					if (numberOfStrawberries >= price)
					{
						//buy it
						
						//subtract strawberries
						StrawberryCountDataStore.SubtractStrawberries(price);
						// Refreshes the strawberry counters in the shops right after the debit,
						// before the unlock.
						gameControlScript.RefreshStrawberryAccountInStores();
						
						//unlock it
						CharacterManager.UnlockCharacterWithID(selectedButtonCharacterID);
						
						//select it
						CharacterManager.ChangeSelectedCharacter(selectedButtonCharacterID);
						theButtons[selectedButtonCharacterID].RefreshDisplay();
						
						characterSelectionResult = CharacterSelectionResult.Purchased;

                        const string EventName = "UNLOCKED_CHARACTER";

                        Dictionary<string, string> dictionary = new Dictionary<string, string>();
                        dictionary.Add("CHARACTER_ID", "" + selectedButtonCharacterID);
                        dictionary.Add("TIMES_PLAYED", Helpers.GetTextRangeFromNumeric(GameData.GetNumberOfTimesPlayed()));
                        dictionary.Add("BEST_SCORE", Helpers.GetTextRangeFromNumeric(GameData.GetBestScore()));
                        // Read after the debit, so it logs the balance left after the purchase.
                        dictionary.Add("TOTAL_BERRIES", Helpers.GetTextRangeFromNumeric(StrawberryCountDataStore.GetStrawberryCount()));
                        Helpers.RegisterAppEventWithParameters(EventName, dictionary);


                        if (GameData.soundEnabled) buttonSoundUnlock.Play();
					}
					else
					{
						//no need to refresh prices
						characterSelectionResult = CharacterSelectionResult.UnsuccessfulNotEnoughStrawberries;

                        if (GameData.soundEnabled) buttonSoundLocked.Play();
					}
				}
			}
		}
	}


	
	
}

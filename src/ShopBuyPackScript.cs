/*
 * Runs the shop where strawberry packs are bought with real money through Google Play billing.
 * InitShop clones a template button once per pack into a vertical column, and
 * UpdateShopBuyStrawberry, called each frame by its owner, handles taps on the close button and on
 * the pack buttons. A pack tap starts a purchase and shows a loading overlay, which closes on a
 * purchase result or once 30 seconds of frames have passed. Inventory results store prices in
 * ProductDataStore, refresh the labels and saving tabs, and consume purchases still owned. A
 * successful purchase is consumed, removes ads, credits the pack's strawberries and shows an
 * alert, and its Done button plays the sale sound and releases the pressed button.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using UnityEngine.Cloud.Analytics;

public class ShopBuyPackScript : MonoBehaviour
{
    const bool debugEnabled=false;
    const bool debugSavings = false;


    public PurchasePackButton purchaseStrawberryButtonMaster;
    public TextMesh shopStrawberryCountText;
    public Transform soundButtonClick;
    
	public Transform contactingServerLoadingScreen;
    /// <summary>
    /// Seconds the overlay may stay up. contactServerLoadingScreenCloseCounter counts toward it,
    /// but only while UpdateShopBuyStrawberry is being called.
    /// </summary>
    const float contactServerLoadingScreenCloseTimeout = 30f;

    public GameObject closeButton;

    public Transform soundCaChing;

	private int numberOfProducts = 0;
    /// <summary>
    /// Filled in CreateStrawberryPackButtons together with numberOfProducts, which bounds the
    /// hit-test loop over this array.
    /// </summary>
    private PurchasePackButton[] strawberryPackButtons;

	/// <summary>
	/// Tint set when a pack is tapped and swapped back for buttonUpColor in AlertButtonClicked.
	/// </summary>
	private Color buttonDownColor = new Color(0.75f, 0.75f, 0.75f, 1f);
	private Color buttonUpColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);


    private bool buttonPressed=false;
    /// <summary>
    /// Records which button carries the pressed tint so that the alert callback can restore it
    /// later.
    /// </summary>
    private int pressedButtonIndex=0;
	private string purchaseProductId=string.Empty;

	private GameControl gameControlScript;

    private bool contactServerPopupShowing = false;
    private float contactServerLoadingScreenCloseCounter = 0f;
    /// <summary>
    /// Set only just before the success alert is shown, so a Done press on the failure alert plays
    /// no sale sound.
    /// </summary>
    private bool purchaseSuccessPopupShown = false;


	/// <summary>
	/// Subscribes on each enable, and OnDisable removes the same five handlers, so a disable and
	/// enable cycle does not register them twice. Billing is also initialised again on each enable.
	/// </summary>
	private void OnEnable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonClicked;

        string blah = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        GoogleIAB.init(blah);
        GoogleIABManager.queryInventorySucceededEvent += GoogleQueryInventorySucceededEventHandler;
        GoogleIABManager.queryInventoryFailedEvent += GoogleQueryInventoryFailedEventHandler;
		GoogleIABManager.purchaseSucceededEvent += GooglePurchaseSucceededEventHandler;
		GoogleIABManager.purchaseFailedEvent += GooglePurchaseFailedEventHandler;
    }

    private void OnDisable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= AlertButtonClicked;
		GoogleIABManager.queryInventorySucceededEvent -= GoogleQueryInventorySucceededEventHandler;
		GoogleIABManager.queryInventoryFailedEvent -= GoogleQueryInventoryFailedEventHandler;
		GoogleIABManager.purchaseSucceededEvent -= GooglePurchaseSucceededEventHandler;
		GoogleIABManager.purchaseFailedEvent -= GooglePurchaseFailedEventHandler;
    }

    private static bool queryProductsOnly = false;


   	/// <summary>
   	/// Must run before UpdateShopBuyStrawberry, which indexes strawberryPackButtons and calls into
   	/// gameControlScript. The overlay is hidden first so the shop opens without it.
   	/// </summary>
   	public void InitShop(GameControl gameControlScript)
    {
		HideLoadingScreen();
		this.gameControlScript=gameControlScript;

        CreateStrawberryPackButtons();

        RefreshStrawberryCount();
	}

	public void RefreshStrawberryCount()
	{
		int numberOfStrawberries=StrawberryCountDataStore.GetStrawberryCount();
		shopStrawberryCountText.text=numberOfStrawberries.ToString();
	}


    /// <summary>
    /// Asynchronous. Results arrive in GoogleQueryInventorySucceededEventHandler or
    /// GoogleQueryInventoryFailedEventHandler.
    /// </summary>
    public void RequestProductPrices()
    {
        string[] skus = ProductDataStore.GetStrawberryPackProductIDs();
		GoogleIAB.queryInventory( skus );
    }


	/// <summary>
	/// The ID is lower-cased, as it is when inventory prices are stored. In the editor
	/// ShowLoadingScreen does nothing, so no overlay or timeout follows.
	/// </summary>
	private void PurchaseProduct(string productID)
	{
		GoogleIAB.purchaseProduct(productID.ToLowerInvariant());

        ShowLoadingScreen();
    }


    /// <summary>
    /// Button i goes 12.5 units below button i-1. With the template at y = 10, packs 0, 1 and 2
    /// land at y = 10, -2.5 and -15. Each button's number is its list index, and index 0 is the
    /// baseline pack for the saving tabs.
    /// </summary>
    private void CreateStrawberryPackButtons()
    {
        IList<StrawberryPackProduct> strawberryPackProducts = ProductDataStore.GetStrawberryPackProducts();

        numberOfProducts = strawberryPackProducts.Count;
        strawberryPackButtons = new PurchasePackButton[strawberryPackProducts.Count];

        const float buttonHeightModifier = 12.5f;

        Vector3 originalButtonPosition = purchaseStrawberryButtonMaster.transform.position;
        for (int i=0; i<strawberryPackProducts.Count; i++)
        {
            StrawberryPackProduct product = strawberryPackProducts[i];

            Vector3 newButtonPosition = new Vector3(originalButtonPosition.x, originalButtonPosition.y - (i * buttonHeightModifier), 
                                                    originalButtonPosition.z);

            strawberryPackButtons[i] = (PurchasePackButton)Instantiate(purchaseStrawberryButtonMaster, newButtonPosition, purchaseStrawberryButtonMaster.transform.rotation);
            strawberryPackButtons[i].productID = product.ProductID;
            strawberryPackButtons[i].SetPrice(product.PriceDisplayString);
            strawberryPackButtons[i].SetUnits(product.NumberOfUnits);
            strawberryPackButtons[i].SetButtonNumberAndDisplayIcon(i);
            // The tabs stay hidden until prices arrive and DecideToShowButtonSavingTab runs.
            strawberryPackButtons[i].HideSavingTab();
        }

		// Only the template is hidden. The clones stay visible.
		Helpers.HideItem(purchaseStrawberryButtonMaster.transform);
	}

    /// <summary>
    /// The first product is the baseline, priced as units per unit of currency. It needs a stored
    /// PriceFloat, because Value on an empty nullable throws. Example: 100 units at 1.00 gives
    /// baseValue 100.
    /// </summary>
    private void UpdateStrawberryPackButtonPriceLabels()
    {
        IList<StrawberryPackProduct> strawberryPackProducts = ProductDataStore.GetStrawberryPackProducts();


        float basePrice = strawberryPackProducts[0].PriceFloat.Value;
        float baseNumberOfUnits = strawberryPackProducts[0].NumberOfUnits;
        float baseValue = baseNumberOfUnits / basePrice;

        foreach (StrawberryPackProduct product in strawberryPackProducts)
        {
            UpdateStrawberryPackButtonPriceLabelByProduct(product, baseValue);
        }
    }

    /// <summary>
    /// Matching ignores case, so a lower-cased SKU still finds its button. Every button with a
    /// matching ID is updated.
    /// </summary>
    private void UpdateStrawberryPackButtonPriceLabelByProduct(StrawberryPackProduct product, float baseValue)
    {
        foreach (PurchasePackButton button in strawberryPackButtons)
        {
            if (button.productID.Equals(product.ProductID, StringComparison.CurrentCultureIgnoreCase))
            {
                button.SetPrice(product.PriceDisplayString);
                DecideToShowButtonSavingTab(button, product, baseValue);
            } 
        }
    }

    private void DecideToShowButtonSavingTab(PurchasePackButton button, StrawberryPackProduct buttonProduct, float baseValue)
    {
        // Button 0 is the baseline and would always show 0%. Products with no numeric price have
        // nothing to compare.
        if (button.ButtonNumber == 0 || !buttonProduct.PriceFloat.HasValue)
        {
            button.HideSavingTab();
        }
        else
        {
            button.ShowSavingTab();
            int savingPercent = CalculateSavingPercent(buttonProduct.NumberOfUnits, buttonProduct.PriceFloat.Value, baseValue);
            button.SetSavingPercent(savingPercent);
        }
    }

    /// <summary>
    /// Example: baseValue 100, and a pack of 550 units at 5.00 gives 110 units per unit of
    /// currency. relative = 100/110 ≈ 0.909 and ratio ≈ 0.091, so the percent is 9 after the int
    /// cast truncates. A pack that is worse value than the baseline gives a negative percent.
    /// </summary>
    private int CalculateSavingPercent(float ammount, float price, float baseValue)
    {
        float unitsPerCent = ammount / price;
        float relative = baseValue / unitsPerCent;
        float ratio = (1f - relative);
        int percent = (int)(ratio * 100f);

        return percent;
    }



    
	/// <summary>
	/// Called once per frame by the owner. The timeout only advances while the overlay is showing.
	/// </summary>
	public void UpdateShopBuyStrawberry()
    {
        //contact server
        if (contactServerPopupShowing)
        {
            contactServerLoadingScreenCloseCounter += Time.deltaTime;
            if ( contactServerLoadingScreenCloseCounter >= contactServerLoadingScreenCloseTimeout )
            {
                HideLoadingScreen();
            }
        }

		//check for button presses
		if (Input.GetMouseButtonDown(0))
		{
            // The close button is checked first. When it is hit, no pack button is tested on that
            // tap.
            if (Helpers.CheckButtonHit(closeButton.transform))
            {
                if (GameData.soundEnabled) soundButtonClick.GetComponent<AudioSource>().Play();

                //clicked on it before continuing
                buttonPressed = false;
                //and off we go
                gameControlScript.ShowMainMenu();
            }
            else
            {
                // Each pack button hit on this tap starts a purchase. pressedButtonIndex keeps the
                // last one.
                for (int i = 0; i < numberOfProducts; i++)
                {
                    if (Helpers.CheckButtonHit(strawberryPackButtons[i].transform))
                    {
                        //change colour
                        strawberryPackButtons[i].transform.GetComponent<Renderer>().material.color = buttonDownColor;
                        pressedButtonIndex = i;
                        buttonPressed = true;

                        //do the purchase
                        PurchaseProduct(strawberryPackButtons[i].productID);

                        if (GameData.soundEnabled) soundButtonClick.GetComponent<AudioSource>().Play();
                    }
                }
            }
		}
	}


	/// <summary>
	/// Runs for any alert button while enabled, including the failure alert. The text must equal
	/// "Done" exactly. The pressed tint is reset either way.
	/// </summary>
	private void AlertButtonClicked(string buttonPressedText)
    {
        if (buttonPressedText.Equals("Done") && purchaseSuccessPopupShown)
        {
            purchaseSuccessPopupShown = false;
            HideLoadingScreen();

            if (GameData.soundEnabled) soundCaChing.GetComponent<AudioSource>().Play();
        }


        if (buttonPressed)
        {
            //change colour back
            strawberryPackButtons[pressedButtonIndex].transform.GetComponent<Renderer>().material.color = buttonUpColor;
            buttonPressed = false;
        }
    }

    private void ShowLoadingScreen()
    {
		// In the editor the overlay never shows, so contactServerPopupShowing stays false.
		if(Application.isEditor) return;

		Helpers.ShowItem(contactingServerLoadingScreen);   
		contactServerLoadingScreenCloseCounter = 0f;
		contactServerPopupShowing = true;
    }

    private void HideLoadingScreen()
    {
        Helpers.HideItem(contactingServerLoadingScreen);  
		contactServerPopupShowing = false;
    }

	
	#region GoogleIAB


	/// <summary>
	/// Each SKU's display price and currency are stored under its lower-cased ID. Labels are
	/// refreshed only when at least one SKU came back. Purchases listed here are still owned, so
	/// each is consumed so it can be bought again.
	/// </summary>
	private void GoogleQueryInventorySucceededEventHandler( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		bool priceUpdatesMade = false;

		foreach( var sku in skus )
        {
            string price = "" + sku.price;
            // Prices come in millionths, so 990000 micros becomes 0.99.
            float priceFloat = sku.priceAmountMicros / 1000000f;

            ProductDataStore.UpdateProductPrice(sku.productId.ToLowerInvariant(), price, priceFloat, sku.priceCurrencyCode);

            priceUpdatesMade = true;
        }

        if (priceUpdatesMade)
        {
            UpdateStrawberryPackButtonPriceLabels();
        }

        // Makes sure RemoveAdsForever runs at most once per callback, however many purchases are
        // listed.
        bool anyProductRemoved = false;

		// deal with any unconsumed purchases
		foreach( var purchase in purchases )
        {
			string purchaseProductId = purchase.productId;
			GoogleIAB.consumeProduct(purchaseProductId.ToLowerInvariant());

			if(anyProductRemoved==false)
			{
				AdManager.RemoveAdsForever();
				anyProductRemoved = true;
			}
        }
	}
	

	/// <summary>
	/// On failure, only a log line is written. The buttons keep whatever prices were stored
	/// earlier.
	/// </summary>
	private void GoogleQueryInventoryFailedEventHandler( string error )
	{
		Debug.Log("Google query inventory failed " + error);
	}



	/// <summary>
	/// Runs in this order: hide the overlay, log the event, consume, remove ads, credit the
	/// strawberries, refresh the shop counters, then show the alert.
	/// </summary>
	private void GooglePurchaseSucceededEventHandler( GooglePurchase purchase )
	{
		HideLoadingScreen();

		string googlePurchaseProductId = purchase.productId;
		string googlePurchaseSignature = purchase.signature;

        const string EventName = "PURCHASE_BERRIES";

        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("PRODUCT_ID", googlePurchaseProductId);
        dictionary.Add("TIMES_PLAYED", Helpers.GetTextRangeFromNumeric(GameData.GetNumberOfTimesPlayed()));
        dictionary.Add("BEST_SCORE", Helpers.GetTextRangeFromNumeric(GameData.GetBestScore()));
        // Read before AddStrawberries below, so it records the balance before this pack.
        dictionary.Add("TOTAL_BERRIES", Helpers.GetTextRangeFromNumeric(StrawberryCountDataStore.GetStrawberryCount()));
        Helpers.RegisterAppEventWithParameters(EventName, dictionary);


		//"consume" the product
		GoogleIAB.consumeProduct( googlePurchaseProductId.ToLowerInvariant() );
		

		AdManager.RemoveAdsForever();


		// Looked up with the product ID exactly as Google reported it.
		StrawberryPackProduct product = ProductDataStore.GetStrawberryPackProductByProductID(googlePurchaseProductId);
		
		StrawberryCountDataStore.AddStrawberries(product.NumberOfUnits);

		gameControlScript.RefreshStrawberryAccountInStores();

        // Set before the alert, so the Done press handled in AlertButtonClicked plays the sale
        // sound.
        purchaseSuccessPopupShown = true;
        EtceteraAndroid.showAlert("SUCCESS!", "You have purchased a Pack of " + product.NumberOfUnits + "!", "Done");


        //revenue logging

        byte[] data = System.Convert.FromBase64String(googlePurchaseSignature);
        // The Base64-decoded signature is passed as the receipt argument of the transaction.
        string decodedString = Encoding.UTF8.GetString(data);
        // Revenue falls back to 0 when no numeric price was ever stored.
        float price = (product != null && product.PriceFloat.HasValue) ? product.PriceFloat.Value : (0f);

        UnityAnalytics.Transaction(googlePurchaseProductId, (decimal)price, product.PriceCurrencyCode, decodedString, null);
	}

	/// <summary>
	/// Example: response 7 with result "x" shows "Error:7 x". A null result prints nothing after
	/// the code. The Done press then goes through AlertButtonClicked, which releases the button but
	/// plays no sound.
	/// </summary>
	private void GooglePurchaseFailedEventHandler( string result, int response )
	{
        HideLoadingScreen();

		result = result ?? string.Empty;
        string message = string.Format("Error:{0} {1}", response, result);

        EtceteraAndroid.showAlert("Purchase Failed", message, "Done");
	}

	#endregion
}

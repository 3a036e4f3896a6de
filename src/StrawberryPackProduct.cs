/*
 * Describes one strawberry pack. The ID and unit count are fixed when it is built. The display
 * price, numeric price and currency code live in PlayerPrefs under keys made from a prefix plus
 * the ID, so they persist across sessions and every instance with the same ID sees the same
 * values.
 */
using UnityEngine;

public class StrawberryPackProduct
{
    public StrawberryPackProduct(string productId, int numberOfUnits)
    {
        ProductID = productId;
        NumberOfUnits = numberOfUnits;
    }

    public string ProductID { get; private set; }

    public int NumberOfUnits { get; private set; }


    /// <summary>
    /// Example: ID "pack1" gives the key "SPPPDSpack1".
    /// </summary>
    private string PlayerPrefPriceDisplayString() { return string.Format("SPPPDS{0}", ProductID); }
    public string PriceDisplayString
    {
        get
        {
            // Returns an empty string when no price has been stored, so a button label shows
            // nothing.
            if (!PlayerPrefs.HasKey(PlayerPrefPriceDisplayString())) return string.Empty;
            return PlayerPrefs.GetString(PlayerPrefPriceDisplayString());
        }
        private set
        {
            PlayerPrefs.SetString(PlayerPrefPriceDisplayString(), value);
        }
    }

    private string PlayerPrefPriceFloat() { return string.Format("SPPPF{0}", ProductID); }
    public float? PriceFloat
    {
        get
        {
            // Returns null when no numeric price is stored, which makes callers skip the saving
            // tab or log a revenue of 0.
            if (!PlayerPrefs.HasKey(PlayerPrefPriceFloat())) return null;
            return PlayerPrefs.GetFloat(PlayerPrefPriceFloat());
        }
        private set
        {
            if (value.HasValue) PlayerPrefs.SetFloat(PlayerPrefPriceFloat(), value.Value);
            else PlayerPrefs.DeleteKey(PlayerPrefPriceFloat());
        }
    }

    private string PlayerPrefPriceCurrencyCode() { return string.Format("SPPPCC{0}", ProductID); }
    public string PriceCurrencyCode
    {
        get
        {
            // Returns an empty string until a currency code is stored.
            if (!PlayerPrefs.HasKey(PlayerPrefPriceCurrencyCode())) return string.Empty;
            return PlayerPrefs.GetString(PlayerPrefPriceCurrencyCode());
        }
        private set
        {
            PlayerPrefs.SetString(PlayerPrefPriceCurrencyCode(), value);
        }
    }




    /// <summary>
    /// The only ways to write the three stored price values from outside, since their property
    /// setters are private.
    /// </summary>
    public void SetPriceDisplayString(string priceDisplayString)
    {
        PriceDisplayString = priceDisplayString;
    }

    public void SetPriceFloat(float? priceFloat)
    {
        PriceFloat = priceFloat;
    }

    public void SetPriceCurrencyCode(string priceCurrencyCode)
    {
        PriceCurrencyCode = priceCurrencyCode;
    }
}

/*
 * Builds the cached list of strawberry packs from a server-configurable string of ID=units pairs.
 * The cache is created on first request, filled with any missing IDs on each request, and emptied
 * when the server string changes. That makes products be recreated without price data set through
 * UpdateProductPrice.
 */
using System;
using System.Collections.Generic;

public class ProductDataStore 
{
    private static IDictionary<string, StrawberryPackProduct> _strawberryPackProducts;

    //************************* SERVER PARAMS ********************
    private static string product_idAndUnits = "HHIAPPACK1=1000|HHIAPPACK3=4000|HHIAPPACK5=8000|HHIAPPACK12=25000";

    /// <summary>
    /// Reads the string again through ServerConfig and compares it to the previous one, ignoring
    /// case. For example, changing only letter case leaves the cache alone, while changing 1000 to
    /// 1200 clears it.
    /// </summary>
    public static void RefreshServerParameters()
    {
        // When clearing the stored cache of products after we get a server update, it effectively forces the products to re-request from the server.
        // This ensures products don't show old/cached price tiers

        string previousProducts_idAndUnits = product_idAndUnits;
        product_idAndUnits = ServerConfig.GetStringFromPlayerPrefs(product_idAndUnits, "product_idAndUnits");

        // If any of the values compare NOT exactly to previously-stored values, clear the cache
        if (previousProducts_idAndUnits.ToLowerInvariant() != product_idAndUnits.ToLowerInvariant())
        {
            ClearStoredProductCache();
        }
    }

    /// <summary>
    /// Lowercases the whole string first, so stored product IDs are lowercase. For example,
    /// "HHIAPPACK1=1000|HHIAPPACK3=4000" gives hhiappack1→1000 and hhiappack3→4000. A repeated ID
    /// makes Add throw, and a part without '=' or without a number makes the indexing or
    /// Convert.ToInt32 throw.
    /// </summary>
    private static IDictionary<string, int> GetProductsInfo()
    {
        // Convert the string "HHIAPPACK1=1000|HHIAPPACK3=4000" into a key-value pair.
        Dictionary<string, int> returnDictionary = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);

        string intAndIDString = ServerConfig.GetStringFromPlayerPrefs(product_idAndUnits, "product_idAndUnits");
        intAndIDString = intAndIDString.ToLowerInvariant();
        string[] eachProduct = intAndIDString.Split('|');

        foreach (string workingProduct in eachProduct)
        {
            string[] eachKeyValuePair = workingProduct.Split('=');
            string tmpProductIDString = eachKeyValuePair[0];
            int tmpStrawberryUnits = Convert.ToInt32(eachKeyValuePair[1]);
            returnDictionary.Add(tmpProductIDString, tmpStrawberryUnits);
        }

        return returnDictionary;
    }

    private static void ClearStoredProductCache()
    {
        if (_strawberryPackProducts != null)
        {
            _strawberryPackProducts.Clear();
        }
    }

    /// <summary>
    /// Relies on GetStrawberryPackProducts having created the cache. IDs that are not cached are
    /// ignored.
    /// </summary>
    public static void UpdateProductPrice(string productID, string priceDisplayString, float? priceFloat, string currencyCode = null)
    {
        if (_strawberryPackProducts.ContainsKey(productID))
        {
            _strawberryPackProducts[productID].SetPriceDisplayString(priceDisplayString);
            _strawberryPackProducts[productID].SetPriceFloat(priceFloat);
            _strawberryPackProducts[productID].SetPriceCurrencyCode(currencyCode);
        }
    }

    /// <summary>
    /// Adds products only for IDs not already cached. IDs dropped from the string stay in the cache
    /// until RefreshServerParameters clears it.
    /// </summary>
    public static IList<StrawberryPackProduct> GetStrawberryPackProducts()
    {
        if (_strawberryPackProducts == null)
        {
            _strawberryPackProducts = new Dictionary<string, StrawberryPackProduct>(StringComparer.CurrentCultureIgnoreCase);
        }

        IDictionary<string, int> productsAndUnits = GetProductsInfo();
        foreach (KeyValuePair<string, int> workingProduct in productsAndUnits)
        {
            if (!_strawberryPackProducts.ContainsKey(workingProduct.Key))
            {
                StrawberryPackProduct workingNewProduct = new StrawberryPackProduct(workingProduct.Key, workingProduct.Value);
                _strawberryPackProducts.Add(workingProduct.Key, workingNewProduct);
            }
        }

        // Convert to a list (we really don't have to do this anymore)
        List<StrawberryPackProduct> productList = new List<StrawberryPackProduct>();
        productList.AddRange(_strawberryPackProducts.Values);

        return productList;
    }

    public static string[] GetStrawberryPackProductIDs()
    {
        List<string> returnStringList = new List<string>();
        IList<StrawberryPackProduct> products = GetStrawberryPackProducts();
        foreach (StrawberryPackProduct workingProduct in products)
        {
            returnStringList.Add(workingProduct.ProductID);
        }

        return returnStringList.ToArray();
    }

    /// <summary>
    /// Compares while ignoring case, so a mixed-case store ID matches the lowercased cached ID.
    /// </summary>
    public static StrawberryPackProduct GetStrawberryPackProductByProductID(string productID)
    {
        IList<StrawberryPackProduct> products = GetStrawberryPackProducts();
        foreach (StrawberryPackProduct workingProduct in products)
        {
            if (workingProduct.ProductID.Equals(productID, StringComparison.CurrentCultureIgnoreCase))
            {
                return workingProduct;
            }
        }

        return null;
    }
}

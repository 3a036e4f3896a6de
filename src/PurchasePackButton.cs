/*
 * Drives one pack button in the shop. Other code sets its price text, units text, icon index and a
 * savings tab that can be hidden, shown again and given a percentage.
 */
using UnityEngine;

public class PurchasePackButton : MonoBehaviour 
{
    public string productID;
    public int ButtonNumber { get; private set; }

    public Transform priceText;
    public Transform unitsText;
    public Transform currencyImage;

    public Transform[] icons = new Transform[4];

    public Transform savingTab;
    public TextMesh savingText;
    public TextMesh savingTextShadow;
    private Vector3 savingTabPos;
    private bool savingTabHidden;

    public void SetPrice(string price)
    {
        priceText.GetComponent<TextMesh>().text = price;
    }
    /// <summary>
    /// For example, 1000 is shown as "+1000".
    /// </summary>
    public void SetUnits(int units)
    {
        unitsText.GetComponent<TextMesh>().text = string.Format("+{0}", units);
    }
    /// <summary>
    /// Shows only the icon at the given index and hides the others. For example, 2 with four icons
    /// shows icons[2]. An out-of-range number logs an error and leaves the icons as they were, but
    /// ButtonNumber still keeps it.
    /// </summary>
    public void SetButtonNumberAndDisplayIcon(int buttonNumber)
    {
        ButtonNumber = buttonNumber;
        if (ButtonNumber >= 0 && ButtonNumber < icons.Length)
        {
            for (int i = 0; i < icons.Length; i++)
            {
                if (i == ButtonNumber)
                {
                    Helpers.ShowItem(icons[i]);
                }
                else
                {
                    Helpers.HideItem(icons[i]);
                }
            }
        }
        else
        {
            Debug.LogError(string.Format("PURCHASE PACK BUTTON: Unable to show {0}'s icon number {1} (out of a valid icon range 0 to {2}",
                gameObject.name, ButtonNumber, icons.Length));
        }
    }

    /// <summary>
    /// Saves the tab's local position before hiding it, so ShowSavingTab can put it back there.
    /// </summary>
    public void HideSavingTab()
    {
        savingTabPos = savingTab.localPosition;
        Helpers.HideItem(savingTab);
        savingTabHidden = true;
    }
    /// <summary>
    /// Showing means moving the tab back to the position saved by HideSavingTab. Without an earlier
    /// hide, it does nothing.
    /// </summary>
    public void ShowSavingTab()
    {
        if(savingTabHidden)
        {
            savingTab.transform.localPosition = savingTabPos;
            savingTabHidden = false;
        }
    }

    /// <summary>
    /// Writes the same text to both meshes so the shadow matches. For example, 25 gives "-25%".
    /// </summary>
    public void SetSavingPercent(int percentSaved)
    {
        var savingPercentString = string.Format("-{0}%", percentSaved.ToString());
        savingText.text = savingPercentString;
        savingTextShadow.text = savingPercentString;
    }
}

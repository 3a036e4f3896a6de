/*
 * Persistent.Int wraps one integer stored in PlayerPrefs. It reads the value lazily on first use
 * and writes it through on every set, saving to disk immediately only if asked to.
 */
using UnityEngine;

public class Persistent : MonoBehaviour
{
	private const bool debugEnabled = false;
	private const bool debugPlayerPrefs = false;

	/// <summary>
	/// As a struct, each copy has its own cached value and valueSet flag, so changes made through
	/// one copy do not update another copy's cache.
	/// </summary>
	public struct Int
	{
		private string playerPrefsName;
		private int defaultValue;
		private int currentValue;
		private bool valueSet;
		private bool saveImmediately;

		/// <summary>
		/// Nothing is read here; the stored value is loaded on the first GetValue call.
		/// </summary>
		public Int(string nameInPlayerPrefs, int startingValue = 0, bool alwaysSaveImmediately = false) 
		{
			playerPrefsName = nameInPlayerPrefs;
			saveImmediately = alwaysSaveImmediately;
			defaultValue = startingValue;
			currentValue = defaultValue;
			valueSet = false;
		}

	    public int GetValue()
		{
			if(!valueSet) {
				ReadFromPlayerPrefs();
			}
	        return currentValue;
	    }

		/// <summary>
		/// Marks the value as set, so a later GetValue uses this value and does not read
		/// PlayerPrefs again.
		/// </summary>
		public void SetValue(int newValue) 
		{
		    currentValue = newValue;
			PlayerPrefs.SetInt(playerPrefsName, currentValue);
            if(saveImmediately) {
                SavePlayerPrefsNow();
            }
		    valueSet = true;
		}

	    public void ResetValue()
	    {
	        SetValue(defaultValue);
	    }

		/// <summary>
		/// Adds one to the current value and writes it back. For example, a stored 4 becomes 5.
		/// </summary>
		public void AppendValue()
		{
		    int newValue = GetValue(); 
			newValue++;
		    SetValue(newValue);
		}

	    public bool IsEqualTo(int queryValue)
	    {
	        return GetValue() == queryValue;
	    }

		public void SavePlayerPrefsNow()
		{
			PlayerPrefs.Save();
		}

        private void ReadFromPlayerPrefs()
		{
		    currentValue = PlayerPrefs.GetInt(playerPrefsName, defaultValue);
		    valueSet = true;
		}

		public override string ToString() 
		{
			return ToString(false);
		}
		/// <summary>
		/// With true this gives a labelled form, such as "(Persistent Int X: 5)" for key X holding
		/// 5; otherwise it gives just the number.
		/// </summary>
		public string ToString(bool fullDescription) 
		{
			int value = GetValue();
			if(fullDescription) {
				return string.Format("(Persistent Int {0}: {1})", playerPrefsName, value.ToString());
			}
			else {
				return value.ToString();
			}
		}
	}
}

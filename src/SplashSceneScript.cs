/*
 * Shows the splash screen for two seconds while starting services and granting the starting
 * strawberries once. A dot string grows as a loading indicator, then scene index 1 is loaded.
 */
using UnityEngine;

public class SplashSceneScript : MonoBehaviour
{
	private const int sceneMain = 1;
	private const float splashSceneTime = 2f;

    private const bool spinHook = false;

	public TextMesh loadingElipse;
	
	
	private float splashSceneTimer = 0f;
	
	
	void Start () 
	{
        Application.targetFrameRate = 60;
        PlayGameServices.authenticate();
        ServerConfig.Refresh();
        VideoRewardsManager.Initialize();
        VideoSharingManager.Initialize();
        AdManager.Initialize();


        // The "ASC" flag makes sure the starting grant is applied only on the first launch that
        // reaches here.
        if (!StrawberryCountDataStore.GetAppliedStartingStrawberries())
        {
            StrawberryCountDataStore.ApplyStartingStrawberries();
        }
        
        splashSceneTimer = splashSceneTime;


        FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", false, false);


		// The label's text is read only for its length, then replaced by dots that grow over time.
		loadingElipseString = loadingElipse.text;
		loadingElipse.text = null;
		loadingElipseLengthCurrent = 0;
		// The +1 lets the dot count reach the full length before time runs out. Example: 3
		// characters gives a total of 4, so 2 dots show at half time and 3 in the last quarter.
		loadingElipseLengthTotal = loadingElipseString.Length + 1;
	}

	private string loadingElipseString;
	private int loadingElipseLengthCurrent;
	private float loadingElipseLengthTotal;

	
	void Update () 
	{
		splashSceneTimer -= Time.deltaTime;
		
		if (splashSceneTimer <= 0)
		{
			//go to main
			Application.LoadLevel(sceneMain);
		}
		else
		{ 
			// Fraction of the splash time used, rising from 0 toward 1.
			float spentStep = 1f - (splashSceneTimer/splashSceneTime) ;
			int newLengthOfString = (int)(loadingElipseLengthTotal * spentStep);
			
			if (newLengthOfString != loadingElipseLengthCurrent)
			{
				//update
				loadingElipseLengthCurrent = newLengthOfString;
				
				// Starts as null. Appending a dot to null gives "."; zero dots leave the label
				// empty.
				string newElipseDisplay = null;
				for (int i=0; i<loadingElipseLengthCurrent; i++)
				{
					newElipseDisplay+=".";
				}
				
				loadingElipse.text = newElipseDisplay;
			}
		}
	}
}

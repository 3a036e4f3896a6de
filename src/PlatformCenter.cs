/*
 * Sets hookedCenter when a Hook-tagged collider enters this trigger, and logs the hit. It never
 * clears the flag itself.
 */
using UnityEngine;

public class PlatformCenter : MonoBehaviour 
{
	private GameObject theHit;

    public bool hookedCenter = false;
	
	private void OnTriggerEnter(Collider other)
	{
		theHit = other.gameObject;
		
		if(other.gameObject.tag == "Hook")
		{	
			UnityEngine.Debug.Log("************* HIT CENTER HERE ***************:" + other.gameObject.tag);
			hookedCenter = true;
		}		
	}//end of OnTriggerEnter
}//end of class

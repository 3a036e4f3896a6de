/*
 * Tracks whether the hook has touched this platform, and through its PlatformCenter whether it
 * touched the center. ResetPlatform clears both flags.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
	private GameObject theHit;
	
	public PlatformCenter platformCenter;

	/// <summary>
	/// Not read anywhere in this class.
	/// </summary>
	public float platformRadius = 5.0f;
    private bool hookedPlatform = false;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Clears the center's flag too, since PlatformCenter only ever sets it.
	/// </summary>
	public void ResetPlatform()
	{
		hookedPlatform = false;
		platformCenter.hookedCenter = false;
	}
	
	public bool GetHookedPlatform()
	{
		return hookedPlatform;
	}
	
	public void SetHitCenter(bool hitVal)
	{
		platformCenter.hookedCenter = hitVal;
	}
	
	public bool GetHitCenter()
	{
		if(platformCenter.hookedCenter == true)
			return true;
			
		return false;
	}
	
	/// <summary>
	/// Any Hook-tagged collider sets the flag; nothing here clears it except ResetPlatform.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		theHit = other.gameObject;
		
		if(other.gameObject.tag == "Hook")
		{	
			hookedPlatform = true;
		}		
	}//end of OnTriggerEnter
}//end of class

using UnityEngine;


/// <summary>
/// Moves the water hazard upward at a speed that grows each frame up to a cap. Starting speeds,
/// growth rate and cap are static, so one refresh applies to every instance.
/// </summary>
public class WaterLevel : MonoBehaviour {
    
    private float waterSpeed;
    public bool waterRising = false;
    
    private static float waterSpeedStarting 		= 5.00f;     			//speed of water for non _easy
    private static float waterSpeedStartingEasy 	= 5.00f;     			//speed of water for _easy option
    private static float waterSpeedMaximum 			= 10.00f;     			//the fastest that the water can flow
    private static float waterSpeedIncrement 		= 0.1f;     			//how fast the water increases in speed

    private  Vector3 waterStartPos = new Vector3(100f, -101, -10);

	/// <summary>
	/// If have gotten a notification from the server this game should look different - call this to update the settings
	/// </summary>
	public static void RefreshServerParameters(){
		waterSpeedStarting 			= ServerConfig.GetFloatFromPlayerPrefs(waterSpeedStarting, "game_waterSpeedStarting");
		waterSpeedStartingEasy		= ServerConfig.GetFloatFromPlayerPrefs(waterSpeedStartingEasy, "game_waterSpeedStartingEasy");
		waterSpeedMaximum 			= ServerConfig.GetFloatFromPlayerPrefs(waterSpeedMaximum, "game_waterSpeedMaximum");
		waterSpeedIncrement 		= ServerConfig.GetFloatFromPlayerPrefs(waterSpeedIncrement, "game_waterSpeedIncrement");
	}

    // Use this for initialization
    void Start () {
        // The position set in the scene replaces the field's default and is where ResetWater
        // returns to.
        waterStartPos = transform.position;
    }

	// Update is called once per frame
	void Update () {
        if (waterRising)
        {            
            // The position moves before the speed grows, so the first frame uses the starting
            // speed.
            transform.Translate(0, waterSpeed*Time.deltaTime, 0);
            // Growth is per second, not per frame. At 5 speed and 0.1 per second, the cap of 10 is
            // reached after 50 seconds of rising.
            waterSpeed += waterSpeedIncrement * Time.deltaTime;

            if(waterSpeed >  waterSpeedMaximum) { waterSpeed =  waterSpeedMaximum; }
        }
	}

    /// <summary>
    /// Speed stays 0 until this is called, and ResetWater does not restore it. Call this before
    /// StartWater each run.
    /// </summary>
    public void SetWaterSpeeds(bool useEasySpeeds)  {
         if (useEasySpeeds ){
             waterSpeed             = waterSpeedStartingEasy;
         } else {
             waterSpeed             = waterSpeedStarting;
        } 
    }

    public void ResetWater(){
        // Restores only position and the rising flag. The speed keeps any growth from the last
        // run.
        transform.position  = waterStartPos;
        waterRising         = false;
    }

    public void ShiftWater(float yPos){
        transform.position = new Vector3(transform.position.x, yPos, transform.position.z);  
    }

    public void StopWater()
    {
            waterRising = false;
    }

    public void StartWater()
    {
            waterRising = true;
    }
}

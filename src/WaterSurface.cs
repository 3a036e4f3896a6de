using UnityEngine;

/// <summary>
/// Scrolls the water texture sideways to animate the surface.
/// </summary>
public class WaterSurface : MonoBehaviour {

	private float 		backgroundScrollSpeed = 0.5f;
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		////continous roll materiawl
		Vector2 offset = ((Renderer)transform.GetComponent("Renderer")).material.GetTextureOffset("_MainTex");            
		// The % 1 keeps the offset between 0 and 1 so it does not grow without end. At 0.5 per
		// second the texture loops every 2 seconds.
		offset.x = (offset.x + Time.deltaTime * backgroundScrollSpeed) % 1;
		((Renderer)transform.GetComponent("Renderer")).material.SetTextureOffset("_MainTex", offset);
	}
}

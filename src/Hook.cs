/*
 * Plays a sound when the hook enters a Water-tagged trigger, and on leaving one starts a particle
 * burst and plays a second sound. Update switches the burst off once emitDelay has passed.
 */
using UnityEngine;

public class Hook : MonoBehaviour
{
	private float emitTimer;
	private float emitDelay = 0.4f;
	
	private bool isEmitting = false;
	
	public ParticleEmitter emitter;
	
	public Transform soundWaterEntry;
	public Transform soundWaterExit;

	void Start()
	{
	}
	void Update()
	{
		// While emitting, the timer counts up and stops the emitter after 0.4 s. Leaving the water
		// again during a burst does not restart the timer, so the burst still ends at the original
		// time.
		if(isEmitting)
		{
			emitTimer += Time.deltaTime;	
			
			if(emitTimer > emitDelay)
			{
				emitTimer = 0.0f;	
				emitter.emit = false;
				isEmitting = false;
			}
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "Water" && GameData.soundEnabled == true)
		{
			soundWaterEntry.GetComponent<AudioSource>().Play();
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "Water")
		{
			// The particles start whether or not sound is enabled; only the sound checks the
			// setting.
			emitter.emit = true;
			isEmitting = true;	
			
			if(GameData.soundEnabled == true)
			{
				soundWaterExit.GetComponent<AudioSource>().Play();	
			}
		}
	}	
}

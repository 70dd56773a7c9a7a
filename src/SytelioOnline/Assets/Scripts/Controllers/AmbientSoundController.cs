/*
 * Plays an ambient loop and, at random intervals, one-shot clips from temporary audio objects
 * placed around the main camera. Start attaches the object to the camera, finds or creates the
 * parent for the temporary objects, reads the stored sound level into gameVol and starts the loop.
 * Update counts down a timer and calls OnStartRandomSound, which picks a clip, varies its volume,
 * pitch and position, and passes it to PlaySound. Every volume set here is scaled by gameVol.
 */
using UnityEngine;
 
public class AmbientSoundController : MonoBehaviour {

	public AudioSource ambientAudioSource;
	public bool scareDiminish = false;
	public AudioClip constantLoop;
	public float constantVolume;
	public float flatVolumeRange;
	public AudioClip[] oneShots;
	public float[] oneShotVolumes;

	float nextOneShotTimer;

	float tweakVolumeMultiply = 0.7f;
	float tweakDelayMultiply = 1.7f;


	public float constantHearRange = 40;
	public float oneShotDelay = 5;
	public float pitchVariation = 0.15f;
	public float volVariation = 0.15f;
	
	public float maxHearRange = 35;

	private float adjustVolumeTimer = 0;
	
	public string parentName = "Temp FX Sounds";
	private GameObject parentObj;
	
	bool playingLoop = false;
	
	private float gameVol = 1.0f; //multiply all volumes by this
	
	
    void Start ()
    {
		gameObject.transform.parent = Camera.mainCamera.transform;
		gameObject.transform.localPosition = Vector3.zero;

		parentObj = GameObject.Find(parentName);

		if (parentObj == null) 
		{
			parentObj = new GameObject(parentName);
		};
		
		
		// OnStartRandomSound uses one random index for both arrays, so they must have the same
		// length; on a mismatch the component is disabled and Update never runs.
		if(oneShots.Length != oneShotVolumes.Length)
		{
			Debug.Log("Error, oneShots.Length  does not match oneShotVolumes.Length  XXXXXXXXXXXXXXXXXX");
			enabled = false;
			return;
		};
		
		
		
		string vol_level;
		DATA.GET("sound_level", out vol_level);
		
		gameVol = UTILITY.STRING_TO_FLOAT(vol_level);
		
		if(constantLoop != null)
		{
			ambientAudioSource.clip = constantLoop;
			ambientAudioSource.pitch = 1.0f;
			ambientAudioSource.volume = constantVolume * gameVol;
			ambientAudioSource.loop = true;
			ambientAudioSource.Play();
			ambientAudioSource.maxDistance = constantHearRange;
			
			ambientAudioSource.rolloffMode = AudioRolloffMode.Linear;
			
			playingLoop = true;
			
			adjustVolumeTimer = UnityEngine.Random.value;
		}
		
		nextOneShotTimer = oneShotDelay;
	}
		
	/// <summary>
	/// Takes settings from another controller, sharing its AudioSource and clip arrays by
	/// reference; gameVol, the timers and the parent object are not copied and are left for Start
	/// to set.
	/// </summary>
	public void Copy(AmbientSoundController asc)
	{
		ambientAudioSource = asc.ambientAudioSource;
		constantLoop = asc.constantLoop;
		oneShotDelay = asc.oneShotDelay;
		pitchVariation = asc.pitchVariation;
		volVariation = asc.volVariation;
		constantVolume = asc.constantVolume;
		maxHearRange = asc.maxHearRange;
		flatVolumeRange = asc.flatVolumeRange;
		oneShots = asc.oneShots;
		oneShotVolumes = asc.oneShotVolumes;
		parentName = asc.parentName;
		tweakDelayMultiply = asc.tweakDelayMultiply ;
		tweakVolumeMultiply = asc.tweakVolumeMultiply;
	}

	/// <summary>
	/// Returns 0 when the camera is farther away than maxHearRange and 1 otherwise, so a one-shot
	/// is either skipped or played at full distance factor.
	/// </summary>
	float getVolumeRangeMult()
	{
		
		Vector3 dif = (Camera.main.transform.position - gameObject.transform.position);
			
		if(dif.magnitude > maxHearRange)
		{
			return 0;
		}
		
		if(dif.magnitude < flatVolumeRange)
		{
			return 1;
		}

		return 1;
	}



	void OnStartRandomSound()
	{
		if(oneShots.Length > 0)
		{
			float distVolMult = getVolumeRangeMult();
			
			distVolMult *= tweakVolumeMultiply;
			
			// With tweakVolumeMultiply at its default 0.7, an in-range factor of 1 becomes 0.7 and
			// passes this 0.05 cutoff, while a factor of 0 skips the sound.
			if(distVolMult > 0.05f)
			{
				if(scareDiminish)
				{
				float multScare = 0.6f;
				
				if(multScare < 0.5f)
				{
					return; //half of the sounds will not play when we are super scared!
				}
				
				// With multScare fixed at 0.6, the factor is scaled by (0.6 - 0.5) * 2 = 0.2, so
				// 0.7 becomes 0.14.
				distVolMult *= (multScare - 0.5f) * 2f;
				}
				
				
				
				
				
				int soundNum = UnityEngine.Random.Range(0, oneShots.Length);
				
				float vol = oneShotVolumes[soundNum];
			
				// Volume jitter is uniform within plus or minus volVariation: with 0.15, a random
				// value of 0.9 adds (0.9 - 0.5) * 0.3 = 0.12 before clamping to 0.1 to 2.
				float d_vol = UnityEngine.Random.value;
			
				d_vol -= 0.5f;
				d_vol *= volVariation * 2;
			
				vol += d_vol;
			
				vol = Mathf.Clamp(vol, 0.1f, 2f);
			
				vol *= distVolMult;
			
				Vector3 position = gameObject.transform.position;
			
				// Spawn point spreads up to 10 units either way in x and z, and up to 10 units
				// above in y.
				position.x += (UnityEngine.Random.value - 0.5f) * 20f;
				position.y += UnityEngine.Random.value * 10f;
				position.z += (UnityEngine.Random.value - 0.5f) * 20f;
			
				float d_pitch = UnityEngine.Random.value;
				d_pitch -= .5f;
				d_pitch *= pitchVariation *2;
			
				// Clamping 1 + offset to 0.2 to 2.5 and then subtracting 1 keeps the pitch passed
				// to PlaySound inside that range.
				d_pitch = Mathf.Clamp(1.0f + d_pitch, 0.2f, 2.5f) - 1.0f;
			
				PlaySound(oneShots[soundNum], position, 1.0f + d_pitch, vol, false);
			}
		}
		else
		{
			Debug.Log("Error, no ambient one-shot sounds assigned    XXXXXXXXXXXXXXXXXXX");
		}
	}

    void  Update ()
	{
		nextOneShotTimer -= Time.deltaTime;
					
		if(nextOneShotTimer < 0)
		{
		
			OnStartRandomSound();
			
		    // Next delay is one to two times oneShotDelay, scaled by tweakDelayMultiply: 5 and 1.7
		    // give 8.5 to 17 seconds.
		    nextOneShotTimer = oneShotDelay * (1f + UnityEngine.Random.value) * tweakDelayMultiply;
		}
	}

	/// <summary>
	/// Each call creates its own GameObject and AudioSource, so one-shots can overlap; the object
	/// is named after the clip, parented under parentObj when that exists, and, unless looping,
	/// destroyed 3 seconds after the clip ends.
	/// </summary>
	void PlaySound(AudioClip sound, Vector3 pos, float pit, float vol, bool loop)
	{
		GameObject tempSound = new GameObject("Temp Sound : ");
		AudioSource source = tempSound.AddComponent<AudioSource>();
		
		if(source == null)
		{
			Debug.LogError("ERROR, couldn't add a soundSource component");
			return;
		}
		
		if(sound == null)
		{
			Debug.LogError("ERROR, trying to play a NULL sound");
			return;
		}
		
		source.clip = sound;
		
		tempSound.name = "Temp Sound : " + sound.name;
		
		source.volume = vol * gameVol;
		source.pitch = pit;
		source.loop = loop;
		source.maxDistance = maxHearRange;
		source.rolloffMode = AudioRolloffMode.Linear;
		
		tempSound.transform.position  = pos;
		source.priority = 20;
		
		source.Play();
		
		if(parentObj != null) 
		{
			tempSound.transform.parent = parentObj.transform;
		}
		
		if(!loop)
		{
			Destroy(tempSound, sound.length + 3f);
		}
	}
}

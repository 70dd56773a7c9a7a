/*
 * Animates a water surface and spawns splash effects and sounds that sit on it. At startup it
 * picks a high- or low-detail mesh. Each frame it either displaces the high-detail mesh vertices
 * with a sum of sine waves or scrolls the low-detail textures by world position. getWaveHeight is
 * the shared height function, used both for the mesh and for placing effects at the surface. The
 * fx methods spawn effects under a shared "FX" object. playSplashSound limits splashes to one per
 * half second and passes them to PlaySound, which builds a temporary positioned AudioSource.
 */
using UnityEngine;

public class MeshWave : MonoBehaviour {

	// mesh for the water
	public bool forceLowDetailWater = false;
	/// <summary>
	/// Only one of the two water objects stays visible; setupWaterMeshes hides the renderer of the
	/// other.
	/// </summary>
	public GameObject hiDetailWater;
	public GameObject loDetailWater;
	/// <summary>
	/// Destroyed in Awake along with any child named "aiHelper", so nothing placed there survives
	/// into play.
	/// </summary>
	public GameObject aiHelper;
	
	// number of waves
	public int numWaves;
	
	// list of amplitudes for the waves
	public float[] wave_amp;

	// list of frequencies of the waves
	public float[] wave_freq;

	// list of lengths of the waves
	public float[] wave_len;
	
	// list of speeds of the waves
	public Vector2[] wave_speedDir;
	
	/// <summary>
	/// Prefabs spawned by the fx methods; each may be null, in which case only the sound (if any)
	/// plays.
	/// </summary>
	public GameObject fxPlop_small;
	public GameObject fxPlop_large;
	public GameObject fxRipl_small;
	public GameObject fxRipl_large;
	public AudioClip[] sound_splashes;
	
	/// <summary>
	/// Records the water object's starting world height in Awake.
	/// </summary>
	[HideInInspector]
	public float baseY;

	/// <summary>
	/// Vertex positions from the chosen mesh, taken once in Start; their x and z plus the object's
	/// position feed getWaveHeight each frame.
	/// </summary>
	private Vector3[] baseVertices;

	private MeshFilter meshf;
	private Mesh mesh;

	/// <summary>
	/// Public, but Awake replaces it with the scene object "FX", creating one if none exists.
	/// </summary>
	public GameObject fxContainer;
	private GameObject soundContainer;

	/// <summary>
	/// Texture offset per world unit for the low-detail water; for example x = 40 gives an offset
	/// of 40 * 0.025 = 1.0.
	/// </summary>
	public float loScrollRate = 0.025f;
	public float warpSiz = 0.002f;
	public float warpSpd = 1.5f;
	/// <summary>
	/// Wave clock that only advances while the game is not paused, so waves freeze during pause.
	/// </summary>
	float wobTime;
	/// <summary>
	/// Cleared by setupWaterMeshes on low-end devices or when forceLowDetailWater is set.
	/// </summary>
	bool useHighDetail = true;
	
	/// <summary>
	/// Seconds until another splash sound may play; counts down every frame, including while
	/// paused.
	/// </summary>
	float splashDelay = 0;
	/// <summary>
	/// Multiplier for every sound volume, read from the stored "sound_level" setting in Start.
	/// </summary>
	float gameVol = 1;
	
	void Awake() {

		Destroy(aiHelper);
		aiHelper = null;
	
		fxContainer = GameObject.Find("FX");
		if(fxContainer == null) {
			fxContainer = new GameObject("FX");
		}

		soundContainer = GameObject.Find("sounds");
		if(soundContainer == null) {
			soundContainer = new GameObject("sounds");
		}
		baseY = transform.position.y;
		
		Transform ai_helper = GameUtil.FindChildTransform(transform,"aiHelper");

		if( ai_helper != null) {
			Destroy(ai_helper.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		// Must run before baseVertices is read, because it assigns mesh.
		setupWaterMeshes();
		baseVertices = mesh.vertices;
		string n;
		DATA.GET("sound_level",out n);
		gameVol = UTILITY.STRING_TO_FLOAT(n);
		
	}
	
	// Update is called once per frame
	void Update () {
	
		splashDelay -= Time.deltaTime;
	
		// vertices is the same array object as baseVertices, so the writes below also change
		// baseVertices; getWaveHeight reads only x and z, so the written y values never feed back
		// into later frames.
		Vector3[] vertices = baseVertices;
		if(!PlayerInfo.PAUSED) {
			wobTime += Time.deltaTime;
		}
		
		if(!useHighDetail) {
			int i = 0;
			foreach(Material mat in loDetailWater.renderer.materials) {
				// The offset follows the object's world x and z, so the low-detail texture scrolls
				// as the water object moves rather than over time.
				Vector2 offset = new Vector2(transform.position.x * loScrollRate, transform.position.z * loScrollRate);		
				mat.SetTextureOffset("Offset", offset);
				mat.mainTextureOffset = offset;
				i++;
			}

		}else {

		
			// black maths magic that makes it wobble
			for(int i = 0; i < vertices.Length; i++) {
				// Adding transform.position makes neighbouring water pieces sample the same
				// world-space wave field, so their edges line up.
				vertices[i].y = getWaveHeight(baseVertices[i] + transform.position, false);
			}
	
			// Assigning the array back is what pushes the new heights to the mesh.
			mesh.vertices = vertices;
		}
	}
	
	/// <summary>
	/// Chooses one mesh and disables the other renderer. It logs a warning and returns early if the
	/// chosen object has no MeshFilter, leaving mesh unset.
	/// </summary>
	void setupWaterMeshes() {
		if(PlayerInfo.lowEndDevice) {
			useHighDetail = false;
		}
		
		if(forceLowDetailWater) {
			useHighDetail = false;
		}
		
		if(useHighDetail) {	
			meshf = hiDetailWater.GetComponent<MeshFilter>();
		
			if(meshf == null) {
				Debug.Log("WARNING couldn't find water mesh");
				return;
			}
			
			mesh = meshf.mesh;
		
			loDetailWater.renderer.enabled = false;
		}else {
			meshf = loDetailWater.GetComponent<MeshFilter>();
		
			if(meshf == null) {
				Debug.Log("WARNING couldn't find water mesh");
				return;
			}
			
			mesh = meshf.mesh;
			
			hiDetailWater.renderer.enabled = false;
		}
		Debug.Log("SETUP WATER");
	}
		
	/// <summary>
	/// Sums numWaves sine products, each scaled by its amplitude, so the result lies within plus or
	/// minus the sum of the absolute amplitudes. With one wave of amp 0.5, len 1 and wobTime 0, a
	/// point at x = z ≈ 0.2618 gives sin(1.5708) * sin(1.5708) * 0.5 = 0.5. Each wave array needs
	/// at least numWaves entries. With realWorld set, the object's current y is added to give a
	/// world height.
	/// </summary>
	public float getWaveHeight(Vector3 pos, bool realWorld) {

		float yToChange = 0;		
		float waveHeight = 0;

		// go through all the waves, add in extra ripples
		for(int i = 0; i < numWaves; i++) {
			Vector3 currentPos = pos;

			float wf = wobTime * wave_freq[i];
			// Dividing by wave length stretches the pattern, and adding speed * time * frequency
			// slides it along the speed direction.
			currentPos.x = currentPos.x / wave_len[i] + wave_speedDir[i].x * wf;
			currentPos.z = currentPos.z / wave_len[i] + wave_speedDir[i].y * wf;
						
			waveHeight += Mathf.Sin(currentPos.x * 6) * Mathf.Sin(currentPos.z * 6) * wave_amp[i];

		}

		yToChange += waveHeight;
						
		if(realWorld) {
			return (yToChange + transform.position.y);
		}
		
		return yToChange;
	}
	
	public void playSplashSound(Vector3 pos, float vol) {
		// Rate limit: calls within 0.5 s of the last accepted one are dropped.
		if(splashDelay > 0) return;
		
		if(sound_splashes.Length < 1) return;
		
		// Integer Random.Range excludes the upper bound, so any clip index is possible.
		int r = UnityEngine.Random.Range(0, sound_splashes.Length);
		
		float pitch = UnityEngine.Random.Range(0.9f, 1.1f);
		
		if(sound_splashes[r] != null) {
			PlaySound(sound_splashes[r], pos, pitch, vol, false, null, 300);
		}
		
		// The delay is set even when the chosen clip slot is null, so a null slot still suppresses
		// splashes for half a second.
		splashDelay = 0.5f;
	}
	
	public void fxPlopSmall(Vector3 pos) {
		// Lifts the spawn point 0.05 above the wave surface at that spot so the effect sits on top
		// of the water.
		pos.y = getWaveHeight(pos, true) + 0.05f;
		
		if(fxPlop_small != null) {
			GameObject newFX;
			newFX = (GameObject)Instantiate(fxPlop_small, pos, Quaternion.identity);
			newFX.transform.parent = fxContainer.transform;
		}
		// Plops play a splash sound; the ripple methods below do not.
		playSplashSound(pos, 0.75f);
	}
	
	public void fxPlopLarge(Vector3 pos) {
		pos.y = getWaveHeight(pos, true) + 0.05f;
		
		if(fxPlop_large != null) {
			GameObject newFX;
			newFX = (GameObject)Instantiate(fxPlop_large, pos, Quaternion.identity);
			newFX.transform.parent = fxContainer.transform;
		
		}
		playSplashSound(pos, 1);
	}
	
	public void fxRippleSmall(Vector3 pos) {
		pos.y = getWaveHeight(pos, true) + 0.05f;
		
		if(fxRipl_small != null) {
			GameObject newFX;
			newFX = (GameObject)Instantiate(fxRipl_small, pos, Quaternion.identity);
			newFX.transform.parent = fxContainer.transform;
		
		}
	}
	
	public void fxRippleLarge(Vector3 pos) {
		pos.y = getWaveHeight(pos, true) + 0.05f;
		
		if(fxRipl_large != null) {
			GameObject newFX;
			newFX = (GameObject)Instantiate(fxRipl_large, pos, Quaternion.identity);
			newFX.transform.parent = fxContainer.transform;
		
		}
	}
	
	/// <summary>
	/// Creates a GameObject holding an AudioSource at pos with linear falloff to 20 units and
	/// volume scaled by gameVol. A null clip logs a warning and returns null. Non-looping sounds
	/// destroy themselves 0.15 s after the clip ends and return null. A looping sound is returned,
	/// and the caller must destroy it.
	/// </summary>
	public GameObject PlaySound(AudioClip sound, Vector3 pos, float pit, float vol, bool loop, GameObject parentObj, int pri) {
		if(sound == null) {
			Debug.Log("warning NULL sound ");
			return null;
		}
		
		GameObject soundObj = new GameObject ("Temp (Sound)");
			AudioSource newSound = (AudioSource)soundObj.AddComponent ("AudioSource");
		if(!parentObj && soundContainer != null) {
			parentObj = soundContainer;
		}
		
		float maxSoundDistance = 20;
		
		soundObj.name = "Temp (Sound) " + sound.name;
		newSound.maxDistance = maxSoundDistance;
		newSound.rolloffMode = AudioRolloffMode.Linear;
		newSound.clip = sound;
		newSound.volume = vol * gameVol;
		newSound.pitch = pit;
		
		soundObj.transform.position = pos;
		newSound.priority = pri;
		newSound.loop = loop;
		
		newSound.Play();
		
		// destroy if it's not looping
		if(!loop) {
			if (pri == 69)
			{
				Destroy(soundObj, sound.length+0.15f);
			}
			else 
			{
				Destroy(soundObj, sound.length+0.15f);
			}
			return null;
		}else {
			return soundObj;
		}
	}
	
	
}

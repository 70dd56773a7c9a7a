using UnityEngine;

public class gameplayManager : MonoBehaviour
{
	private GatorHunting_Controller huntController;

	// Use this for initialization
	void Awake()
	{
		// Survives scene loads. Nothing removes duplicates, so each load of a scene containing it
		// adds another instance.
		DontDestroyOnLoad( gameObject );
	}

	void Start()
	{	
	}

	void OnLevelWasLoaded( int level )
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
}

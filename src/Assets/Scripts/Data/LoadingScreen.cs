/*
 * A loading overlay kept across scenes: LoadingBegins shows its children and starts an
 * asynchronous load, and setting ENABLED to false, as ReallyFinishLoading does, hides them. Awake
 * marks loading as on without calling Show.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour {
	public static LoadingScreen m;
	static bool LOADING = false;

	// Scenes end the loading by clearing this (ResolutionManager, Leaderboards): the overlay goes with it.
	public static bool ENABLED {
		get { return LOADING; }
		set { LOADING = value; if(!value && m != null) m.Show(false); }
	}

	AsyncOperation loading;

	void Awake(){
		m = this;
		ENABLED = true;
		DontDestroyOnLoad(gameObject);
	}

	public void LoadingBegins(string scene, bool wait_for_scene){
		ENABLED = true;
		Show(true);
		loading = Application.LoadLevelAsync(scene);
		// Without waiting, the overlay hides as soon as the load completes; otherwise it stays
		// until the new scene clears ENABLED.
		if(!wait_for_scene) LoadingFinished();
	}

	public void LoadingFinished(){
		StartCoroutine(Finish());
	}

	IEnumerator Finish(){
		yield return loading;
		ReallyFinishLoading();
	}

	public void ReallyFinishLoading(){
		ENABLED = false;
	}

	void Show(bool show){
		foreach(Transform child in transform) child.gameObject.SetActiveRecursively(show);
	}
}

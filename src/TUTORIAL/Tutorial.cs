/*
 * Routes the player by the saved Tutorial_Level: levels 0, 2 and 4 or higher hand off to other
 * scenes through the loading screen, levels 1 and 3 show a comic here, and finishing a comic
 * advances and saves the level before routing again.
 */
using UnityEngine;
using System.Collections;


public class Tutorial : MonoBehaviour {

    public GameObject[] Comic_Screens;

    Transform Current_Comic;
	
	// Use this for initialization
	void Awake () {
        Check_Level();
	}
    void Check_Level()
    {
        // Example: at level 1 the first comic appears; Comic_Finished raises it to 2 and the hunt
        // tutorial scene loads. Level 4 saves 5, so later visits fall through to the camp.
        switch (PlayerInfo.Tutorial_Level)
        {
            case 0:
                LoadingScreen.m.LoadingBegins("ConfigureCharacter_Tutorial", true);
                break;
            case 1:
				LoadingScreen.m.ReallyFinishLoading();
                StartCoroutine(SpawnComic());
                break;
            case 2:
                LoadingScreen.m.LoadingBegins("Tutorial_Hunt_SwampersTest", true);
                break;
            case 3:
				LoadingScreen.m.ReallyFinishLoading();
				Current_Comic = (Instantiate(Comic_Screens[1]) as GameObject).transform;
				Current_Comic.parent = transform;
                break;
            case 4:
                PlayerInfo.Tutorial_Level += 1;
                DATA.SET("Tutorial_Level", PlayerInfo.Tutorial_Level);
                LoadingScreen.m.LoadingBegins("YourCamp", true);
                break;
            default:
                LoadingScreen.m.LoadingBegins("YourCamp", true);
                break;
                
        }
    }
    public void Comic_Finished()
    {
        // Expects a comic to be showing, which happens only at levels 1 and 3.
        Destroy(Current_Comic.gameObject);
        PlayerInfo.Tutorial_Level += 1;
        DATA.SET("Tutorial_Level", PlayerInfo.Tutorial_Level);
        Check_Level();
    }

    public IEnumerator SpawnComic()
    {
		while(LoadingScreen.ENABLED) {
			yield return null;	
		}
        Current_Comic = (Instantiate(Comic_Screens[0]) as GameObject).transform;
        Current_Comic.parent = transform;
    }
}

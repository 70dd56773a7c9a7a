using UnityEngine;
using Games.Vellero;

public class GatorHuntBackButton : MonoBehaviour 
{


}

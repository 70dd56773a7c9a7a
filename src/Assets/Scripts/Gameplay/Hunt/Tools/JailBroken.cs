using UnityEngine;
#if UNITY_IPHONE
#endif

public class JailBroken : MonoBehaviour
{
}

/*
 * Frees assets that are no longer referenced, once, when this object starts.
 */
using UnityEngine;

public class UnloadAssets : MonoBehaviour
{
	public void Start()
	{
		Resources.UnloadUnusedAssets();
	}
}

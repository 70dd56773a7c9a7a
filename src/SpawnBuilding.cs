using UnityEngine;

public class SpawnBuilding : MonoBehaviour {

    //STARTS THE SELECTED BUILDING

    public GameObject[] m_Objects;

    public string m_Prefix = string.Empty;
	
	// Use this for initialization
	void Start () {
        // Camp_Buildings maps m_Prefix to an index that must lie within m_Objects.
        GameObject go = Instantiate(m_Objects[PlayerInfo.Camp_Buildings[m_Prefix]]) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
		}
}

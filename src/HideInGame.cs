/*
 * Deactivates its own GameObject in Awake, so the object is hidden once the scene runs.
 */
using UnityEngine;

public class HideInGame : MonoBehaviour {
	void Awake(){
		GetComponent<MonoBehaviour>().gameObject.SetActive(false);
	}
}

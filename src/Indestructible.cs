/*
 * Keeps one copy of a GameObject across scene loads. In Start it destroys itself if an object
 * named with its base name plus the suffix exists. Otherwise it survives scene loads and takes the
 * suffixed name, so later copies find it.
 */
using UnityEngine;

public class Indestructible : MonoBehaviour
{
	
	private string suffix = "_INDESTRUCTIBLE_";

	void Start(){
		if (GameObject.Find(GetGameObjectBaseName()+suffix)){
			Destroy(gameObject);	
			return;
		}
		//not indestructible... still not destroyed on load
		DontDestroyOnLoad(gameObject);
		gameObject.name = GetGameObjectBaseName()+suffix;
	
	}
	
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Removing the suffix gives the same base name whether or not this object has already been
	/// renamed.
	/// </summary>
	private string GetGameObjectBaseName(){
		return gameObject.name.Replace(suffix,"");	
	}
}

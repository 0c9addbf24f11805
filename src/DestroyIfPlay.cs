/*
 * Removes its game object in Awake whenever the game is playing.
 */
using UnityEngine;

public class DestroyIfPlay : MonoBehaviour 
{

	void Awake()
	{
        if (Application.isPlaying)
        {
            Destroy(gameObject);
        }
	}
}

/*
 * Removes its game object in Awake whenever running outside the editor.
 */
using UnityEngine;

public class DestroyIfDevice : MonoBehaviour
{

	void Awake()
	{
        if (!Application.isEditor)
        {
            Destroy(gameObject);
        }
	}
}

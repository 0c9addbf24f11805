/*
 * Deletes its object each frame, in edit or play mode, once it has no children.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DestroyIfNoChildren : MonoBehaviour 
{

	void Update () 
	{
		if(transform.childCount == 0)
		{
			DestroyImmediate(gameObject);
		}
	}
}

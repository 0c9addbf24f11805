/*
 * Destroys its object in play mode or in a build, in Start by default or in the first Update when
 * lateDestroy is set.
 */
using UnityEngine;

public class EditorTemporary : MonoBehaviour
{
    public bool lateDestroy = false;

    bool firstUpdate = true;

    void Start()
    {
        if (!lateDestroy)
        {
            DestroyIfNotEditor();
        }
    }

    void Update()
    {
        if (firstUpdate)
        {
            if(lateDestroy)
            {
                DestroyIfNotEditor();
            }

            // Clearing the flag keeps later Updates from repeating the check.
            firstUpdate = false;
        }
    }

    void DestroyIfNotEditor()
    {
        if (!Application.isEditor || Application.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}

/*
 * Destroys its object once it falls more than fallDistance below the height sampled on its first
 * LateUpdate outside level loading.
 */
using UnityEngine;

public class DestroyOnFall : MonoBehaviour
{
    public float fallDistance = 50f;

    private float initialHeight;

    private bool init = true;

    void Start()
    {
    }

    void LateUpdate()
    {
        if (Game.IsLevelLoading())
            return;
        
        if (init)
        {
            initialHeight = transform.position.y;
            init = false;
        }

        if (init)
            return;

        // For example, starting from y 10 with the default, it is destroyed below -40.
        if ((initialHeight - transform.position.y) > fallDistance)
        {
            Destroy(gameObject);
        }
    }
}

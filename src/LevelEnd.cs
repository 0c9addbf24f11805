using UnityEngine;

/// <summary>
/// The finish trigger under a level's "Level Finish": tells when the ball enters it.
/// </summary>
public class LevelEnd : MonoBehaviour
{
    public delegate void LevelEndEventHandler(GameObject levelEnd);
    public static event LevelEndEventHandler LevelEndEnterEvent;

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<BallBehaviour>() != null && LevelEndEnterEvent != null)
            LevelEndEnterEvent(gameObject);
    }
}

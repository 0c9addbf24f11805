using UnityEngine;

/// <summary>
/// A checkpoint's trigger: the ball entering it makes spawnPointObject the spawn point.
/// </summary>
public class CheckPointOnContact : MonoBehaviour
{
    public GameObject spawnPointObject;
    public int checkPointNumber = -1;

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<BallBehaviour>() == null || spawnPointObject == null)
            return;

        // Already the spawn point: nothing new.
        if (!SpawnPoint.isLevelStart && SpawnPoint.position == spawnPointObject.transform.position)
            return;

        SpawnPoint.SetCheckpoint(spawnPointObject.transform);
        Game.FireCheckpointActivatedEvent(checkPointNumber);
    }
}

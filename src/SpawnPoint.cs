using UnityEngine;

/// <summary>
/// Where the ball respawns: the level start that Game sets, or the last checkpoint reached.
/// </summary>
public static class SpawnPoint
{
    public static Vector3 position = Vector3.zero;
    public static Quaternion rotation = Quaternion.identity;
    public static bool isLevelStart = true;

    // Game sets the level start through these two.
    public static void SetPosition(Vector3 newPosition)
    {
        position = newPosition;
        isLevelStart = true;
    }

    public static void SetRotation(Quaternion newRotation)
    {
        rotation = newRotation;
        isLevelStart = true;
    }

    public static void SetCheckpoint(Transform spawn)
    {
        position = spawn.position;
        rotation = spawn.rotation;
        isLevelStart = false;
    }
}

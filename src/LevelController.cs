using UnityEngine;

/// <summary>
/// On a level's root: tells every level controller that the level is in place, then ready.
/// </summary>
public class LevelController : MonoBehaviour
{
    public void StartLevel()
    {
        ControllerGeneric[] controllers = GetComponentsInChildren<ControllerGeneric>(true);

        foreach (ControllerGeneric controller in controllers)
            controller.OnLevelInPlace(transform.root);

        foreach (ControllerGeneric controller in controllers)
            controller.OnLevelReady(transform.root);
    }
}

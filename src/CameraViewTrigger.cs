using UnityEngine;

/// <summary>
/// A camera-view volume: the ball entering it switches the orbit camera's follow mode.
/// </summary>
public class CameraViewTrigger : MonoBehaviour
{
    public CameraHorizontalFollowMode cameraViewType;

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<BallBehaviour>() != null)
            OrbitCamera.GetInstance().followMode = cameraViewType;
    }
}

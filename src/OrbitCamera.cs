using UnityEngine;

/// <summary>
/// The singleton camera on "Main Camera": orbits behind the ball at ConfigParams' distance and
/// vertical angle; in Follow mode (set by a CameraViewTrigger, cleared at each spawn at the level
/// start) it turns after the ball's heading.
/// </summary>
public class OrbitCamera : MonoBehaviour
{
    static OrbitCamera instance;
    static GameObject parentObject;

    public CameraHorizontalFollowMode followMode;

    bool watchSpawnPoint = false;
    float yaw = 0f;

    public static OrbitCamera GetInstance()
    {
        if (!instance)
        {
            parentObject = GameObject.Find("Main Camera");

            if (parentObject != null)
            {
                instance = parentObject.GetComponent<OrbitCamera>();
            }
        }
        return instance;
    }

    public void Enable(bool enable)
    {
        enabled = enable;
        watchSpawnPoint = false;
    }

    public void CustomBehaviourWatchSpawnPoint()
    {
        watchSpawnPoint = true;
        yaw = SpawnPoint.rotation.eulerAngles.y;
        if (SpawnPoint.isLevelStart)
            followMode = CameraHorizontalFollowMode.None;
    }

    public void CustomBehaviourEndAll()
    {
        watchSpawnPoint = false;
    }

    void LateUpdate()
    {
        BallBehaviour ball = BallBehaviour.GetInstance();
        Vector3 target = SpawnPoint.position;

        if (!watchSpawnPoint && ball != null && ball.isActive)
        {
            if (ball.dying) // Watch it fall from where it left
                return;

            target = ball.transform.position;
            Vector3 velocity = ball.GetComponent<Rigidbody>().velocity;
            velocity.y = 0f;
            if (followMode == CameraHorizontalFollowMode.Follow && velocity.magnitude > 0.5f)
            {
                yaw = Mathf.LerpAngle(yaw, Mathf.Atan2(velocity.x, velocity.z) * Mathf.Rad2Deg, Time.deltaTime * 2f);
            }
        }

        transform.rotation = Quaternion.Euler(ConfigParams.camAngleVertical, yaw, 0f);
        transform.position = target - transform.rotation * Vector3.forward * ConfigParams.camDistance;
    }
}

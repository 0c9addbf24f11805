using UnityEngine;

/// <summary>
/// Runtime spawner left by ControllerBulletBallSpawner2: after delay, fires a bullet ball from
/// bulletStartLocal to bulletEndLocal every interval (give or take intervalVariation).
/// </summary>
public class BulletBallSpawner2 : MonoBehaviour
{
    public GameObject bulletBall;
    public float bulletSpeed = 1;
    public float bulletRange = 10;
    public float delay = 0;
    public float interval = 1;
    public float intervalVariation = 0;
    public Vector3 bulletStartLocal;
    public Vector3 bulletEndLocal;

    float baseTime;
    float nextShot;

    void Start()
    {
        baseTime = nextShot = Time.time + delay;
    }

    void FixedUpdate()
    {
        // Half a step early counts, as in ControllerBulletBallSpawner.
        if (Time.time - nextShot < -Time.fixedDeltaTime / 2)
            return;

        GameObject ball = (GameObject)Instantiate(bulletBall);
        ball.transform.parent = transform;
        ball.GetComponent<BulletBall>().Shot(transform.TransformPoint(bulletStartLocal), transform.TransformPoint(bulletEndLocal), bulletSpeed, true);

        // Jitter does not build up: each shot is timed from the plain interval.
        baseTime += interval;
        nextShot = baseTime + (intervalVariation > 0 ? Random.Range(-intervalVariation, intervalVariation) : 0);
    }
}

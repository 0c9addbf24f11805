using UnityEngine;

/// <summary>
/// A bullet ball shot from start to end at a given speed; with startClip it stays hidden until it has
/// passed the start clip plane (ax+by+cz+d = 0).
/// </summary>
public class BulletBall : MonoBehaviour
{
    public bool startClip = false;
    public Vector4 startClipPlaneCoef;

    Vector3 end;
    float speed;
    bool destroyAtEnd;
    bool flying = false;

    public void Shot(Vector3 start, Vector3 shotEnd, float shotSpeed, bool destroyAtEndOfShot)
    {
        transform.position = start;
        end = shotEnd;
        speed = shotSpeed;
        destroyAtEnd = destroyAtEndOfShot;
        flying = true;
        Clip();
    }

    void FixedUpdate()
    {
        if (!flying)
            return;

        transform.position = Vector3.MoveTowards(transform.position, end, speed * Time.fixedDeltaTime);
        Clip();

        if (transform.position == end)
        {
            flying = false;
            if (destroyAtEnd)
                Destroy(gameObject);
        }
    }

    void Clip()
    {
        Renderer rend = GetComponent<Renderer>();
        if (startClip && rend != null)
        {
            Vector3 p = transform.position;
            rend.enabled = startClipPlaneCoef.x * p.x + startClipPlaneCoef.y * p.y + startClipPlaneCoef.z * p.z + startClipPlaneCoef.w >= 0f;
        }
    }
}

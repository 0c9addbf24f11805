using UnityEngine;
using DG.Tweening;

/// <summary>
/// The singleton giro on the "BallGiro" object that grows at the SpawnPoint before the ball comes back.
/// </summary>
public class BallGiro : MonoBehaviour
{
    static BallGiro instance;
    static GameObject parentObject;

    public float appearDuration = 0.6f;

    public static BallGiro GetInstance()
    {
        if (!instance)
        {
            parentObject = GameObject.Find("BallGiro");

            if (parentObject != null)
            {
                instance = parentObject.GetComponent<BallGiro>();
            }
        }
        return instance;
    }

    public void Hide()
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Returns how long the animation takes, which is how long the ball waits to respawn.
    /// </summary>
    public float Appear()
    {
        Hide();
        transform.position = SpawnPoint.position;
        transform.rotation = SpawnPoint.rotation;
        transform.DOScale(Vector3.one, appearDuration).SetEase(Ease.OutBack);
        return appearDuration;
    }
}

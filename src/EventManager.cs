/*
 * Relays input, freeze and world-reset notifications through static events, so publishers and
 * subscribers never reference each other. Each raising method invokes its event only when
 * something is subscribed, since raising an event with no handlers throws a
 * NullReferenceException. Game calls GameFreeze, GameUnfreeze, WorldReset and AfterWorldReset from
 * its pause and level-reset paths.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    /// <summary>
    /// Test pair; when nothing is subscribed, FireTestEvent logs a message instead of raising the
    /// event.
    /// </summary>
    public delegate void TestEventHandler (string testValue1, string testValue2);
    public static event TestEventHandler OnTestEvent;

    public delegate void OneTouchEventHandler (Vector3 touchPosition);
    /// <summary>
    /// One-finger touch phases, each carrying the touch position; being static, the events keep
    /// their subscribers until those subscribers remove themselves.
    /// </summary>
    public static event OneTouchEventHandler OneTouchBeginEvent;
    public static event OneTouchEventHandler OneTouchMoveEvent;
    public static event OneTouchEventHandler OneTouchEndEvent;

    /// <summary>
    /// Two-finger phases also pass the distance between the touches.
    /// </summary>
    public delegate void TwoTouchEventHandler (Vector3 touchPosition, float touchDistance);
    public static event TwoTouchEventHandler TwoTouchBeginEvent;
    public static event TwoTouchEventHandler TwoTouchMoveEvent;
    public static event TwoTouchEventHandler TwoTouchEndEvent;

    /// <summary>
    /// Raised by Game when it pauses and unpauses, including the pause for a canceled spawn.
    /// </summary>
    public delegate void GameFreezeStateEventHandler ();
    public static event GameFreezeStateEventHandler GameFreezeEvent;
    public static event GameFreezeStateEventHandler GameUnfreezeEvent;

    /// <summary>
    /// Game.DoResetLevel raises WorldResetEvent and then AfterWorldResetEvent, so handlers of the
    /// second run after every handler of the first.
    /// </summary>
    public delegate void GlobalEventsHandler ();
    public static event GlobalEventsHandler WorldResetEvent;
    public static event GlobalEventsHandler AfterWorldResetEvent;


    public static void FireTestEvent(string testValue1, string testValue2)
    {
        if(OnTestEvent != null)
            OnTestEvent(testValue1, testValue2);
        else
            Debug.Log("nu este nimeni care sa raspunda la acest event");
    }

    public static void FireOneTouchBegin(Vector3 touchPosition)
    {
        if (OneTouchBeginEvent != null)
            OneTouchBeginEvent(touchPosition);
    }

    public static void FireOneTouchMove(Vector3 touchPosition)
    {
        if (OneTouchMoveEvent != null)
            OneTouchMoveEvent(touchPosition);
    }

    public static void FireOneTouchEnd(Vector3 touchPosition)
    {
        if (OneTouchEndEvent != null)
            OneTouchEndEvent(touchPosition);
    }

    public static void FireTwoTouchBegin(Vector3 touchPosition, float touchDistance)
    {
        if (TwoTouchBeginEvent != null)
            TwoTouchBeginEvent(touchPosition, touchDistance);
    }

    public static void FireTwoTouchMove(Vector3 touchPosition, float touchDistance)
    {
        if (TwoTouchMoveEvent != null)
            TwoTouchMoveEvent(touchPosition, touchDistance);
    }

    public static void FireTwoTouchEnd(Vector3 touchPosition, float touchDistance)
    {
        if (TwoTouchEndEvent != null)
            TwoTouchEndEvent(touchPosition, touchDistance);
    }

    public static void GameFreeze()
    {
        if (GameFreezeEvent != null)
            GameFreezeEvent();
    }

    public static void GameUnfreeze()
    {
        if (GameUnfreezeEvent != null)
            GameUnfreezeEvent();
    }

    public static void WorldReset()
    {
        if (WorldResetEvent != null)
            WorldResetEvent();
    }

    public static void AfterWorldReset()
    {
        if (AfterWorldResetEvent != null)
            AfterWorldResetEvent();
    }
}

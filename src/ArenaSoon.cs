using UnityEngine;

/// <summary>
/// The "more levels soon" panel after the last level arena; never locked.
/// </summary>
public class ArenaSoon : Arena {
}

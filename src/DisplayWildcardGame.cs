using UnityEngine;

/// <summary>
/// HUD marker shown while a level is played on a wildcard.
/// </summary>
public class DisplayWildcardGame : MonoBehaviour
{
}

using UnityEngine;

public class GameMaster : MonoBehaviour
{
}

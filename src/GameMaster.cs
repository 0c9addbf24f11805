using System.Collections;
using UnityEngine;

/// <summary>
/// Start-up sequence on "_GAME_": initializing while the economy loads (Economy.Awake), update
/// while the shipped settings are taken, then the menu is built and shown.
/// </summary>
public class GameMaster : MonoBehaviour
{
    void Awake()
    {
        Globals.appState = AppState.initializing;
    }

    void Start()
    {
        StartCoroutine(StartUpCo());
    }

    IEnumerator StartUpCo()
    {
        // Every component has run Start, and the level map its first Update
        yield return null;

        Globals.appState = AppState.update;
        Economy.LoadNewSettings();
        yield return null;

        UserInterface.GetInstance().Init();
        Globals.appState = AppState.menu;
        UserInterface.GetInstance().DoAfterLoadingFinished();
        Audio.StartMusic(MusicMode.menu, 2f);
    }
}

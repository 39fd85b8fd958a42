using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's scenes through the host's own steps, as a player would.
static class Play
{
    public static void StartScreen()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Host.Frame();
    }

    // Clicks Start, then presses E through the tutorial until the player is in control.
    public static void StartGame()
    {
        StartScreen();
        Host.Step("click Canvas_Start/Button_Start");
        ThroughTutorial();
    }

    public static void ThroughTutorial()
    {
        for (int i = 0; i < 500 && State != GameManager.GameState.InControl; i++)
            Host.Step("hold E 1");
        Host.Step("wait 1");
    }

    public static GameManager.GameState State => Manager<GameManager>.Instance.currentGameState;
    public static Transform Player => Manager<PrinomexThirdPersonMovement>.Instance.transform;
    public static GameObject Find(string name) => GameObject.Find(name);
    public static string DialogText => Find("DialogText").GetComponent<Text>().text;
    public static Animator Animator(string name) => Find(name).GetComponent<Animator>();

    // Puts the player beside a pick-up and lets the interaction find it.
    public static void StandBy(string name)
    {
        Player.position = Find(name).transform.position + Vector3.up * 0.5f;
        Host.Step("wait 1");
    }
}

using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Manager<GameManager>
{
    // Menu comes first, so a scene starts without control until the tutorial gives it.
    public enum GameState { Menu, InControl, Dialog, FirstPerson }

    public GameState currentGameState;

    void Update()
    {
        // E interacts while in control and advances the dialog while one is shown.
        if (Input.GetKeyDown(KeyCode.E))
        {
            if (currentGameState == GameState.InControl)
                Manager<ColliderInteraction>.Instance.RunInteractCommand();
            else if (currentGameState == GameState.Dialog)
                Manager<DialogBox>.Instance.RunInteractionCommand();
        }

        // Once the player is in control, the splash screen gives way to the game canvas.
        if (currentGameState == GameState.InControl && Manager<UIManager>.Instance.splashScreenCanvas.activeSelf)
        {
            Manager<UIManager>.Instance.ShowSplashScreenCanvas(false);
            Manager<UIManager>.Instance.ShowGameCanvas(true);
        }
    }

    public void LoadScene(int index)
    {
        // A negative index stands for the main menu, build index 0.
        SceneManager.LoadScene(index < 0 ? 0 : index);
    }
}

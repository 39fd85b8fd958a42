/*
 * Finds three canvases by name on Awake, shows only the splash screen and wires up the menu
 * buttons. The minigame's menu button and the menu's exit button both toggle the in-game menu. The
 * main-menu button hides both game canvases, shows the splash screen and passes -1 to
 * GameManager.LoadScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : Manager<UIManager>
{
    public GameObject splashScreenCanvas;
    public GameObject minigameCanvas;
    public GameObject inGameMenuCanvas;

    private Button inGameMenuButton;
    private Button exitInGameMenuButton;

    protected override void onAwake()
    {
        base.onAwake();

        // GameObject.Find returns only active objects, so all three canvases must be active when
        // this runs. They are hidden only after all three are found.
        splashScreenCanvas = GameObject.Find("Canvas_SplashScreen");
        minigameCanvas = GameObject.Find("Canvas_Minigame");
        inGameMenuCanvas = GameObject.Find("Canvas_InGameMenu");

        ShowSplashScreenCanvas(true);
        ShowGameCanvas(false);
        ShowInGameMenuCanvas(false);

        // transform.Find also searches the children of inactive objects, so the buttons are still
        // found after their canvases are hidden.
        inGameMenuButton = minigameCanvas.transform.Find("Button_Menu").GetComponent<Button>();
        if (inGameMenuButton)
        {inGameMenuButton.onClick.AddListener(InGameMenuButton_onClick);}

        exitInGameMenuButton = inGameMenuCanvas.transform.Find("Panel/Button_ExitMenu").GetComponent<Button>();
        if (exitInGameMenuButton)
        {exitInGameMenuButton.onClick.AddListener(InGameMenuButton_onClick);}

        Button button = inGameMenuCanvas.transform.Find("Panel/Button_ToMainMenu").GetComponent<Button>();
        button.onClick.AddListener(ToMainMenu_onClick);
    }

    public GameObject GetCanvas(string name)
    {
        switch (name)
        {
            case "SplashScreen":
                return splashScreenCanvas;
            case "Minigame":
                return minigameCanvas;
            case "InGameMenu":
                return inGameMenuCanvas;
            default:
                // Any other name, including null, returns null.
                return null;
        }
    }
    public void ShowSplashScreenCanvas(bool show)
    {
        splashScreenCanvas.SetActive(show);
    }

    public void ShowGameCanvas(bool show)
    {
        minigameCanvas.SetActive(show);
    }

    public void ShowInGameMenuCanvas(bool show)
    {
        inGameMenuCanvas.SetActive(show);
    }

    void InGameMenuButton_onClick()
    {
        ShowInGameMenuCanvas(!inGameMenuCanvas.activeSelf);
    }

    void ToMainMenu_onClick()
    {
        ShowInGameMenuCanvas(false);
        ShowGameCanvas(false);
        ShowSplashScreenCanvas(true);
        Manager<GameManager>.Instance.LoadScene(-1);
    }
}

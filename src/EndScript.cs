/*
 * Runs the closing sequence. StartEnding activates the object, switches the game to Menu and
 * captures the background colour. FixedUpdate then raises the colour's alpha until it is opaque
 * and hands the closing lines to the dialog box once. When DialogFinished is called back, scene
 * index 0 is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class EndScript : MonoBehaviour, DialogFinished
{
    [SerializeField]
    Image backgroundImage;
    Color currentBackgroundColor;
    /// <summary>
    /// Ensures the dialog starts only once, on the first step at which the background reaches full
    /// alpha.
    /// </summary>
    bool isDisplayingText;
    string[] text = new string[]
    {
        "You have now heard all there is to hear in this magical world",
        "Your place in their world is now for you to decide",
        "This Game was created by: ",
        "Anna Verlo",
        "Marta Quell",
        "Piet Harrow",
        "Jonas Fenwick",
        "and Tobias Rennel",
        "Thanks for playing",

    };

    private string[][] SplitDialogTree(string[][] loadThisDialog, string filename)
    {
        string[] dialog = Manager<DialogLoader>.Instance.LoadCharacterDialog(filename);
        loadThisDialog = new string[dialog.Length][];
        for (int i = 0; i < loadThisDialog.Length; i++)
        {
            loadThisDialog[i] = Manager<DialogLoader>.Instance.SplitDialogNumberIntoSeperateLines(dialog[i]);
        }
        return loadThisDialog;
    }


    public void StartEnding()
    {
        gameObject.SetActive(true);
        Manager<GameManager>.Instance.currentGameState = GameManager.GameState.Menu;
        currentBackgroundColor = backgroundImage.color;

    }

    public void FixedUpdate()
    {
        // Alpha grows by one per second of game time, so starting from zero alpha the fade takes
        // about one second.
        currentBackgroundColor.a += Time.deltaTime;
        backgroundImage.color = currentBackgroundColor;
        if (currentBackgroundColor.a >= 1 && !isDisplayingText)
        {
            StartDialog();
            isDisplayingText = true;
        }
    }

    private void StartDialog()
    {
        // Passes this object, which implements DialogFinished, together with the lines and its own
        // GameObject.
        Manager<DialogBox>.Instance.StartDialog(this, text, gameObject);
    }

    public void DialogFinished()
    {
        SceneManager.LoadScene(0);
    }
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using AK.Wwise;

public class StartGameScript : MonoBehaviour
{
    public Button startButton;
    public AK.Wwise.Event mouseClick;
    public AK.Wwise.Event endMusic;

    // Start is called before the first frame update
    void Start()
    {
        startButton.onClick.AddListener(TaskOnClick);

        // Frees and shows the cursor on the start screen, since gameplay may have locked it.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    void TaskOnClick()
    {
        // Both events are posted before the load; they are posted on this object, which is
        // destroyed by LoadScene(1).
        endMusic.Post(gameObject);
        mouseClick.Post(gameObject);
        SceneManager.LoadScene(1);
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Plays a scripted intro. Start copies marker positions, disables the main camera and loads the
 * "Tutorial" dialog. Each step moves this object's camera toward a marker and may start a dialog,
 * and the dialog box's DialogFinished callback advances to the next step. The last step hands
 * control back and destroys the object. With isActive off, it only disables the hole collider,
 * sets InControl and removes itself.
 */
using UnityEngine;


public class Tutorial : MonoBehaviour, DialogFinished
{
    public bool isActive;

    int currentStep;
    private string[][] dialogTree;
    private Camera mainCamera;
    private Camera tutorialCamera;
    Vector3 cameraLocation;
    Vector3 cameraLookAt;

    /// <summary>
    /// These hold copies of the marker positions, needed because the marker objects are destroyed
    /// in Start.
    /// </summary>
    Vector3[] lookAtPositions;
    public Transform[] positions;
    public Transform[] lookAts;
    Vector3[] moveToLocations;
    Animator[] charAnim;
    // Use this for initialization
    void Start()
    {
        // Objects named "TutorialChar" and "TutorialChar2" must exist. Indices 0 and 1 are the two
        // speakers whose Talking flags the steps toggle.
        charAnim = new Animator[] { GameObject.Find("TutorialChar").GetComponent<Animator>(), GameObject.Find("TutorialChar2").GetComponent<Animator>() };
        lookAtPositions = new Vector3[positions.Length];
        moveToLocations = new Vector3[positions.Length];

        currentStep = 0;
        // The count comes from positions, so lookAts needs at least as many entries. The steps
        // read indices 0 to 2.
        for (int i = 0; i < positions.Length; i++)
        {
            lookAtPositions[i] = lookAts[i].position;
            moveToLocations[i] = positions[i].position;
            Destroy(lookAts[i].gameObject);
            Destroy(positions[i].gameObject);
        }

        if (isActive == false)
        {
            // An object named "hole_collider" with a CapsuleCollider must exist in this path.
            GameObject hole = GameObject.Find("hole_collider");
            CapsuleCollider collider = hole.GetComponent<CapsuleCollider>();
            collider.enabled = false;
            Manager<GameManager>.Instance.currentGameState = GameManager.GameState.InControl;
            // Destroy waits for the frame's end, and Update needs the tutorial camera, so it stops now.
            enabled = false;
            Destroy(gameObject);
        }
        else
        {

            mainCamera = Camera.main;


            mainCamera.enabled = false;

            tutorialCamera = GetComponent<Camera>();
            // The passed-in array is not read; it is replaced by one row per line of the
            // "Tutorial" file.
            dialogTree = SplitDialogTree(dialogTree, "Tutorial");
            TutorialStep();
        }

    }
    string[][] SplitDialogTree(string[][] loadThisDialog, string filename)
    {
        // Reads the entire txt file
        string[] readEverything = Manager<DialogLoader>.Instance.LoadCharacterDialog(filename);
        //Set size of dialogtree
        loadThisDialog = new string[readEverything.Length][];

        // Go through the array and split it after numbers.
        for (int i = 0; i < loadThisDialog.Length; i++)
        {
            // Each row holds the pieces DialogLoader splits from one line. Rows 0 to 2 feed steps
            // two to four.
            loadThisDialog[i] = Manager<DialogLoader>.Instance.SplitDialogNumberIntoSeperateLines(readEverything[i]);
        }

        return loadThisDialog;
    }
    /// <summary>
    /// Passed as this to StartDialog, so the dialog box calls it when a dialog ends. Each call
    /// advances exactly one step.
    /// </summary>
    public void DialogFinished()
    {
        currentStep++;
        TutorialStep();
    }
    // Update is called once per frame
    void Update()
    {
        // Both moves use deltaTime as their limit, so the camera travels at most 1 unit and turns
        // at most 1 radian per second. At 60 frames per second it moves about 0.017 units a frame.
        // The camera is on this object, so transform and tutorialCamera.transform are the same.
        Vector3 newPosition = Vector3.MoveTowards(transform.position, cameraLocation, Time.deltaTime);
        this.tutorialCamera.transform.position = newPosition;

        Vector3 newLookAt = Vector3.RotateTowards(transform.forward, (cameraLookAt - transform.position).normalized, Time.deltaTime, Time.deltaTime);

        tutorialCamera.transform.rotation = Quaternion.LookRotation(newLookAt, transform.up);
    }
    void TutorialStep()
    {
        // Step 0 advances on a 2-second timer, steps 1 to 3 advance when a dialog ends, and step 4
        // finishes. Later values do nothing.
        switch (currentStep)
        {
            case 0:
                StepOne();
                break;
            case 1:
                StepTwo();
                break;
            case 2:
                StepThree();
                break;
            case 3:
                StepFour();
                break;
            case 4:
                StepFive();
                break;
            default:
                break;
        }
    }
    private void StepForward()
    {
        currentStep++;
        TutorialStep();
    }
    void StepOne()
    {
        cameraLocation = moveToLocations[0];
        cameraLookAt = lookAtPositions[0];

        // Invoke looks StepForward up by name, so renaming that method breaks this timer.
        Invoke("StepForward", 2.0f);
    }

    void StepTwo()
    {
        Manager<DialogBox>.Instance.StartDialog(this, dialogTree[0], this.gameObject);
        cameraLocation = moveToLocations[1];
        cameraLookAt = lookAtPositions[1];
        charAnim[0].SetBool("Talking", true);
    }
    void StepThree()
    {
        Manager<DialogBox>.Instance.StartDialog(this, dialogTree[1], this.gameObject);
        cameraLocation = moveToLocations[2];
        cameraLookAt = lookAtPositions[2];
        charAnim[0].SetBool("Talking", false);
        charAnim[1].SetBool("Talking", true);
    }
    void StepFour()
    {
        Manager<DialogBox>.Instance.StartDialog(this, dialogTree[2], this.gameObject);
        // Moves back to marker 1 for the first speaker.
        cameraLocation = moveToLocations[1];
        cameraLookAt = lookAtPositions[1];
        charAnim[1].SetBool("Talking", false);
        charAnim[0].SetBool("Talking", true);
    }
    void StepFive()
    {
        // The main camera is restored before this object and its camera are destroyed.
        mainCamera.enabled = true;

        tutorialCamera.enabled = false;
        Manager<GameManager>.Instance.currentGameState = GameManager.GameState.InControl;

        charAnim[0].SetBool("Talking", false);

        Destroy(this.gameObject);
    }
}

/*
 * Toggles a first-person view with Q and turns it with the mouse. onAwake takes the camera on the
 * first child and the main camera, and disables the first. Entering first person sets the state to
 * FirstPerson, swaps which camera is enabled and faces this transform toward what the main camera
 * was looking at. Leaving restores InControl and the main camera. Update does nothing outside
 * those two states.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FirstPersonCameraControls : Manager<FirstPersonCameraControls>
{
    private Camera firstPersonCamera;
    private Camera mainCamera;

    /// <summary>
    /// Accumulated pitch in degrees, kept between -60 and 60 by MoveCamera.
    /// </summary>
    private float verticalLookRotation;

    public float mouseSensitivityX = 1;
    public float mouseSensitivityY = 1;

    protected override void onAwake()
    {
        base.onAwake();
        firstPersonCamera = transform.GetChild(0).GetComponent<Camera>();
        mainCamera = Camera.main;
        firstPersonCamera.enabled = false;
    }

    void Update()
    {
        if (Manager<GameManager>.Instance.currentGameState != GameManager.GameState.InControl &&
            Manager<GameManager>.Instance.currentGameState != GameManager.GameState.FirstPerson)
            return;

        if(Input.GetKeyDown(KeyCode.Q))
        {
            // If first person camera is currently active, we want to exit.
            if (Manager<GameManager>.Instance.currentGameState == GameManager.GameState.FirstPerson)
            {
                ExitFirstPerson();
            }
            else
            {
                EnterFirstPerson();
            }
        }

        // Checked after the toggle, so the camera already responds in the frame in which first
        // person is entered.
        if (Manager<GameManager>.Instance.currentGameState != GameManager.GameState.FirstPerson)
            return;

        MoveCamera();
    }

    private void MoveCamera()
    {
        // Yaw turns this whole transform around its local up axis, while pitch is applied only to
        // the child camera.
        transform.Rotate(Vector3.up * Input.GetAxis("Mouse X") * mouseSensitivityX);
        verticalLookRotation += Input.GetAxis("Mouse Y") * mouseSensitivityY;
        verticalLookRotation = Mathf.Clamp(verticalLookRotation, -60f, 60f);

        // Multiplying Vector3.left by the pitch makes positive mouse-Y tilt the view upward; a
        // pitch of 30 gives a local x angle of -30.
        firstPersonCamera.transform.localEulerAngles = Vector3.left * verticalLookRotation;
    }

    private void EnterFirstPerson()
    {
        Manager<GameManager>.Instance.currentGameState = GameManager.GameState.FirstPerson;
        mainCamera.enabled = false;
        firstPersonCamera.enabled = true;
        RaycastHit rh;
        // The ray has no length limit. If it hits nothing, rh stays at its default and its
        // collider is null.
        Physics.Raycast(mainCamera.transform.position, mainCamera.transform.forward, out rh);
        if (rh.collider == null)
        {
            Debug.Log("Hit collider null: " + (transform.position + mainCamera.transform.forward));
            // The parent's up axis is used as the look-up vector, so the view stays upright
            // relative to the parent.
            transform.LookAt(transform.position + mainCamera.transform.forward, transform.parent.up);
        }
        else
        {
            transform.LookAt(rh.point, transform.parent.up);
        }
    }

    private void ExitFirstPerson()
    {
        Manager<GameManager>.Instance.currentGameState = GameManager.GameState.InControl;
        mainCamera.enabled = true;
        firstPersonCamera.enabled = false;
    }
}

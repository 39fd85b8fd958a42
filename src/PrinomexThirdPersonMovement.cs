/*
 * Moves the player's rigidbody from WASD input relative to the FakeCamera's heading, and handles
 * jumping and animator parameters, but only in the InControl state. onAwake caches the rigidbody,
 * the object named PlayerModel, the main camera and the first Animator under the parent. Each
 * Update moves the model onto this position and, while there is input, turns it to face the
 * movement direction.
 */
using UnityEngine;

public class PrinomexThirdPersonMovement : Manager<PrinomexThirdPersonMovement>
{
    private GameObject model;
    public float speed = 20f;
    private Rigidbody rb;
    public float jumpForce = 220f;
    public LayerMask groundedMask;
    private bool grounded;
    private Camera mainCamera;
    public Animator animator;
    public AK.Wwise.Event jumpSound;
    

    protected override void onAwake()
    {
        base.onAwake();
        rb = GetComponent<Rigidbody>();
        model = GameObject.Find("PlayerModel");
        mainCamera = Camera.main;
        animator = transform.parent.gameObject.GetComponentInChildren<Animator>();
    }

    void Update()
    {
        if (Manager<GameManager>.Instance.currentGameState != GameManager.GameState.InControl)
            return;

        float x = 0;
        float y = 0;
        float z = 0;
        if (Input.GetKey(KeyCode.W))
        {
            z += 1;
        }
        if (Input.GetKey(KeyCode.S))
        {
            z += -1;
        }

        if (Input.GetKey(KeyCode.A))
        {
            x -= 1;
        }
        if (Input.GetKey(KeyCode.D))
        {
            x += 1;
        }

        // Uses grounded from the previous frame's raycast, because the ground test runs further
        // down.
        if (Input.GetKeyDown(KeyCode.Space) && grounded)
        {
            rb.AddForce(transform.up * jumpForce);
            jumpSound.Post(gameObject);
        }

        Ray ray = new Ray(transform.position, -transform.up);
        RaycastHit rh;
        // Grounded when something on groundedMask lies within 1.5 units along the local down axis.
        grounded = Physics.Raycast(ray, out rh, 1.5f, groundedMask);
        animator.SetBool("Ground", grounded);
        animator.SetFloat("vSpeed", rb.velocity.y);
        animator.SetBool("Outside", GameObject.FindGameObjectWithTag("Planet").GetComponent<GravityAttractor>().GetInsideOutside());
        
        // Normalised so that diagonals are not faster: W plus D gives (1,0,1), which becomes about
        // (0.707, 0, 0.707).
        Vector3 localTarget = new Vector3(x, y, z).normalized;

        Vector3 target = mainCamera.transform.TransformDirection(localTarget);

        // MouseAimCamera turns FakeCamera by yaw only, so pitching the view does not tilt the
        // direction of movement.
        Vector3 fakeTarget = GameObject.Find("FakeCamera").transform.TransformDirection(localTarget);

        model.transform.position = transform.position;

        float speedPercent = 0;

        if (localTarget != Vector3.zero)
        {
            // Steps speed times deltaTime along the direction; speed 20 at 0.02 seconds per frame
            // gives 0.4 units per frame.
            rb.MovePosition(fakeTarget * speed * Time.deltaTime + transform.position);
            speedPercent = 1;
            model.transform.rotation = Quaternion.LookRotation(fakeTarget, transform.up);

        }
        animator.SetFloat("speedPercent", speedPercent);

        Debug.DrawRay(transform.position, target);
    }

}

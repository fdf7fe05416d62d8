/*
 * Flies the player character. Each frame while CanMove is true, input is folded into one velocity,
 * moveDirection, which is added to the Rigidbody as a velocity change scaled by deltaTime. The
 * order matters: HandleLook first re-aims the horizontal part along the new facing, then jump and
 * gravity set the vertical part, then strafing and roll are applied, and finally forward throttle
 * speeds up or slows the horizontal part. BarController and EventControls write moveDirection and
 * CanMove from outside.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class MartiController : MonoBehaviour
{
    private Rigidbody rb;
    private Animator animator;
    /// <summary>
    /// Public because BarController zeroes it on any collision.
    /// </summary>
    public Vector3 moveDirection = Vector3.zero;
    private Vector2 currentInput;
    /// <summary>
    /// Cleared during EventControls cutscenes; while false, no input is read and no force is
    /// applied.
    /// </summary>
    public bool CanMove = true;
    
    [Header("Movement Parameters")]
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float turnSpeed = 5f;
    [SerializeField] private float jumpForce = 5f;
    [SerializeField] private float gravity = 5f;
    [SerializeField] private float maxSpeed = 20f;
    
    [Header("Look Parameters")]
    [SerializeField, Range(1, 100)] private float lookSensitivity = 2f;
    
    public GameObject poopPrefab;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        animator = GetComponent<Animator>();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    private void Update()
    {
        if (CanMove)
        {
            HandleLook();
            HandleJump();
            HandleRotation();
            HandleMovement();
            HandlePoopMechanic();
            if (moveDirection!=Vector3.zero)
            {
                // At 60 fps, a moveDirection of length 20 adds about 0.33 m/s per frame.
                rb.AddForce(moveDirection*Time.deltaTime, ForceMode.VelocityChange);
                animator.SetBool("isMoving",true);
                Vector2 horizontalMove = new Vector2(moveDirection.x, moveDirection.z);
                // Below 1 horizontal speed, and while not climbing, the character counts as idle
                // even though a force is still applied.
                if (horizontalMove.magnitude < 1 && moveDirection.y<0.1f)
                {
                    animator.SetBool("isMoving",false);
                }
            }
        }
    }

    private void HandlePoopMechanic()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            // Costs 10 food per drop; PoopController handles what the dropped object hits.
            Instantiate(poopPrefab, transform.position, Quaternion.AngleAxis(90, Vector3.right));
            gameObject.GetComponent<BarController>().CurrentFood -= 10;
        }
    }

    private void HandleRotation()
    {
        float turnValue = Input.GetAxisRaw("Horizontal");
        // Strafing pushes sideways along the right axis with y removed so it never lifts. Roll is
        // set to -22.5° per unit of input, and DOKill stops the previous frame's tween so
        // rotations don't stack.
        Vector3 moveRot = turnValue * transform.right * 0.2f;
        moveRot.y = 0;
        rb.AddForce(moveRot,ForceMode.Acceleration);

        var rot = transform.rotation.eulerAngles; 
        rot.z = -22.5f*turnValue;
        transform.DOKill();
        transform.DORotate( rot, .6f);

    }

    private void HandleMovement()
    {
        currentInput = new Vector2(moveSpeed * Input.GetAxisRaw("Vertical"), 0f);
            
        if (currentInput.x == 0)
        {
            // With no throttle, horizontal speed decays by up to 20 per second, and Math.Min stops
            // it at zero. From 5 at 60 fps it falls 0.33 per frame and stops in 15 frames. The
            // early return also skips the clamp.
            moveDirection -= Math.Min(20 * Time.deltaTime, new Vector2(moveDirection.x, moveDirection.z).magnitude) * transform.forward;
            return;
        }
        // moveSpeed 5 adds 5 per second along forward, so reaching the maxSpeed of 20 takes about
        // 4 s.
        moveDirection += currentInput.x * Time.deltaTime * transform.forward;

        // This clamps the whole vector, vertical part included.
        moveDirection = Vector3.ClampMagnitude(moveDirection, maxSpeed);
    }
    

    private void HandleJump()
    {
        if (Input.GetButton("Jump"))
        {
            // Holding Jump climbs at 2×jumpForce per second, capped at jumpForce. The 0 lower
            // bound means a fall is cancelled at once, so y = -3 becomes 0.
            moveDirection.y += jumpForce * (Time.deltaTime*2);
            moveDirection.y = Mathf.Clamp(moveDirection.y, 0, jumpForce);
        }
        else
        {
            // Gravity doubles while still rising, so climbs end quickly; the fall is capped at
            // -2×gravity, which is -10 with the defaults.
            moveDirection.y += -gravity * Time.deltaTime*(moveDirection.y>0?2:1);
            moveDirection.y = Mathf.Clamp(moveDirection.y, -gravity*2, jumpForce);
        }


        if (transform.position.y <0.05f)
        {
            // Clamp with min 0 and max y leaves a positive y as it is and turns a negative y into
            // 0, so the character can't sink below ground level.
            moveDirection.y = Mathf.Clamp(moveDirection.y,0f,moveDirection.y);
        }
    }

    private void HandleLook()
    {
        // Mouse X only turns the character; there is no pitch.
        float myYRotation = Input.GetAxis("Mouse X")*lookSensitivity;
        Vector3 rot = transform.rotation.eulerAngles;
        rot.y +=myYRotation;
        
        transform.rotation = Quaternion.Euler(rot);
        
        // Horizontal speed keeps its size but is pointed along the flattened new forward, so
        // turning steers the current momentum.
        float verticalSpeed = moveDirection.y;
        float horizontalSpeed = new Vector2(moveDirection.x,moveDirection.z).magnitude;
        moveDirection = horizontalSpeed*new Vector3(transform.forward.x,0,transform.forward.z);
        moveDirection.y = verticalSpeed;
    }


}

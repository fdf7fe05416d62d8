/*
 * Moves a character directly with Rigidbody.Move instead of forces. Each frame while CanMove is
 * true, it updates vertical speed from jump and gravity, turns the body and a Cinemachine FreeLook
 * camera from the Horizontal axis, sets horizontal speed from the Vertical axis, and moves by
 * moveDirection × deltaTime. Roll and nose-down pitch are tweened toward their targets every
 * frame. CanMove can only be set inside the class.
 */
using DG.Tweening;
using UnityEngine;
using Cinemachine;

public class PlayerMovementController : MonoBehaviour
{
    public bool CanMove { get; private set; } = true;
    
    [Header("Movement Parameters")]
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float turnSpeed = 5f;
    [SerializeField] private float gravity = 10f;
    [SerializeField] private float jumpForce = 5f;

    [Header("Look Parameters")]
    [SerializeField] private CinemachineFreeLook virtualCamera;
    [SerializeField, Range(1, 10)] private float lookSensitivity = 2f;
    [SerializeField, Range(1, 120)] private float lookClamp = 85f;

    private Camera playerCamera;
    private Rigidbody rb;
    private Vector3 moveDirection;
    private Vector2 currentInput;
    private Vector3 moveDirectionWhenJump;


    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        playerCamera = GetComponentInChildren<Camera>();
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
        }
    }

    private void HandleRotation()
    {
        float turnValue = Input.GetAxisRaw("Horizontal");
        // turnSpeed is degrees per second of yaw, so full input turns 5° per second with the
        // default.
        Vector2 myRotation = new Vector2(0, Time.deltaTime * turnSpeed * turnValue);
        
        
        var rot = transform.rotation.eulerAngles; 
        // Roll target is -45° per unit of input; DOKill stops the previous frame's tween before
        // starting a new 0.6 s one.
        rot.z = -45*turnValue;
        transform.DOKill();
        transform.DORotate( rot, .6f);
        
        
        if (myRotation != Vector2.zero)
        {
            transform.eulerAngles += new Vector3(0, myRotation.y, 0);
        }
        // The camera orbit is moved by a tenth of the body's yaw step.
        virtualCamera.m_XAxis.Value += myRotation.y / 10;
        
    }

    private void HandleMovement()
    {
        // Horizontal speed is replaced every frame rather than built up, so the character stops as
        // soon as the key is released.
        currentInput = new Vector2( moveSpeed * Input.GetAxisRaw("Vertical"), 0f);
        Vector3 forwardMove = transform.TransformDirection(Vector3.forward) * currentInput.x;
         
        moveDirection.x = forwardMove.x;
        moveDirection.z = forwardMove.z;
        
        var vec = new Vector2(moveDirection.x,moveDirection.z);
        // Limits horizontal speed to moveSpeed; a zero vector stays zero because its normalized
        // form is zero.
        vec = vec.normalized*Mathf.Clamp(vec.magnitude,0,moveSpeed);
            moveDirection.x = vec.x;
            moveDirection.z = vec.y;
        
        Debug.Log(moveDirection);

        if (moveDirection != Vector3.zero)
        {
            // The move is skipped only when all three components are zero, so falling alone still
            // moves the body.
            rb.Move(transform.position+moveDirection*Time.deltaTime,transform.rotation);
        }
        

        // Falling faster than 0.1 tips the nose down 45°; otherwise pitch eases back to level.
        if (moveDirection.y<-0.1f)
        {
            var rot = transform.rotation.eulerAngles; 
            rot.x = 45;
            transform.DORotate( rot, .6f);
        }
        else
        {
            var rot = transform.rotation.eulerAngles; 
            rot.x = 0;
            transform.DORotate( rot, .6f);
        }
            
        
    }

    private void HandleJump()
    {
        // Gravity acts only above a height of 0.05, and vertical speed stays within [-gravity,
        // jumpForce], which is [-10, 5] with the defaults.
        if (transform.position.y > 0.05f)
        {
            moveDirection.y -= gravity * Time.deltaTime;
            moveDirection.y = Mathf.Clamp(moveDirection.y,-gravity,jumpForce);
        }

        if (Input.GetButton("Jump"))
        {
            moveDirectionWhenJump = moveDirection;
            
            // While falling, an extra 2×jumpForce per second brakes the descent.
            if (moveDirection.y<0)
            {
                moveDirection.y += 2*jumpForce * Time.deltaTime;
            }
            moveDirection.y += jumpForce*Time.deltaTime;
            // Adding gravity cancels the gravity taken off above, so holding Jump in the air nets
            // +5 per second, or +15 while falling. Example with dt 0.02 and y = -4: gravity gives
            // -4.2, braking gives -4.0, then +0.1 and +0.2 give -3.7.
            moveDirection.y += gravity*Time.deltaTime;
            moveDirection.y = Mathf.Clamp(moveDirection.y, -gravity, jumpForce);
        }
        else if (moveDirection.y>0)
        {
            // Releasing Jump while rising takes off three more times gravity, which cuts the climb
            // short.
            moveDirection.y -= gravity * 3 * Time.deltaTime;
            
        }
    }

    private void HandleLook()
    {

    }
}

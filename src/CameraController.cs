/*
 * Orbits a single camera around a target found by the "Respawn" tag, steering it from tilt or
 * joystick axes and zooming it with pinch gestures. Start caches the Camera, then InitGamePlay
 * places the camera at the target plus StartOffset and stores that point as startPos, which every
 * later rotation is applied to. While cameraFix is false, Update turns axis input into pitch and
 * yaw angles, and SetRotation eases the position toward startPos rotated about the world origin,
 * then aims at the target. Zoom events, subscribed only while the component is enabled, change FOV
 * through SetFOV, which clamps the value the camera receives to minFOV..maxFOV.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Random = UnityEngine.Random;

public class CameraController : MonoBehaviour
{
    [Range(-2.0f, 2.0f)]
    [SerializeField] private float CamTargetPosOffsetX;
    [Range(-2.0f, 2.0f)]
    [SerializeField] private float CamTargetPosOffsetY;

    /// <summary>
    /// Last requested field of view; each zoom step starts from this value, not from the camera's
    /// own fieldOfView.
    /// </summary>
    [Range(30.0f, 65.0f)]
    [SerializeField] private float FOV = 50.0f;

    /// <summary>
    /// Yaw in degrees passed to SetRotation; Update overwrites it every frame from input scaled by
    /// RangeX, so the Range attribute only limits editing in the inspector.
    /// </summary>
    [Range(-25, 25)]
    [SerializeField] private float cameraAngleX;

    /// <summary>
    /// Pitch in degrees; Update clamps it to -30..20, which differs from the inspector's -25..25
    /// slider.
    /// </summary>
    [Range(-25, 25)]
    [SerializeField] private float cameraAngleY;

    public Transform CameraTarget;

    /// <summary>
    /// Camera position relative to the target at start; the default puts it one unit above and one
    /// unit behind.
    /// </summary>
    public Vector3 StartOffset = new Vector3(0, 1, -1);
    public Vector2 DefaultCameraAngles = new Vector2(0, 0);
    /// <summary>
    /// Degrees reached at full axis deflection: an axis value of 0.5 with RangeX 25 gives 12.5
    /// degrees of yaw.
    /// </summary>
    public float RangeX = 25.0f;
    public float RangeY = 25.0f;
    /// <summary>
    /// Fraction of the remaining distance closed per second in SetRotation; at 2 and 60 fps, each
    /// frame closes about 3.3 percent of the gap.
    /// </summary>
    public float LerpSpeed = 2.0f;

    public float minFOV = 30f;
    public float maxFOV = 65f;

    public float swipeSpeed = 0.2f;

    /// <summary>
    /// While true, Update stops steering and the camera keeps its last position; CameraFixPosition
    /// toggles it.
    /// </summary>
    public bool cameraFix;
    public bool useGyro;

    /// <summary>
    /// SetRotation always rotates this fixed point rather than the current position, so the same
    /// angles always lead to the same goal position.
    /// </summary>
    private Vector3 startPos;

    private  Camera cam;

    /// <summary>
    /// Awake keeps the first instance here and destroys the whole game object of any later one.
    /// </summary>
    public static CameraController instance;

    private Quaternion currentRotation = Quaternion.identity;
    private Vector3 defCamTargetPos;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Debug.Log(this + "- Destoyed, another instance is running");
            Destroy(gameObject);
        }
    }


    void OnEnable()
    {
        // Paired with the removal in OnDisable so a disabled camera gets no zoom callbacks;
        // removing a freshly built delegate works because delegates compare equal by target and
        // method.
        EasyGesture.onZoom += new EasyGesture.Zoom(EasyGesture_onZoom);
    }

    /// <summary>
    /// Moves the target along the swipe direction in its local axes; with swipeSpeed 0.2, speed 100
    /// and a 1/60 s frame, the step is about 0.33 units. Any other gesture leaves temp at zero, so
    /// nothing moves.
    /// </summary>
    private void EasyGesture_onSwipe(EasyGesture.Gesture dir, float speed)
    {
      
        speed = speed * swipeSpeed;
        Vector3 temp = Vector3.zero;
        
        switch(dir)
        {
            case EasyGesture.Gesture.DOWN:
                temp = Vector3.down * speed * Time.deltaTime;
                break;
            case EasyGesture.Gesture.UP:
                temp = Vector3.up * speed * Time.deltaTime;
                break;
            case EasyGesture.Gesture.LEFT:
                 temp = Vector3.left * speed * Time.deltaTime;
                 break;
            case EasyGesture.Gesture.RIGHT:
                 temp = Vector3.right * speed * Time.deltaTime;
                 break;
        }
        CameraTarget.Translate(temp);
    }

    void OnDisable()
    {
        EasyGesture.onZoom -= new EasyGesture.Zoom(EasyGesture_onZoom);
    }

    /// <summary>
    /// Switches off this script and the Camera, AudioListener and GUILayer on the same object
    /// without destroying it; all three components must be present.
    /// </summary>
    public void Kill()
    {
        enabled = false;
        GetComponent<Camera>().enabled = false;
        GetComponent<AudioListener>().enabled = false;
        GetComponent<GUILayer>().enabled = false;
    }

    private void Start()
    {
        cam = GetComponent<Camera>();
        InitGamePlay();
        // Reads CameraTarget, which InitGamePlay has just assigned, so this line must stay after
        // that call.
        defCamTargetPos = CameraTarget.position;
	}

    /// <summary>
    /// ReleaseCamera sets the pitch to -25 and clears cameraFix before its first yield, so both
    /// take effect during this same call.
    /// </summary>
    void InitCamPosition()
    {
        cameraFix = true;
        StartCoroutine(ReleaseCamera());
    }

    IEnumerator ReleaseCamera()
    {
        cameraAngleY = -25;
        cameraFix = false;
        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// ZoomIN lowers FOV and ZoomOUT raises it by value * speed/2 * deltaTime; for example, value
    /// 1, speed 20 and deltaTime 0.02 give 0.2, so FOV 50 becomes 49.8 on ZoomIN.
    /// </summary>
    private void EasyGesture_onZoom(EasyGesture.Gesture dir, float value, float speed)
    {
        float t = FOV;

        switch (dir)
        {
            case EasyGesture.Gesture.ZoomIN:
                SetFOV(Mathf.Clamp(t - (value * (speed * 0.5f) * Time.deltaTime), minFOV, maxFOV));
                break;
            case EasyGesture.Gesture.ZoomOUT:
                SetFOV(Mathf.Clamp(t + (value * (speed * 0.5f) * Time.deltaTime), minFOV, maxFOV));
                break;

        }
    }


    /// <summary>
    /// Requires an active object tagged Respawn; FindGameObjectWithTag returns null when none
    /// exists, and reading .transform then throws.
    /// </summary>
    public  void InitGamePlay()
    {
        CameraTarget = GameObject.FindGameObjectWithTag("Respawn").transform;      
        transform.position = CameraTarget.position + StartOffset;
        startPos = transform.position;

        InitCamPosition();

    }

    private void OnGUI()
    {
    }

    private void Update()
    {
        if (cameraFix == false)
        {
            if (useGyro)
            {
                // Axes run from -1 to 1 and are scaled to degrees; horizontal input is negated, so
                // a positive horizontal value gives a negative yaw.
                cameraAngleX = -CrossPlatformInputManager.GetAxis("Horizontal_Tilt") * RangeX;
                cameraAngleY = CrossPlatformInputManager.GetAxis("Vertical_Tilt") * RangeY;
                
            }
            else
            {
                cameraAngleX = -CrossPlatformInputManager.GetAxis("Horizontal_Joy") * RangeX;
                cameraAngleY = CrossPlatformInputManager.GetAxis("Vertical_Joy") * RangeY;
            }
            // With RangeY 25, full upward deflection would give 25 degrees, which is cut to 20
            // here.
            cameraAngleY = Mathf.Clamp(cameraAngleY, -30 , 20);
            SetRotation(Quaternion.Euler(cameraAngleY, cameraAngleX, 0));
        }


    }

    /// <summary>
    /// Lerp with frame time makes the camera approach the rotated startPos gradually instead of
    /// jumping to it; LookAt then re-aims at the target each frame.
    /// </summary>
    public void SetRotation(Quaternion rot)
    {
        transform.position = Vector3.Lerp(transform.position, rot * startPos, Time.deltaTime * LerpSpeed);
        transform.LookAt(CameraTarget);
    }

    public void CenterView()
    {
        currentRotation = Quaternion.Euler(DefaultCameraAngles.x, DefaultCameraAngles.y, 0);
    }

    /// <summary>
    /// FOV keeps the value as passed, while the camera gets it clamped, so a direct call with 80
    /// stores 80 but shows maxFOV.
    /// </summary>
    public void SetFOV(float fov)
    {
        FOV = fov;       
        cam.fieldOfView = Mathf.Clamp(FOV, minFOV, maxFOV);
        
    }

    /// <summary>
    /// Flips cameraFix; once it is set, Update leaves the camera alone until the next call.
    /// </summary>
    public void CameraFixPosition()
    {
        if (cameraFix == false)
        {
            cameraFix = true;
        }
        else
        {
            cameraFix = false;
        }

    }
}

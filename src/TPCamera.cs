/*
 * Drives a third-person camera around the follow transform. Each LateUpdate, while canUpdate is
 * set, it places a goal distanceAwayFree from characterOffset along the current camera-to-target
 * line. A horizontal mouse drag can orbit that goal around follow.up, and linecasts against mask
 * move it when geometry blocks the view. RotateCam then fixes its height at MaxUpY above the
 * target, the camera smooth-damps toward it and turns to face the target. The Set presets swap
 * distances and damping, InitCam snaps into place, and the reset coroutines tween there with
 * canUpdate off.
 */
using System;
using UnityEngine;
using System.Collections;

public class TPCamera : MonoBehaviour
{
    Vector3 targetPosition;
    public Camera cam;

    public Transform follow;
    public LayerMask mask;
    [SerializeField]
    private float distanceAway, distanceUp;
    [SerializeField]
    private float distanceUpMax = 3;
    private float distanceUpConst;
    [SerializeField]
    private float rightStickThreshold = 0.1f;
    [SerializeField]
    private float firstPersonLookSpeed = 3;
    [SerializeField]
    private const float freeRotationDegreePerSecond = -3;
    public Vector3 characterOffset;
    private Vector3 velocityCamSmooth = Vector3.zero;
    public float camSmoothDampTime = 0.1f;
    private Vector3 characterOffset2;
    private float distanceAwayFree;
    public Vector3 RigToGoalDirection { get { return Vector3.Normalize(characterOffset - transform.position); } }
    private float lookWeight;
    private Vector3 savedRigToGoal;
    private bool canUpdate;
    public bool isPlayer;
    public bool dontUp;
    public float MaxUpY = 3;
    [HideInInspector]
    public Transform newLook;
    private float lastY;
    public bool dontAjustUp;
    private float rotationUpY;
    private float valueAjustYRot;
    private bool isHittingRot;
    private Transform tempLookP;
    [HideInInspector]
    public bool isInIntro;
    [HideInInspector]
    public bool isCompensate;
    private bool isPlayerRot;
    public bool lvl3;
    private Vector2 currentPosition, lastPosition;
    private bool isInArea;

    void Start()
    {
        // A scratch transform. LateUpdate runs LookAt on it and blends the result into the player
        // camera's rotation, and SmoothPosition keeps it at the camera's position.
        tempLookP = new GameObject("Temp look Cam TP").transform;
        if (!cam)
        {
            cam = GetComponentInChildren<Camera>();
        }
        //Set up references and default values
        distanceUpConst = distanceUp;
        characterOffset = follow.position + new Vector3(0, distanceUp, 0);
        distanceAwayFree = distanceAway;
        savedRigToGoal = RigToGoalDirection;
        savedRigToGoal.y = 0;
        rotationUpY = follow.position.y + 3;
        InitCam();
    }

    /// <summary>
    /// Each preset also copies distanceUp into distanceUpConst and distanceAway into
    /// distanceAwayFree. The goal distance and the wall-height blend read those copies, not the raw
    /// fields.
    /// </summary>
    public void SetInFight() {
        MaxUpY = 2;
        distanceUp = 1;
        distanceUpConst = distanceUp;
        distanceAway = 2f;
        distanceAwayFree = distanceAway;
        camSmoothDampTime = 0.5f;
    }

    public void SetInNoFight()
    {
        MaxUpY = 1;
        distanceUp = 0.5f;
        distanceUpConst = distanceUp;
        distanceAway = 1f;
        distanceAwayFree = distanceAway;
        camSmoothDampTime = 0.3f;
    }

    public void SetInFightB()
    {
        MaxUpY = 5f;
        distanceUp = 3f;
        distanceUpConst = distanceUp;
        distanceAway = 7f;
        distanceAwayFree = distanceAway;
        camSmoothDampTime = 0.3f;
    }

    public void SetFightL() {
        MaxUpY = 2f;
        distanceUp = 1f;
        distanceUpConst = distanceUp;
        distanceAway = 2.5f;
        distanceAwayFree = distanceAway;
        camSmoothDampTime = 0.4f;
    }

    public void SetNoFightL()
    {
        MaxUpY = 1.5f;
        distanceUp = 0.5f;
        distanceUpConst = distanceUp;
        distanceAway = 2f;
        distanceAwayFree = distanceAway;
        camSmoothDampTime = 0.4f;
    }

    /// <summary>
    /// Places the camera distanceUp above the target and distanceAwayFree behind it, with the
    /// target's rotation.
    /// </summary>
    public void InitCam()
    {
        canUpdate = false;
        
        Vector3 originPos = follow.position + new Vector3(0, distanceUp, 0);
        originPos -= follow.forward * distanceAwayFree;
        
        transform.position = originPos;
        transform.rotation = follow.rotation;

        rotationUpY = follow.position.y + 3;
        canUpdate = true;
    }

    public void WrapperResetCam()
    {
        StartCoroutine(ResetCam());
    }

    /// <summary>
    /// Tweens to the same pose as InitCam over 0.3 seconds. canUpdate stays false until the tweens
    /// end, or LateUpdate would overwrite the tweened position every frame.
    /// </summary>
    IEnumerator ResetCam()
    {
        canUpdate = false;

        Vector3 originPos = follow.position + new Vector3(0, distanceUp, 0);
        originPos -= follow.forward * distanceAwayFree;


        StartCoroutine(SmoothPos(transform.position, originPos, 0.3f, transform));
        StartCoroutine(SmoothRot(transform.rotation, follow.rotation, 0.3f, transform));

        rotationUpY = follow.position.y + 3;

        yield return new WaitForSeconds(0.3f);
        canUpdate = true;
    }

    public void WrapperResetCamInit()
    {
        StartCoroutine(ResetCamInit());
    }

    /// <summary>
    /// Same as ResetCam, except that rotationUpY is left as it was.
    /// </summary>
    IEnumerator ResetCamInit()
    {
        canUpdate = false;

        Vector3 originPos = follow.position + new Vector3(0, distanceUp, 0);
        originPos -= follow.forward * distanceAwayFree;


        StartCoroutine(SmoothPos(transform.position, originPos, 0.3f, transform));
        StartCoroutine(SmoothRot(transform.rotation, follow.rotation, 0.3f, transform));

        yield return new WaitForSeconds(0.3f);
        canUpdate = true;
    }

    /// <summary>
    /// Stores the current direction to the target. LateUpdate recomputes savedRigToGoal every
    /// frame, so this value lasts only until the next update.
    /// </summary>
    public void InitRig()
    {
        savedRigToGoal = RigToGoalDirection;
    }

    /// <summary>
    /// Horizontal drags orbit the camera only while this is true and isInIntro is false.
    /// </summary>
    public void SetInArea(bool a) {
        isInArea = a;
    }

	void LateUpdate () {
        if (!canUpdate)
        {
            return;
        }

        float xRot = 0.0f;

        if (isInArea && !isInIntro) {
            // The press frame only records the position, so the first drag frame measures from it
            // and the camera does not jump.
            if (Input.GetMouseButtonDown(0)) {
                currentPosition = Input.mousePosition;
                lastPosition = Input.mousePosition;
            } else if (Input.GetMouseButton(0)) {
                currentPosition = Input.mousePosition;
                xRot = (currentPosition - lastPosition).x;
                lastPosition = currentPosition;
            }
        }

        // Clamps the per-frame pixel drag to [-1, 1]. A 25-pixel drag therefore turns the camera
        // as far as a 1-pixel drag.
        if (xRot > 1.0f)
        {
            xRot = 1.0f;
        }
        else if (xRot < -1.0f)
        {
            xRot = -1.0f;
        }

        float yRot = 0.0f;
        // The horizontal drag orbits the camera around the target.
        float zRot = xRot;

        //void camera moving
        characterOffset = follow.position + distanceUp * follow.up;
        // The point the camera looks at. For the player it sits one unit lower along follow.up,
        // unless dontAjustUp is set.
        Vector3 objectPos = characterOffset;
        if (isPlayer && !dontAjustUp)
        {
            objectPos -= follow.up * 1;
        }

        targetPosition = Vector3.zero;
        lookWeight = Mathf.Lerp(lookWeight, 0.0f, Time.deltaTime * firstPersonLookSpeed);
        Vector3 rigToGoal = characterOffset - transform.position;
        rigToGoal.y = 0;
        Debug.DrawRay(transform.position, rigToGoal, Color.red);

        if (zRot != 0 || yRot != 0)
        {
            savedRigToGoal = RigToGoalDirection;
        }
        else
        {
            savedRigToGoal = RigToGoalDirection;
        }


        if (zRot != 0 || yRot != 0)
        {
            // Tells CompensateForWalls not to shift the goal sideways while the user is orbiting.
            isPlayerRot = true;
            // Turns by -3 times the clamped drag once it passes rightStickThreshold, so a
            // rightward drag of at least one pixel turns -3 degrees.
            transform.RotateAround(characterOffset, follow.up, freeRotationDegreePerSecond * (Mathf.Abs(zRot) > rightStickThreshold ? zRot : 0));
        }
        else
        {
            isPlayerRot = false;
        }

        if (targetPosition == Vector3.zero)
        {
            // The goal lies on the line from the camera through characterOffset, distanceAwayFree
            // short of it, so the camera keeps its bearing and only corrects its distance.
            targetPosition = characterOffset - savedRigToGoal * distanceAwayFree;
        }

        // Walls are handled first and RotateCam second, so RotateCam sets the final height and
        // replaces any y chosen in CompensateForWalls.
        CompensateForWalls(characterOffset, ref targetPosition);
        RotateCam(ref targetPosition, yRot);
        SmoothPosition(transform.position, targetPosition);

        // The player camera eases toward the look rotation at a rate of 10 per second through the
        // scratch transform. Other targets snap with LookAt.
        if (isPlayer)
        {
            tempLookP.rotation = transform.rotation;
            tempLookP.LookAt(objectPos);
            transform.rotation = Quaternion.Lerp(transform.rotation, tempLookP.rotation, Time.deltaTime * 10.0f);
        }
        else
        {
            transform.LookAt(objectPos);
        }
    }

    /// <summary>
    /// Orbits 5 degrees around the target when the camera is more than 0.1 units to either side
    /// along the target's local x.
    /// </summary>
    void ResetRotate() {
        Vector3 myPoint = follow.InverseTransformPoint(transform.position);
        if (myPoint.x > 0.1f)
        {
            transform.RotateAround(characterOffset, follow.up, 5);
        }
        else if (myPoint.x < -0.1f)
        {
            transform.RotateAround(characterOffset, follow.up, -5);
        }
    }

    /// <summary>
    /// Sets the camera height above the followed target.
    /// </summary>
    /// <param name="toTarget">Destination to which the camera should move</param>
    /// <param name="yRot">Vertical amount of movement</param>
    void RotateCam(ref Vector3 toTarget, float yRot)
    {
        // The height is absolute: a target at y 2 with MaxUpY 3 puts the goal at y 5. rotationUpY
        // keeps this value for the dontUp branches of CompensateForWalls.
        toTarget.y = follow.position.y + MaxUpY;

        rotationUpY = toTarget.y;
    }

    public void WrapperRotateCamExtra()
    {
        StartCoroutine(RotateCamExtra());
    }

    /// <summary>
    /// Orbits 3 degrees per frame for 30 frames, 90 degrees in total at any frame rate.
    /// </summary>
    public IEnumerator RotateCamExtra()
    {
        for (int i = 0; i < 30; i++)
        {
            transform.RotateAround(characterOffset, follow.up, 3);
            yield return 0;
        }
    }

    /// <summary>
    /// Use a smooth dampening function to move the camera from one position to another.
    /// </summary>
    /// <param name="fromPos">Origin position from which the camera will be moved.</param>
    /// <param name="toPos">Destination position to which the camera will be moved.</param>
    void SmoothPosition(Vector3 fromPos, Vector3 toPos)
    {
        // SmoothDamp keeps its velocity in velocityCamSmooth between frames. A larger
        // camSmoothDampTime makes the camera trail further behind.
        transform.position = Vector3.SmoothDamp(fromPos, toPos, ref velocityCamSmooth, camSmoothDampTime);
        tempLookP.position = transform.position;
    }

    /// <summary>
    /// If there's anything between the camera and the designated character, covering him from the camera's view,
    /// move the camera to make sure the character is visible, and never further than where the Raycast hits.
    /// </summary>
    /// <param name="fromObject">Character position</param>
    /// <param name="toTarget">Destination position to where the camera should move</param>
    void CompensateForWalls(Vector3 fromObject, ref Vector3 toTarget)
    {
        // Compensation for walls and object between the pivot point and the camera.
        bool isInLeft = false, isInRight = false;
        RaycastHit rightS;
        rightS = new RaycastHit();
        RaycastHit leftS;
        leftS = new RaycastHit();

        // The two probes sit half a unit to either side of the goal along the camera's right axis.
        Vector3 _leftOriPos = toTarget + -transform.right * 0.5f;
        Vector3 _rightOriPos = toTarget + transform.right * 0.5f;

        if (Physics.Linecast(fromObject, _leftOriPos, out leftS, mask))
        {
            Debug.DrawRay(leftS.point, leftS.normal, Color.red);
            isInLeft = true;
        }

        if (Physics.Linecast(fromObject, _rightOriPos, out rightS, mask))
        {
            Debug.DrawRay(rightS.point, rightS.normal, Color.red);
            isInRight = true;
        }

        // When both probes hit, the goal moves to where the center line hits, then 0.7 units along
        // the camera's forward. If the center line is clear, the goal is left unchanged.
        if (isInRight && isInLeft)
        {
            RaycastHit s;
            s = new RaycastHit();
            if (Physics.Linecast(fromObject, toTarget, out s, mask))
            {
                Debug.DrawRay(s.point, s.normal, Color.red);
                toTarget = s.point;
                toTarget = toTarget + transform.forward * 0.7f;

                if (!dontUp)
                {
                    // The closer the camera is pushed in, the higher it is lifted. With
                    // distanceUpMax 3, distanceUpConst 1 and distanceAway 2, a distance of 0.5
                    // gives proportion 0.25, tempUp 2.5 and a lift of 1.5. Lerp clamps the
                    // proportion, so there is no lift at or beyond distanceAway.
                    float dist = Vector3.Distance(fromObject, toTarget);
                    float proportion = dist / distanceAway;
                    float tempUp = Mathf.Lerp(distanceUpMax, distanceUpConst, proportion);
                    toTarget = toTarget + (follow.up * (tempUp - distanceUpConst));
                }
                else
                {
                    toTarget.y = rotationUpY;
                }
            }
        }
        else if (isInRight)
        {
            // Only the right probe hit, so the goal moves 1.5 units to the camera's left unless
            // the user is orbiting.
            if (!isPlayerRot)
            {
                toTarget = toTarget + transform.right * -1.5f;
            }

            if (dontUp)
            {
                toTarget.y = rotationUpY;
            }
        }
        else if (isInLeft)
        {
            // The mirror case: only the left probe hit, so the goal moves 1.5 units right.
            if (!isPlayerRot)
            {
                toTarget = toTarget + transform.right * 1.5f;
            }

            if (dontUp)
            {
                toTarget.y = rotationUpY;
            }
        }
    }

    public IEnumerator SmoothPos(Vector3 startpos, Vector3 endpos, float seconds, Transform trans)
    {
        float t = 0;

        // t grows by deltaTime/seconds before each step, so the last frame has t above 1.
        // SmoothStep clamps it, and the transform ends exactly at endpos.
        while (t <= 1.0)
        {
            t += Time.deltaTime / seconds;

            trans.position = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
            yield return 0;
        }
    }

    public IEnumerator SmoothRot(Quaternion startpos, Quaternion endpos, float seconds, Transform trans)
    {
        float t = 0;

        // Same timing as SmoothPos, using Quaternion.Lerp for rotation.
        while (t <= 1.0)
        {
            t += Time.deltaTime / seconds;

            trans.rotation = Quaternion.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
            yield return 0;
        }
    }
}

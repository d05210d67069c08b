/*
 * Drives an orbit camera over a game board: this component's transform is a pivot that moves over
 * the ground, and the child camera sits at a local offset from it. Gesture and mouse-wheel events
 * only set orbit and zoom speeds or pan the pivot directly. Update applies those speeds and lets
 * them decay, and LateUpdate keeps the pivot inside a small square. HOTween tweens handle reset,
 * centring on units and target views, and the busy flag blocks input until the main tween
 * finishes. StartCamera must run once the board can report unit cluster density.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class GameCamera : MonoBehaviour
{
    [Header("Speed Modifiers")]
    public float rotXSpeedModifier = .25f; //Higher equals faster rotation
    public float rotYSpeedModifier = 2.5f; //Higher equals faster rotation
    public float zoomSpeedModifier = 55.0f; //Higher equals faster Zooming - also effects mouse sensitivity

    [Header("Resetting")]
    public float camResetTime = 3f;  //Time taken for the reset command to complete

    [Header("Angle Restraints")]
    public float minRotX = -42; //The lowest x rotation the camera can have when managed by the script
    public float maxRotX = 35; //The highest x rotation the camera can have when managed by the script

    /// <summary>
    /// Orbit and zoom speeds are written by the input handlers and consumed and decayed by Update.
    /// </summary>
    float orbitSpeedX; //x rotation speed
    float orbitSpeedY; //y rotation speed
    float zoomSpeed; //zoom speed
	public float panSpeedModifier = 0.2f; //Higher equals faster panning based on ratio of opposing speed
    /// <summary>
    /// This is refreshed by StartCamera and by GetNewCamPos unless quick is true, and it sets how
    /// far back the camera sits.
    /// </summary>
    float unitClusterDensity; //How clumped the map units are (how close together)
    public Camera myCamera; //Main Camera
    public GameBoard boardData;
    //Reset Values
    public Vector3 resetAnchorCoords; //Camera Position
    public Vector3 resetCameraCoords; //Camera Localposition
    public Quaternion resetRotation; //Rotation
    public float resetFOV; //FOV that camera resets on
    private float resetClusterDensity; //The density at the start of the map
    /// <summary>
    /// Holds the pitch-derived offset last computed by GetNewCamPos.
    /// </summary>
    private float yOffset;

    public bool isSwipe;
    protected bool isDragging;
    /// <summary>
    /// While true, input handlers and Update's motion are ignored; only tween OnComplete callbacks
    /// clear it.
    /// </summary>
    private bool busy;
    private bool justReset;
    Tweener mapPanner;
    Tweener camPanner;
    /// <summary>
    /// Speeds whose magnitude is at or below this snap to zero.
    /// </summary>
    public float cutoff = 0.0001f;

    /// <summary>
    /// The save_ fields hold the view captured by SetCameraTargetStart so SetCameraTargetFinish can
    /// return to it.
    /// </summary>
    private bool is_target_camera = false;
    private Vector3 save_position;
    private Vector3 save_localPosition;
    private float save_pan;

    // Use this for initialization
    void Start()
    {
        // Only the camera's local z is forced to -500 here; x becomes 0 and y is kept.
        myCamera.transform.localPosition = new Vector3(0, myCamera.transform.localPosition.y, -500f); //Moves camera to -500 in the z direction

        orbitSpeedX = 0;
        orbitSpeedY = 0;
        zoomSpeed = 0;
        resetAnchorCoords = transform.position;
        resetRotation = transform.rotation;
        resetCameraCoords = myCamera.transform.localPosition;
        // These captured values are the targets ResetTransform tweens back to.
        resetFOV = myCamera.fieldOfView;
    }

    public void StartCamera()
    {
        unitClusterDensity = boardData.GetUnitClusterDensity();
        resetClusterDensity = unitClusterDensity;

        StartCoroutine(InitCameraResets());
    }

    protected virtual void OnEnable()
    {
        Gesture.onDraggingE += OnDragMap;
        Gesture.onPinchE += OnPinch;
        isDragging = false;
        isSwipe = false;
    }

    void OnDisable()
    {
        Gesture.onDraggingE -= OnDragMap;
        Gesture.onMFDraggingE -= OnDragCamAngle;
        Gesture.onPinchE -= OnPinch;
        Gesture.onRotateE -= OnRotateMap;
        isDragging = true;
    }

    IEnumerator InitCameraResets()
    {
        // After 0.4 seconds the pivot and camera pose are captured again, so the reset targets
        // include any repositioning done in the meantime; the FOV is not recaptured.
        yield return new WaitForSeconds(.4f);

        resetAnchorCoords = transform.position;
        resetRotation = transform.rotation;
        resetCameraCoords = myCamera.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        // While any of these states holds, the speeds are neither applied nor decayed, so motion
        // resumes unchanged afterwards.
        if (SceneMissionScript.Instance.IsSetup || !boardData.gameObject.activeInHierarchy ||
            boardData.m_dialogObject != null && boardData.m_dialogObject.gameObject.activeSelf ||
            SceneMissionScript.Instance.IsPlayingBattle || SceneMissionScript.Instance.m_missionMainUI.Suspend ||
            SceneMissionScript.Instance.m_isViewUnitInfo || !boardData.IsReady || isSwipe)
        {
            return;
        }
        if (!busy && !SceneMissionScript.Instance.m_isConversation)
        {
            float x = transform.rotation.eulerAngles.x;
            float y = transform.rotation.eulerAngles.y;
            // Euler x comes back in 0..360, so 350 becomes -10, which lets the clamp to
            // minRotX..maxRotX work.
            if (x > 180)
                x -= 360;
			// Yaw spin is applied around world up, and pitch is then rebuilt from the clamped
			// value, so roll is always zero.
			Quaternion rotation = Quaternion.Euler(0, y, 0) * Quaternion.Euler(0, orbitSpeedY, 0);
            Quaternion clampedRot = Quaternion.Euler(Mathf.Clamp(x + orbitSpeedX, minRotX, maxRotX), 0, 0);
            transform.rotation = rotation * clampedRot;

            // For example, with zoomSpeed 1000 at deltaTime 0.02, the FOV grows by 0.2 degrees in
            // that frame before being clamped to 32..90.
            myCamera.fieldOfView += Time.deltaTime * zoomSpeed * 0.01f;
            myCamera.fieldOfView = Mathf.Clamp(myCamera.fieldOfView, 32, 90);

            if (isDragging)
            {
				// This overwrites the inspector value, so at FOV 60 panning and spinning scale by
				// 0.08 and a narrower view moves more slowly.
				panSpeedModifier = myCamera.fieldOfView/750;
            }

            // Exponential damping: at deltaTime 0.016 the pitch speed keeps about 79% each frame,
            // while yaw (factor 5) and zoom (factor 4) fade more slowly.
            if (orbitSpeedX > cutoff || orbitSpeedX < -cutoff)
                orbitSpeedX *= (1 - Time.deltaTime * 13);
            else
                orbitSpeedX = 0;

            if (orbitSpeedY > cutoff || orbitSpeedY < -cutoff)
                orbitSpeedY *= (1 - Time.deltaTime * 5);
            else
                orbitSpeedY = 0;

            if (zoomSpeed > cutoff || zoomSpeed < -cutoff)
                zoomSpeed *= (1 - Time.deltaTime * 4);
            else
                zoomSpeed = 0;

            // Dragging counts as over when the three speeds sum to exactly zero, as after each has
            // snapped to zero.
            if (orbitSpeedX + orbitSpeedY + zoomSpeed == 0)
                isDragging = false;

            //Desktop's mousewheel for zoom
            zoomSpeed -= Input.GetAxis("Mouse ScrollWheel") * 500 * zoomSpeedModifier;
        }
    }

    void LateUpdate()
    {
        //Limit movement to within the cage bounds (keeps camera from straying too far off map)
        Vector3 limits = transform.position;
        // The pivot is held to -1..1 on x and z and its height is left alone, so (1.5, 0, -3)
        // becomes (1, 0, -1); this also limits where tweens can move it.
        if (limits.x > 1f)
            limits.x = 1f;
        else if (limits.x < -1f)
            limits.x = -1f;
        if (limits.z > 1f)
            limits.z = 1f;
        else if (limits.z < -1f)
            limits.z = -1f;
        transform.position = limits;
    }

    #region Camera Control
    /// <summary>
    /// OnDragMap forwards a mouse drag with index 1 here.
    /// </summary>
    void OnDragCamAngle(DragInfo dragInfo)
    {
        if(SceneMissionScript.Instance.m_isConversation)
        {
            return;
        }
        if (!busy)
        {
            if (!SceneMissionScript.Instance.m_missionMainUI.IsActiveArea)
                return;

            isDragging = true;
            if (dragInfo.isMouse)
            {
                // A mostly horizontal mouse drag becomes a yaw spin: delta.x 40 gives a rotate
                // magnitude of 5.
                if(Mathf.Abs(dragInfo.delta.x) > Mathf.Abs(dragInfo.delta.y))
                {
                    RotateInfo c = new RotateInfo(dragInfo.delta.x / 8 , new Vector2(Camera.main.pixelWidth - dragInfo.pos.x, dragInfo.pos.y), new Vector2(dragInfo.pos.x, Camera.main.pixelHeight - dragInfo.pos.y));
                    OnRotateMap(c);
                    return;
                }
            }
            // Pitch speed is replaced rather than added, so delta.y 20 sets it to -5.
            orbitSpeedX = -dragInfo.delta.y * rotXSpeedModifier;
        }
    }

    /// <summary>
    /// Echo rotateInfo over to camera.
    /// </summary>
    /// <param name="rotateInfo"></param>
    void OnRotateMap(RotateInfo rotateInfo)
    {
        if (SceneMissionScript.Instance.m_isConversation)
        {
            return;
        }
        if (!busy)
        {
            isDragging = true;
            // A spin in the same direction as the current one, or from rest, is doubled: magnitude
            // 5 becomes 10, and with modifiers 2.5 and 0.08 orbitSpeedY drops by 2.
            if (orbitSpeedY == 0 || Mathf.Sign(rotateInfo.magnitude) == Mathf.Sign(orbitSpeedY))
                rotateInfo.magnitude *= 2;
            orbitSpeedY -= rotateInfo.magnitude * rotYSpeedModifier * panSpeedModifier;
        }
    }

    void OnPinch(PinchInfo pinfo)
    {
        if (SceneMissionScript.Instance.m_isConversation)
        {
            return;
        }
        if (!busy)
        {
            // Pinch adds to zoom speed, so consecutive pinches build up and then decay in Update.
            zoomSpeed += pinfo.magnitude * zoomSpeedModifier;
        }
    }

    void OnDragMap(DragInfo dragInfo)
    {
        if (SceneMissionScript.Instance.m_isConversation ||
            SceneMissionScript.Instance.m_missionMainUI.Suspend ||
            SceneMissionScript.Instance.IsPlayingBattle ||
            SceneMissionScript.Instance.m_isViewUnitInfo ||
            (boardData.m_dialogObject != null && boardData.m_dialogObject.gameObject.activeSelf) ||
            isSwipe)
        {
            return;
        }
        if (!busy)
        {
            if (!SceneMissionScript.Instance.m_missionMainUI.IsActiveArea)
                return;

            isDragging = true;

            if (dragInfo.isMouse && dragInfo.index == 1)
            {
                OnDragCamAngle(dragInfo);
            }
            else
            {
                // Yaw-only rotation keeps panning on the ground plane whatever the pitch.
                Quaternion upRot = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
                // Translate works in local space by default, so the world-space direction is
                // converted first; negating the delta moves the map with the finger.
                Vector3 moveUp = transform.InverseTransformDirection(upRot * Vector3.forward * -dragInfo.delta.y);
                Vector3 moveRight = transform.InverseTransformDirection(upRot * Vector3.right * -dragInfo.delta.x);

                transform.Translate(moveUp * panSpeedModifier * Time.deltaTime);
                transform.Translate(moveRight * panSpeedModifier * Time.deltaTime);
            }

        }
    }

    public void ResetTransform()
    {
        if (!busy)
        {
            // busy stays set until the position tween completes; all four tweens share
            // camResetTime.
            busy = true;
            justReset = true;
			HOTween.To(transform, camResetTime, new TweenParms().Prop("position", resetAnchorCoords).Ease(EaseType.EaseOutCirc).OnComplete((TweenEvent x) =>
			{
				busy = false;
			}));
			HOTween.To(transform, camResetTime, "rotation", resetRotation, false, EaseType.EaseOutCirc, 0f);
			HOTween.To(myCamera, camResetTime, "fieldOfView", resetFOV, false, EaseType.EaseOutCirc, 0f);
			camPanner = HOTween.To(myCamera.transform, camResetTime, "localPosition", GetNewCamPos(false, true), false, EaseType.EaseOutCirc, 0f);

            // Speeds are cleared so leftover momentum does not carry on after the tweens end.
            zoomSpeed = 0;
            orbitSpeedX = 0;
            orbitSpeedY = 0;
            isDragging = false;
        }
    }

    public void PanToAction() //center on units
    {
        // This sets busy without checking it, unlike ResetTransform.
        busy = true;
        Vector2 avgPos = boardData.GetAverageUnitPositionXZ();
        // Storing the unit centre here makes later resets return to it.
        resetAnchorCoords = new Vector3(avgPos.x, 0, avgPos.y);
        mapPanner = HOTween.To(transform, camResetTime, new TweenParms().Prop("position", new Vector3(avgPos.x, 0, avgPos.y)).OnComplete((TweenEvent x) => { busy = false; }));
        // The camera offset tween takes 90% of the pivot's time, so it settles first.
        camPanner = HOTween.To(myCamera.transform, camResetTime * .9f, "localPosition", GetNewCamPos(false, false), false, EaseType.EaseOutCirc, 0);
    }

    public Vector3 GetNewCamPos(bool quick, bool reset)
    {
        // A quick call reuses the last measured density instead of asking the board again.
        if (!quick)
            unitClusterDensity = boardData.GetUnitClusterDensity();
        float fov = resetFOV;

        if (reset)
        {
            // Pitches above 45 are negative angles stored as 318..360, so 330 gives yOffset 30,
            // while 20 gives -20.
            if (resetRotation.eulerAngles.x > 45)
                yOffset = Mathf.Abs(-resetRotation.eulerAngles.x + 360);
            else
                yOffset = -resetRotation.eulerAngles.x;
        }
        else
        {
            if (transform.rotation.eulerAngles.x > 45)
                yOffset = Mathf.Abs(-transform.rotation.eulerAngles.x + 360);
            else
                yOffset = -transform.rotation.eulerAngles.x;

            fov = myCamera.fieldOfView;
        }

        // For example, yOffset 30, FOV 60 and density 40 add 15+60 to y and 15+30+50 to z, so
        // sparser units push the camera farther back.
        return new Vector3(resetCameraCoords.x,
            resetCameraCoords.y + (Mathf.Pow(yOffset, 2.0f) / fov) + (yOffset * 2),
            resetCameraCoords.z + (Mathf.Pow(yOffset, 2.0f) / fov) + yOffset + (80000 / Mathf.Pow(unitClusterDensity, 2.0f)));
    }

    public void SetCameraTarget(Vector3 position, float pan, float time)
    {
        {
            busy = true;
            HOTween.To(transform, time, new TweenParms().Prop("position", position).Ease(EaseType.EaseOutCirc).OnComplete((TweenEvent x) => {
                busy = false;
            }));
            HOTween.To(transform, time, "rotation", resetRotation, false, EaseType.EaseOutCirc, 0f);
            // A pan of zero or less keeps the current FOV.
            if (pan > 0)
            {
                HOTween.To(myCamera, time, "fieldOfView", pan, false, EaseType.EaseOutCirc, 0f);
            }
            // The camera offset always returns to its reset value, and rotation to the reset
            // rotation.
            HOTween.To(myCamera.transform, time * .9f, "localPosition", resetCameraCoords, false, EaseType.EaseOutCirc, 0f);
        }
    }

    public void SetCameraTargetStart()
    {
        // Repeated calls keep the first saved view; busy stays set until SetCameraTargetFinish's
        // position tween completes.
        if(!is_target_camera)
        {
            busy = true;
            save_position = transform.position;
            save_localPosition = myCamera.transform.localPosition;
            save_pan = myCamera.fieldOfView;
            is_target_camera = true;
        }
    }
    public void SetCameraTargetFinish()
    {
        if(is_target_camera)
        {
            busy = true;
            // The saved pivot, offset and FOV are restored over half a second.
            HOTween.To(transform, 0.5f, new TweenParms().Prop("position", save_position).Ease(EaseType.EaseOutCirc).OnComplete((TweenEvent x) => {
                busy = false;
            }));
            HOTween.To(myCamera.transform, 0.5f * .9f, "localPosition", save_localPosition, false, EaseType.EaseOutCirc, 0f);
            HOTween.To(myCamera, 0.5f, "fieldOfView", save_pan, false, EaseType.EaseOutCirc, 0f);
            is_target_camera = false;
        }
    }
    #endregion
}

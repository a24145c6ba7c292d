/*
 * Moves a top-down camera rig each frame from player input. The root transform pans across the
 * ground, a child pivot turns about the vertical axis, and the camera under that pivot eases
 * toward one of three zoom offsets. Update turns buttons, axes and mouse deltas into rotation, pan
 * and zoom state that persists between frames, so released drags coast and decay rather than stop
 * at once. Start must have found the pivot and the camera before Update uses them.
 * SendCameraToLocation switches to automatic mode, in which Update ignores input, glides the rig
 * to a point and then hands control back to manual.
 */
using UnityEngine;

namespace Galtefen.Factory {
    public class CameraRig : MonoBehaviour {

        /// <summary>
        /// FROZEN has no branch in Update, so the rig does nothing in that state, and AUTO_CONTROL
        /// ignores all player input until the glide ends.
        /// </summary>
        public enum eCameraState { MANUAL_CONTROL, AUTO_CONTROL, FROZEN };

        private Transform cameraMountPivot;
        private Transform mainCamera;
        /// <summary>
        /// Zoom offsets are local positions for the camera. closestOffset has squared length 25 and
        /// farthestOffset has 208, and zoomIn and zoomOut clamp by comparing those squared lengths.
        /// </summary>
        private Vector3 closestOffset = new Vector3(0f, 3, -4);
        private Vector3 farthestOffset = new Vector3(0f, 8, -12);
        private Vector3 targetZoomOffset = Vector3.zero;
        private Vector3 zoomStep = Vector3.zero;

        /// <summary>
        /// These are mouse positions in screen pixels from the previous and current frame while the
        /// pan button is held, and their difference drives the pan.
        /// </summary>
        private Vector3 previousMousePanInput = Vector3.zero;
        private Vector3 currentMousePanInput = Vector3.zero;
        
        /// <summary>
        /// This is the per-frame pan in pixels, with screen x on x and screen y on z, each capped
        /// at maxMousePanAmount. It keeps decaying after release, so the view coasts.
        /// </summary>
        private Vector3 currentMousePanVector = Vector3.zero;

        /// <summary>
        /// The scroll axis must pass this magnitude before a frame counts as a zoom step, so small
        /// wheel movement is ignored.
        /// </summary>
        private float mouseScrollThreshold = 0.05f;
        /// <summary>
        /// The rotation factor is a mouse x delta in pixels per frame. It is capped at
        /// maxRotationFactor, snapped to zero below rotationFactorFalloff once released, and scaled
        /// by rotationMultiplier into degrees, so the cap allows 25 degrees per frame.
        /// </summary>
        private float maxRotationFactor = 100;
        private float rotationFactorFalloff = 1f;
        private float rotationFactorDecayPerSecond = 100;
        private float rotationMultiplier = 0.25f;
        private float cameraPanMultiplier = 10f;

        /// <summary>
        /// With this 50-pixel cap and the 0.025 scale applied in Update, mouse panning moves at
        /// most 1.25 world units per frame on each axis.
        /// </summary>
        private float maxMousePanAmount = 50f;
        /// <summary>
        /// This is compared against the squared length of the pan vector, so coasting stops once
        /// its length falls below about 3.16.
        /// </summary>
        private float mousePanFalloff = 10f;
        private float mousePanDecayPerSecond = 50;

        private float scrollWheelSuspendTime = 0.15f;

        private float previousMouseX;
        private float currentMouseX;
        private float currentRotationFactor;
        /// <summary>
        /// Seconds the pan keys have been held continuously; this is fed into cameraPanSpeedCurve,
        /// so key panning speeds up the longer it is held.
        /// </summary>
        private float cameraPanHoldTime = 0f;
        
        private bool suspendScrollWheelZoom = false;
        private float scrollWheelSuspendCounter = 0f;

        private Vector3 targetPanLocation = Vector3.zero;
        /// <summary>
        /// The automatic glide counts as arrived within this distance and control returns to
        /// manual; the rig is not placed exactly on the target.
        /// </summary>
        private float autoMoveReleaseTheshold = 0.25f;
        private bool movingToAutoTargetLocation = false;

        [SerializeField, Tooltip("Curve by which 'press to hold' panning speed increases. Good base node values are (0,0) and (3,4)")]
        private AnimationCurve cameraPanSpeedCurve;
    
        private eCameraState currentCameraState = eCameraState.MANUAL_CONTROL;

        //Singleton pattern
        private static CameraRig _instance;
        public static CameraRig Instance { get { return _instance; } }


        /// <summary>
        /// Keeps the first CameraRig as Instance and destroys the whole GameObject of any later
        /// one.
        /// </summary>
        void Awake() {

            if (_instance != null) {
                Debug.LogWarning("CameraRig:: Duplicate instance found. Deleting second one.");
                Destroy(this.gameObject);
            }
            else {
                _instance = this;
            }
        }

        void Start () {

            cameraMountPivot = transform.Find("CameraMountPivot");
            if (!cameraMountPivot) {
                Debug.LogError("CameraRig:: Cannot find child CameraMountPivot!");
            }

            // The camera is looked up on the pivot or any of its descendants, and zoom then works
            // by moving that camera's local position.
            mainCamera = cameraMountPivot.GetComponentInChildren<Camera>().transform;
            if (!mainCamera) {
                Debug.LogError("CameraRig:: Cannot find child Camera!");
            }

            // zoomStep is half the span between the offsets, (0,-2.5,4). Two steps therefore go
            // from farthest (0,8,-12) through (0,5.5,-8) to closest (0,3,-4), giving three zoom
            // levels, and the rig starts fully zoomed in.
            zoomStep = (closestOffset - farthestOffset) / 2;
            targetZoomOffset = closestOffset;
        }


        void Update () {

            if (currentCameraState == eCameraState.MANUAL_CONTROL) {

                //If we're coming off of a pan action, suspend the scroll wheel zoom.
                //This is because it is easy to scroll when trying to pan around, and then we zoom the camera
                if (suspendScrollWheelZoom) {
                    scrollWheelSuspendCounter -= Time.deltaTime;
                    if (scrollWheelSuspendCounter <= 0) {
                        suspendScrollWheelZoom = false;
                    }
                }
                else {
                    //Zoom Camera in if player scrolls forward or hits key
                    if (Input.GetButtonDown("CameraZoomIn") || Input.GetAxis("Mouse ScrollWheel") > mouseScrollThreshold) {
                        zoomIn();
                    }

                    //Zoom Camera out if player scrolls backward or hits key
                    if (Input.GetButtonDown("CameraZoomOut") || Input.GetAxis("Mouse ScrollWheel") < -mouseScrollThreshold) {
                        zoomOut();
                    }
                }
                
                //Rotate Camera toggle
                if (Input.GetButtonDown("CameraRotationToggle")) {
                    // Seeding both samples with the same x makes the first held frame's delta
                    // zero, because the GetButton block below also runs in this frame.
                    currentMouseX = Input.mousePosition.x;
                    previousMouseX = currentMouseX;
                }
                
                //Change rotation amount if player is holding rotation key
                if (Input.GetButton("CameraRotationToggle")) {

                    previousMouseX = currentMouseX;
                    currentMouseX = Input.mousePosition.x;

                    // While the button is held, the factor is just this frame's mouse movement;
                    // for example, a 40-pixel drag gives 40, which at 0.25 turns the pivot 10
                    // degrees.
                    currentRotationFactor = currentMouseX - previousMouseX;

                    //Cap the rotation factor for safety
                    if (Mathf.Abs(currentRotationFactor) > maxRotationFactor) {
                        currentRotationFactor = maxRotationFactor * Mathf.Sign(currentRotationFactor);
                    }
                }

                //Decay the amount of current rotation if player is NOT rotating camera
                else {

                    // After release, the last delta keeps turning the pivot and shrinks by 100 per
                    // second. A factor of 40 coasts for about 0.39 s before it drops below 1 and
                    // snaps to 0.
                    if (currentRotationFactor > 0) {
                        currentRotationFactor -= (rotationFactorDecayPerSecond * Time.deltaTime);
                    }
                    else if (currentRotationFactor < 0) {
                        currentRotationFactor += (rotationFactorDecayPerSecond * Time.deltaTime);
                    }

                    //If rotation is getting small, then just snap it to 0
                    if (Mathf.Abs(currentRotationFactor) < rotationFactorFalloff) {
                        currentRotationFactor = 0f;
                    }
                }

                //Mouse Camera pan toggle
                if (Input.GetButtonDown("CameraPanToggle")) {
                    // Reseeding the samples and clearing the vector stops any leftover coast and
                    // makes the first held frame move nothing.
                    currentMousePanInput = Input.mousePosition;
                    previousMousePanInput = currentMousePanInput;
                    currentMousePanVector = Vector3.zero;
                }

                //When mouse pan button is released, suspend the scroll wheel zoom temporarily
                if (Input.GetButtonUp("CameraPanToggle")) {
                    // Starts the 0.15-second window checked at the top of Update, during which
                    // wheel movement is ignored.
                    suspendScrollWheelZoom = true;
                    scrollWheelSuspendCounter = scrollWheelSuspendTime;
                }

                //Change mouse pan amount if player is holding camera pan key
                if (Input.GetButton("CameraPanToggle")) {

                    previousMousePanInput = currentMousePanInput;
                    currentMousePanInput = Input.mousePosition;

                    currentMousePanVector.y = 0;
                    // Previous minus current moves the view opposite the drag, so the ground
                    // follows the cursor, and screen y maps to world forward (z).
                    currentMousePanVector.x = (previousMousePanInput.x - currentMousePanInput.x);
                    currentMousePanVector.z = (previousMousePanInput.y - currentMousePanInput.y);

                    if (Mathf.Abs(currentMousePanVector.x) > maxMousePanAmount) {
                        currentMousePanVector.x = maxMousePanAmount * Mathf.Sign(currentMousePanVector.x);
                    }

                    if (Mathf.Abs(currentMousePanVector.z) > maxMousePanAmount) {
                        currentMousePanVector.z = maxMousePanAmount * Mathf.Sign(currentMousePanVector.z);
                    }
                }

                //Decay the amount of current pan if player is NOT holding camera mouse pan button
                else {

                    //Nullify mouse pan input if not using mouse pan
                    currentMousePanInput = Vector3.zero;

                    //Bring the unit pan vector down to 0
                    if (currentMousePanVector.x > 0) {
                        // Each axis decays toward zero independently at 50 per second.
                        currentMousePanVector.x -= (mousePanDecayPerSecond * Time.deltaTime);
                    }
                    else if (currentMousePanVector.x < 0) {
                        currentMousePanVector.x += (mousePanDecayPerSecond * Time.deltaTime);
                    }

                    if (currentMousePanVector.z > 0) {
                        currentMousePanVector.z -= (mousePanDecayPerSecond * Time.deltaTime);
                    }
                    else if (currentMousePanVector.z < 0) {
                        currentMousePanVector.z += (mousePanDecayPerSecond * Time.deltaTime);
                    }

                    // For example, (3,0,1) has squared length 10 and still coasts, while (3,0,0)
                    // has squared length 9 and snaps to zero.
                    if (Mathf.Abs(currentMousePanVector.sqrMagnitude) < mousePanFalloff) {
                        currentMousePanVector = Vector3.zero;
                    }
                }

                float cameraPanHorizontal = Input.GetAxis("CameraPanHorizontal");
                float cameraPanVertical = Input.GetAxis("CameraPanVertical");

                // Any nonzero key axis counts as holding, so the hold time resets only on a frame
                // where both axes read exactly zero.
                if (Mathf.Abs(cameraPanHorizontal) > 0 || Mathf.Abs(cameraPanVertical) > 0) {
                    cameraPanHoldTime += Time.deltaTime;
                }
                else {
                    cameraPanHoldTime = 0;
                }
                
                //Rotate the Camera, if we are
                if (Mathf.Abs(currentRotationFactor) > 0) {
                    // Multiplying the pivot's rotation turns it about its own up axis by factor ×
                    // 0.25 degrees each frame, and this amount is not scaled by frame time.
                    cameraMountPivot.rotation *= Quaternion.Euler(new Vector3(0, currentRotationFactor * rotationMultiplier, 0));
                }

                //Zoom the Camera in or out if we should be
                mainCamera.localPosition = Vector3.Lerp(mainCamera.localPosition, cameraMountPivot.localPosition + targetZoomOffset, 0.1f);

                // Pan the camera if we are using keys to do so
                if (Mathf.Abs(cameraPanHorizontal) > 0 || Mathf.Abs(cameraPanVertical) > 0) {
                    // Speed is axis value × 10 × the curve's value at the current hold time, per
                    // second. Movement runs along the pivot's right and forward, so it follows the
                    // current rotation.
                    transform.Translate((cameraMountPivot.right * cameraPanHorizontal * cameraPanMultiplier * cameraPanSpeedCurve.Evaluate(cameraPanHoldTime) * Time.deltaTime) + (cameraMountPivot.forward * cameraPanVertical * cameraPanMultiplier * cameraPanSpeedCurve.Evaluate(cameraPanHoldTime) * Time.deltaTime), Space.World);
                }

                // This runs on every manual frame, so a coasting pan continues after the button is
                // released, and the 0.025 factor turns pixels into world units per frame.
                transform.Translate((cameraMountPivot.right * (currentMousePanVector.x * 0.025f)) + (cameraMountPivot.forward * (currentMousePanVector.z * 0.025f)), Space.World);
            }

            //Check if we are in auto mode and need to move the camera to the right spot
            else if (currentCameraState == eCameraState.AUTO_CONTROL) {

                if (movingToAutoTargetLocation) {

                    // The rig covers a quarter of the remaining distance per frame, so the glide
                    // slows as it nears the target.
                    transform.position = Vector3.Lerp(transform.position, targetPanLocation, 0.25f);

                    if (Vector3.Distance(transform.position, targetPanLocation) <= autoMoveReleaseTheshold) {
                        movingToAutoTargetLocation = false;
                       currentCameraState = eCameraState.MANUAL_CONTROL;
                    }
                }
            }
        }

        private void zoomIn() {

            targetZoomOffset += zoomStep;

            // Stepping in from closest gives (0,0.5,0), squared length 0.25, which is below 25, so
            // it clamps back to closest.
            if (targetZoomOffset.sqrMagnitude < closestOffset.sqrMagnitude) {
                targetZoomOffset = closestOffset;
            }
        }

        private void zoomOut () {

            targetZoomOffset -= zoomStep;

            // Stepping out from farthest gives (0,10.5,-16), squared length 366.25, which is above
            // 208, so it clamps back to farthest.
            if (targetZoomOffset.sqrMagnitude > farthestOffset.sqrMagnitude) {
                targetZoomOffset = farthestOffset;
            }
        }

        /// <summary>
        /// Only x and z are taken from loc, and height stays at the rig's current y, so the glide
        /// is horizontal. Player input is ignored from this call until the rig is within the
        /// release threshold.
        /// </summary>
        public void SendCameraToLocation (Vector3 loc) {

            targetPanLocation.x = loc.x;
            targetPanLocation.y = transform.position.y;
            targetPanLocation.z = loc.z;

            currentCameraState = eCameraState.AUTO_CONTROL;
            movingToAutoTargetLocation = true;
        }


        #region Debug Stuff


        /// <summary>
        /// Draws a translucent red 5-unit wire cube at the rig. Once Start has found the pivot, it
        /// also draws a small cube at the pivot joined to the rig by a line.
        /// </summary>
        void OnDrawGizmos () {

            Color markedLocationColor = Color.red;
            markedLocationColor.a = 0.25f;
            Gizmos.color = markedLocationColor;

            Gizmos.DrawWireCube(this.transform.position, Vector3.one * 5);

            if (cameraMountPivot) {
                Gizmos.DrawCube(cameraMountPivot.position, Vector3.one * 0.25f);
                Gizmos.DrawLine(cameraMountPivot.position, this.transform.position);
            }
        }


        #endregion
    }
}

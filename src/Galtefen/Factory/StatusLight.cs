using UnityEngine;

namespace Galtefen.Factory
{
    /// <summary>
    /// A class used for controlling the status lights
    /// </summary>
    public class StatusLight : MonoBehaviour
    {

        // The mesh for the light this class is controlling; must be on the same game object
        [SerializeField] private MeshRenderer lightMesh;

        // This is the current machine status this light is reporting
        private FactoryConstants.eMachineStatus currentStatus;

        // Used forblinking mode; store the time between blinks
        private float slowBlinkInterval = 1.0f;
        /// <summary>
        /// The fast interval is a quarter of the slow one, so at 1.0 and 0.25 a fast light flips
        /// four times for each slow flip.
        /// </summary>
        private float fastBlinkInterval = 0.25f;

        // CONTROL: Set to false in order to disable blinking
        private bool currentlyBlinking = false;

        // How long should the light be in an "ON" state until switching to "OFF"
        private float currentBlinkInterval = 0.0f;

        // The current light color being displayed
        private FactoryConstants.eLightColors currentLightColor = FactoryConstants.eLightColors.GREEN_OFF;

        // Used for keeping track of the blinking
        private float blinkCounter = 0.0f;

        /// <summary>
        /// Any value other than UNDEFINED here overrides the POWERED_OFF status the light would
        /// otherwise start in.
        /// </summary>
        [Header("Debug")]
        [SerializeField] private FactoryConstants.eMachineStatus testStatus = FactoryConstants.eMachineStatus.UNDEFINED;

        /// <summary>
        /// When the game starts, procecss the light COLOR mesh
        /// </summary>
        private void Awake()
        {

            // The serialized reference wins; the component lookup runs only when nothing was
            // assigned in the inspector.
            if (lightMesh == null)
            {

                lightMesh = gameObject.GetComponent<MeshRenderer>();

                if (lightMesh == null)
                {
                    // Awake carries on after this, so the ChangeToStatus call below still assigns
                    // a material to the missing renderer.
                    Debug.Log("<color=red>StatusLight '" + gameObject.name + "' has no MeshRenderer!");
                }

            }

            // If the user chose a test status, switch those things up
            if (testStatus != FactoryConstants.eMachineStatus.UNDEFINED)
            {
                // ChangeToStatus does nothing when the status equals currentStatus, which starts
                // at the enum's default value.
                ChangeToStatus(testStatus);
            }
            else
            {
                ChangeToStatus(FactoryConstants.eMachineStatus.POWERED_OFF);
            }

        }

        /// <summary>
        /// Each frame, check the blinking circuit
        /// </summary>
        private void Update()
        {

            // If we're in a blinking mode, do the right thing
            if (currentlyBlinking == true)
            {

                // Every frame, we take a little part of the blinking interval away
                blinkCounter -= Time.deltaTime;

                // When it quickly ticks below 0, flip light state
                if (blinkCounter <= 0.0f)
                {

                    // Each ON colour toggles to its own OFF colour and back, so blinking never
                    // changes hue; only ChangeToStatus changes hue.
                    switch (currentLightColor)
                    {
                        case FactoryConstants.eLightColors.GREEN_OFF:
                            currentLightColor = FactoryConstants.eLightColors.GREEN_ON;
                            break;
                        case FactoryConstants.eLightColors.GREEN_ON:
                            currentLightColor = FactoryConstants.eLightColors.GREEN_OFF;
                            break;
                        case FactoryConstants.eLightColors.YELLOW_OFF:
                            currentLightColor = FactoryConstants.eLightColors.YELLOW_ON;
                            break;
                        case FactoryConstants.eLightColors.YELLOW_ON:
                            currentLightColor = FactoryConstants.eLightColors.YELLOW_OFF;
                            break;
                        case FactoryConstants.eLightColors.RED_OFF:
                            currentLightColor = FactoryConstants.eLightColors.RED_ON;
                            break;
                        case FactoryConstants.eLightColors.RED_ON:
                            currentLightColor = FactoryConstants.eLightColors.RED_OFF;
                            break;
                        default:
                            // An unknown colour is forced to RED_OFF, so the next flip turns it
                            // into a blinking red light.
                            Debug.LogError("StatusLight.Update() had bad light color '" + currentLightColor + "', switching to RED_OFF");
                            currentLightColor = FactoryConstants.eLightColors.RED_OFF;
                            break;
                    }

                    // The material is swapped only on a flip, not every frame, so the lookup runs
                    // once per interval.
                    lightMesh.material = FactoryResourcePool.Instance.GetStatusLightMaterial(currentLightColor);

                    // Re-seed a full interval from which we'll count down
                    blinkCounter = currentBlinkInterval;

                }

            }

        }

        /// <summary>
        /// Change to the given machine status
        /// </summary>
        public void ChangeToStatus(FactoryConstants.eMachineStatus status)
        {

            // Repeating the current status is a no-op, so calling this every frame neither
            // restarts the blink cycle nor reassigns the material.
            if (currentStatus != status)
            {

                // Update current machine status
                currentStatus = status;

                // Change the color and other state things
                switch (status)
                {
                    // Steady states clear blinking but leave currentBlinkInterval at its last
                    // value; the counter reset below then has no effect until blinking resumes.
                    case FactoryConstants.eMachineStatus.POWERED_OFF:

                        currentLightColor = FactoryConstants.eLightColors.GREEN_OFF;
                        currentlyBlinking = false;

                        break;
                    // POWERED_ON and WORKING_OKAY share GREEN_ON and differ only in that
                    // WORKING_OKAY blinks slowly.
                    case FactoryConstants.eMachineStatus.POWERED_ON:

                        currentLightColor = FactoryConstants.eLightColors.GREEN_ON;
                        currentlyBlinking = false;

                        break;
                    case FactoryConstants.eMachineStatus.WORKING_OKAY:

                        currentLightColor = FactoryConstants.eLightColors.GREEN_ON;
                        currentlyBlinking = true;
                        currentBlinkInterval = slowBlinkInterval;

                        break;
                    case FactoryConstants.eMachineStatus.WAITING:

                        currentLightColor = FactoryConstants.eLightColors.YELLOW_ON;
                        currentlyBlinking = true;
                        currentBlinkInterval = slowBlinkInterval;

                        break;
                    // BLOCKED and JAMMED look identical: fast blinking red.
                    case FactoryConstants.eMachineStatus.BLOCKED:

                        currentLightColor = FactoryConstants.eLightColors.RED_ON;
                        currentlyBlinking = true;
                        currentBlinkInterval = fastBlinkInterval;

                        break;
                    case FactoryConstants.eMachineStatus.JAMMED:

                        currentLightColor = FactoryConstants.eLightColors.RED_ON;
                        currentlyBlinking = true;
                        currentBlinkInterval = fastBlinkInterval;

                        break;
                    // HOLDING blinks yellow fast, while WAITING blinks yellow slowly.
                    case FactoryConstants.eMachineStatus.HOLDING:

                        currentLightColor = FactoryConstants.eLightColors.YELLOW_ON;
                        currentlyBlinking = true;
                        currentBlinkInterval = fastBlinkInterval;

                        break;
                    default:
                        // The status was already stored above, so an unknown status keeps the
                        // previous colour and blink settings until a different status arrives.
                        Debug.LogError("StatusLight '" + gameObject.name + "' given bad Machine Status '" + status + "'");
                        break;
                }

                // When going in to a blinking mode, whatever it is, set the initial blink counter
                blinkCounter = currentBlinkInterval;

                // Do the actual display function
                lightMesh.material = FactoryResourcePool.Instance.GetStatusLightMaterial(currentLightColor);

            }

        }

    }

}

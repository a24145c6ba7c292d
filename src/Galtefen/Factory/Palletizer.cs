/*
 * Stacks incoming material on a pallet until boxesPerPallet units of one type have arrived. It
 * then holds the finished pallet for a few seconds and completes a challenge scenario for three
 * boxed chocolate types. TakeMaterial adds quantities while WAITING or WORKING_OKAY, and the timed
 * cycle turns the running count into spinning-platter and box visuals. A full pallet moves the
 * machine to HOLDING, where offers are refused until the hold timer ends and the pallet is cleared
 * back to WAITING. A second material type jams the machine until UnJamMachine discards the stock.
 */
using UnityEngine;

namespace Galtefen.Factory
{

    public class Palletizer : MachineBase {

        private float materialProductionInterval = 1f;

        private float materialProductionCounter;

        [SerializeField]
        [Tooltip("The quantity of an input required to produce a palletized version of that input. E.g. '24 boxes per pallet'")]
        private int boxesPerPallet = 24;

        // This is what we can palletize
        FactoryMaterial inputMaterialOnHand;
        /// <summary>
        /// Running total of the held type. TakeMaterial adds to it, and it is reset only when a
        /// pallet completes or the machine is unjammed.
        /// </summary>
        int quantityOfInputMaterialOnHand;

        [SerializeField]
        [Tooltip("The part that spins")]
        private GameObject palletPlatter;
        [SerializeField]
        [Tooltip("The plastic wrap")]
        private GameObject palletWrap;
        /// <summary>
        /// Shown in order from index 0 as the pallet fills. refreshBoxes and hideAllBoxes index
        /// every entry, so no entry may be null.
        /// </summary>
        [SerializeField]
        [Tooltip("The individual boxes")]
        private GameObject[] boxes;
        /// <summary>
        /// Seconds a finished pallet stays in HOLDING before the challenge check runs.
        /// </summary>
        private float completedPalletWaitTime = 4f;

        private float percentComplete;
        /// <summary>
        /// The last fraction shown, so the platter turns and the boxes refresh only when the count
        /// has changed since the previous tick.
        /// </summary>
        private float previousPercentComplete;
        private int completedBoxIndex;

        private float completedPalletWaitCounter;

        /// <summary>
        /// Type of the last completed pallet, read when the hold ends to pick the challenge
        /// scenario.
        /// </summary>
        FactoryConstants.eFactoryMaterials palletType;

        public override void Awake() {

            // Handle stuff that all Machines do
            base.Awake();

        }

        public override void Start() {

            // Handle stuff that all Machines do
            base.Start();

            // Starts with an empty pallet and no wrap, regardless of how the boxes were left in
            // the scene.
            hideAllBoxes();

        }

        public override void Update() {

            // Handle stuff that all Machines do
            base.Update();

        }

        public override void ConfigureConnectionPorts() {

            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.WEST] = FactoryConstants.eMachineConnectionType.INPUT;

        }

        public override void PerformMachineProcessingCycle() {
            if (currentMachineStatus == FactoryConstants.eMachineStatus.POWERED_ON ||
                currentMachineStatus == FactoryConstants.eMachineStatus.WORKING_OKAY ||
                currentMachineStatus == FactoryConstants.eMachineStatus.WAITING) {

                // This is our "lag time"
                materialProductionCounter -= TimeManager.Instance.DeltaTime;

                if (materialProductionCounter <= 0f) {

                    // Reset our timer
                    materialProductionCounter = materialProductionInterval;

                    // Progress as a fraction of a pallet: for example, 12 units with
                    // boxesPerPallet 24 gives 0.5. It can exceed 1 when a delivery overshoots.
                    percentComplete = (float)quantityOfInputMaterialOnHand / boxesPerPallet;

                    if (percentComplete != previousPercentComplete) {
                        previousPercentComplete = percentComplete;
                        // Each change of progress turns the platter another 15 degrees about its Y
                        // axis.
                        palletPlatter.transform.Rotate(new Vector3(0f, 15f, 0f));

                        // Capped at boxes.Length, as refreshBoxes requires, when more than a
                        // pallet's worth arrived within one interval.
                        completedBoxIndex = Mathf.Clamp(Mathf.FloorToInt(percentComplete * boxes.Length), 0, boxes.Length);

                        // With eight boxes, 0.5 gives index 4, so boxes 0 to 3 become active.
                        // Boxes are never deactivated here, only by hideAllBoxes.
                        refreshBoxes(completedBoxIndex);
                    }

                    // do we have a(n) input?
                    if (inputMaterialOnHand != null) {

                        // Completion is checked after the visuals, so the tick that reaches the
                        // target first draws the proportional boxes and then the full wrapped
                        // pallet.
                        if (quantityOfInputMaterialOnHand >= boxesPerPallet) {

                            // save the type that we ended up making...
                            palletType = inputMaterialOnHand.MaterialType;

                            // Reset variables
                            inputMaterialOnHand = null;
                            // Units beyond boxesPerPallet are not carried over: with 30 held, all
                            // 30 are cleared and the next pallet starts from zero.
                            quantityOfInputMaterialOnHand = 0;
                            // Arms the hold timer. The HOLDING status set next routes later cycles
                            // to the branch below and makes TakeMaterial answer MACHINE_FULL.
                            completedPalletWaitCounter = completedPalletWaitTime;

                            // Set state
                            currentMachineStatus = FactoryConstants.eMachineStatus.HOLDING;

                            // Spot fix the play area to finish...
                            palletPlatter.transform.rotation = Quaternion.identity;
                            refreshBoxes(boxes.Length);

                        }
                        else {
                            currentMachineStatus = FactoryConstants.eMachineStatus.WORKING_OKAY;
                        }

                    }
                    else {
                        // No material is held yet, so the machine waits. This is also how
                        // POWERED_ON becomes WAITING, the first status in which TakeMaterial
                        // accepts deliveries.
                        currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
                    }

                }

                // Update our status light for players to see
                refreshStatusLight();

                // Returning here keeps a cycle that has just entered HOLDING from also counting
                // down the hold timer in the same call.
                return;
            }

            // HOLDING runs its own timer and does not refresh the status light.
            if (currentMachineStatus == FactoryConstants.eMachineStatus.HOLDING) {

                completedPalletWaitCounter -= TimeManager.Instance.DeltaTime;

                if (completedPalletWaitCounter <= 0f) {

                    // Challenge specific...
                    if (palletType == FactoryConstants.eFactoryMaterials.BOXED_REGULAR_CHOCOLATE_BARS) {

                        Debug.Log("YAAAAAAAAAAAY we completed regular chocolate bar challenge!");
                        // Only these three boxed chocolate types complete a scenario. Any other
                        // pallet type is just cleared, and the machine returns to WAITING.
                        GameChallengeManager.Instance.CompleteScenario(FactoryConstants.eChallengeScenarios.ONE_PALLET_REGULAR_CHCOLATE_BARS);

                    }
                    else if (palletType == FactoryConstants.eFactoryMaterials.BOXED_CRISPY_CHOCOLATE_BARS) {

                        Debug.Log("YAAAAAAAAAAAY we completed crispy chocolate bar challenge!");
                        GameChallengeManager.Instance.CompleteScenario(FactoryConstants.eChallengeScenarios.ONE_PALLET_CRISPY_CHOCOLATE_BARS);

                    }
                    else if (palletType == FactoryConstants.eFactoryMaterials.BOXED_NUTTY_CHOCOLATE_BARS) {

                        Debug.Log("YAAAAAAAAAAAY we completed crispy chocolate bar challenge!");
                        GameChallengeManager.Instance.CompleteScenario(FactoryConstants.eChallengeScenarios.ONE_PALLET_NUTTY_CHOCOLATE_BARS);

                    }


                    hideAllBoxes();
                    currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;

                }


            }

        }

        public override FactoryConstants.eMachineResponseCode TakeMaterial(FactoryMaterial material, int sourceX, int sourceY) {

            FactoryConstants.eMachineResponseCode responseCode = FactoryConstants.eMachineResponseCode.OKAY;

            // Deliveries are refused with MACHINE_FULL in any other status, including HOLDING,
            // JAMMED, POWERED_ON and POWERED_OFF, so the sender keeps its material.
            if (currentMachineStatus == FactoryConstants.eMachineStatus.WAITING || currentMachineStatus == FactoryConstants.eMachineStatus.WORKING_OKAY) {

                // Check to see if we can actually accept the material...
                if (inputMaterialOnHand == null) {

                    inputMaterialOnHand = material;
                    // The whole delivered quantity counts, so one material carrying 24 units fills
                    // a default pallet at once.
                    quantityOfInputMaterialOnHand = material.MaterialQuantity;
                    responseCode = FactoryConstants.eMachineResponseCode.OKAY;
                }
                else {

                    // If we already have one, the material should be the same
                    if (inputMaterialOnHand.MaterialType == material.MaterialType) {

                        quantityOfInputMaterialOnHand += material.MaterialQuantity;

                    }
                    else {

                        // Already have something else...
                        currentMachineStatus = FactoryConstants.eMachineStatus.JAMMED;
                        // A different type jams the machine and is refused. The held stock stays
                        // until UnJamMachine writes it off as waste.
                        responseCode = FactoryConstants.eMachineResponseCode.MACHINE_FULL;

                    }
                }

                refreshStatusLight();

            }
            else {
                responseCode = FactoryConstants.eMachineResponseCode.MACHINE_FULL;
            }


            return responseCode;
        }

        public override void PowerOnMachine() {

            currentMachineStatus = FactoryConstants.eMachineStatus.POWERED_ON;

        }

        public override void PowerOffMachine() {

            currentMachineStatus = FactoryConstants.eMachineStatus.POWERED_OFF;

        }
        /// <summary>
        /// Everything held counts as waste, and the boxes it showed are hidden. The palletType reset
        /// keeps a later hold from completing a challenge with a stale type.
        /// </summary>
        public override void UnJamMachine() {

            Factory.Instance.RegisterWaste(quantityOfInputMaterialOnHand);
            hideAllBoxes();
            inputMaterialOnHand = null;
            palletType = FactoryConstants.eFactoryMaterials.JUNK;
            quantityOfInputMaterialOnHand = 0;
            currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;

        }

        /// <summary>
        /// Activates boxes 0 to toIndex - 1. toIndex must not exceed boxes.Length, and the wrap
        /// appears only when toIndex equals boxes.Length exactly.
        /// </summary>
        private void refreshBoxes(int toIndex) {

            for (int i = 0; i < toIndex; i++) {

                boxes[i].SetActive(true);

            }

            if (toIndex == boxes.Length) {

                palletWrap.SetActive(true);

            }

        }

        /// <summary>
        /// Deactivates every box and the wrap; called on Start, after a hold ends and on unjam.
        /// </summary>
        private void hideAllBoxes() {

            for (int i = 0; i < boxes.Length; i++) {

                boxes[i].SetActive(false);

            }
            palletWrap.SetActive(false);

        }


    }

}

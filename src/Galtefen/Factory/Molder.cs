/*
 * Molds one item at a time. Material taken in from the west port is held until a timer tick,
 * converted with FactoryActions.GetMoldingResult and offered to the machine on the east output.
 * The input slot is cleared only when that machine answers OKAY, so a refusal or a missing output
 * keeps the item and retries it every interval. TakeMaterial fills the slot whatever the status,
 * while the processing cycle only runs when powered on, working or waiting.
 */
using UnityEngine;

namespace Galtefen.Factory
{

    public class Molder : MachineBase {

        private float materialProductionInterval = 1f;

        /// <summary>
        /// Starts at zero, so the first active cycle after power-on fires at once. After that it
        /// counts down from materialProductionInterval, giving one attempt per second of
        /// TimeManager time.
        /// </summary>
        private float materialProductionCounter;

        /// <summary>
        /// A single-item slot: null means empty, and TakeMaterial refuses anything else while it is
        /// set.
        /// </summary>
        FactoryMaterial inputMaterialOnHand;
        FactoryMaterial outputMaterialOnHand;

        public override void Awake() {

            // Handle stuff that all Machines do
            base.Awake();

        }

        public override void Start() {

            // Handle stuff that all Machines do
            base.Start();

        }

        public override void Update() {

            // Handle stuff that all Machines do
            base.Update();

        }

        public override void ConfigureConnectionPorts() {

            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.EAST] = FactoryConstants.eMachineConnectionType.OUTPUT;
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.WEST] = FactoryConstants.eMachineConnectionType.INPUT;

        }

        public override void PerformMachineProcessingCycle() {
            // Any other status, such as POWERED_OFF, freezes the countdown where it was and skips
            // the status light refresh.
            if (currentMachineStatus == FactoryConstants.eMachineStatus.POWERED_ON ||
                currentMachineStatus == FactoryConstants.eMachineStatus.WORKING_OKAY ||
                currentMachineStatus == FactoryConstants.eMachineStatus.WAITING) {

                // This is our "lag time"
                materialProductionCounter -= TimeManager.Instance.DeltaTime;

                if (materialProductionCounter <= 0f) {

                    // Reset our timer
                    materialProductionCounter = materialProductionInterval;

                    // do we have a(n) input?
                    if (inputMaterialOnHand != null) {
                        // if so, do we have an output?
                        MachineConnection outputMachineConnection = getOutputMachineConnection();

                        if (outputMachineConnection != null) {

                            // If so, send the mold result to the output
                            outputMaterialOnHand = FactoryActions.GetMoldingResult(inputMaterialOnHand.MaterialType);

                            // The molded result is recomputed on every attempt. JUNK results count
                            // one unit of waste, but only once the receiver accepts them.
                            if (outputMachineConnection.ConnectedMachine.TakeMaterial(outputMaterialOnHand, this.myMachineTileX, this.myMachineTileY) == FactoryConstants.eMachineResponseCode.OKAY) {

                                // And set our input to null
                                if (outputMaterialOnHand.MaterialType == FactoryConstants.eFactoryMaterials.JUNK) {
                                    Factory.Instance.RegisterWaste(1);
                                }
                                inputMaterialOnHand = null;
                                outputMaterialOnHand = null;
                                currentMachineStatus = FactoryConstants.eMachineStatus.WORKING_OKAY;
                            }
                            else {
                                // The receiver refused, so the input stays held and the next tick,
                                // one interval later, rebuilds the result and offers it again.
                                currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
                            }


                        }
                        else {
                            // With no connected output machine the item is kept, and the machine
                            // shows WAITING rather than a blocked status.
                            currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
                        }

                    }

                }

                refreshStatusLight();

            }
        }

        /// <summary>
        /// Accepts only into an empty slot and never checks status, so a powered-off molder still
        /// takes one item. A second sender gets MACHINE_FULL and keeps its material.
        /// </summary>
        public override FactoryConstants.eMachineResponseCode TakeMaterial(FactoryMaterial material, int sourceX, int sourceY) {

            FactoryConstants.eMachineResponseCode responseCode = FactoryConstants.eMachineResponseCode.OKAY;

            // Check to see if we can actually accept the material...
            if (inputMaterialOnHand == null) {

                inputMaterialOnHand = material;
                responseCode = FactoryConstants.eMachineResponseCode.OKAY;
            }
            else {
                responseCode = FactoryConstants.eMachineResponseCode.MACHINE_FULL;
            }

            refreshStatusLight();

            return responseCode;
        }

        public override void PowerOnMachine() {

            currentMachineStatus = FactoryConstants.eMachineStatus.POWERED_ON;

        }

        public override void PowerOffMachine() {

            currentMachineStatus = FactoryConstants.eMachineStatus.POWERED_OFF;

        }
        public override void UnJamMachine() {

        }

    }

}

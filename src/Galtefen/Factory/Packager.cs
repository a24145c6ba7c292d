/*
 * Packages one item at a time. Material arriving on the west port waits in a single slot until the
 * next timer tick, when FactoryActions.GetPackagingResult turns its type into an output that is
 * offered to the east machine. Only an OKAY reply empties the slot; otherwise the same input is
 * packaged and offered again each interval. Acceptance in TakeMaterial depends only on the slot
 * being empty, and the timed cycle runs only while powered on, working or waiting.
 */
using UnityEngine;

namespace Galtefen.Factory
{

    public class Packager : MachineBase {

        private float materialProductionInterval = 1f;

        /// <summary>
        /// Initially zero, so the first eligible cycle processes immediately. Each tick resets it
        /// to materialProductionInterval, one second.
        /// </summary>
        private float materialProductionCounter;

        FactoryMaterial inputMaterialOnHand;
        /// <summary>
        /// Set just before each hand-off and nulled once one is accepted. After a refusal it holds
        /// the last offer until the next tick replaces it.
        /// </summary>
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
            // Outside these three statuses the countdown pauses and the status light is not
            // refreshed here.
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

                            // If so, send the package result to the output
                            outputMaterialOnHand = FactoryActions.GetPackagingResult(inputMaterialOnHand.MaterialType);

                            // Input and output are cleared only after acceptance, and a JUNK
                            // package adds one to the factory's waste count at that point.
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
                                // The receiver refused, so the input is kept and offered again one
                                // interval later.
                                currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
                            }


                        }
                        else {
                            // Without an output connection the item waits in the slot and the
                            // status becomes WAITING.
                            currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
                        }

                    }

                }

                // Update our status light for players to see
                refreshStatusLight();

            }
        }

        /// <summary>
        /// No status check is made: while the slot is empty any material is taken, even when
        /// powered off. While an item is held, every further offer returns MACHINE_FULL.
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

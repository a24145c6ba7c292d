using UnityEngine;

namespace Galtefen.Factory
{

    /// <summary>
    /// Holds one input at a time and turns it into one heating result per cycle, passing it east.
    /// </summary>
    public class Heater : MachineBase {

        private float materialProductionInterval = 1f;

        private float materialProductionCounter;

        FactoryMaterial inputMaterialOnHand;
        FactoryMaterial outputMaterialOnHand;

        public override void ConfigureConnectionPorts() {

            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.EAST] = FactoryConstants.eMachineConnectionType.OUTPUT;
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.WEST] = FactoryConstants.eMachineConnectionType.INPUT;

        }

        /// <summary>
        /// Only runs while powered on, working or waiting. The input is released only once the
        /// output accepts the heating result.
        /// </summary>
        public override void PerformMachineProcessingCycle() {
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

                            // If so, send the heating result to the output
                            outputMaterialOnHand = FactoryActions.GetHeatingResult(inputMaterialOnHand.MaterialType);

                            if (outputMachineConnection.ConnectedMachine.TakeMaterial(outputMaterialOnHand, this.myMachineTileX, this.myMachineTileY) == FactoryConstants.eMachineResponseCode.OKAY) {

                                // Junk that was handed on counts as waste
                                if (outputMaterialOnHand.MaterialType == FactoryConstants.eFactoryMaterials.JUNK) {
                                    Factory.Instance.RegisterWaste(1);
                                }
                                // And set our input to null
                                inputMaterialOnHand = null;
                                outputMaterialOnHand = null;
                                currentMachineStatus = FactoryConstants.eMachineStatus.WORKING_OKAY;
                            }
                            else {
                                currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
                            }

                        }
                        else {
                            currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
                        }

                    }

                }

                // Update our status light for players to see
                refreshStatusLight();

            }
        }

        /// <summary>
        /// Takes one item in any status. A second arrival is refused with MACHINE_FULL until the
        /// current one is passed on.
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

using System.Collections.Generic;
using UnityEngine;

namespace Galtefen.Factory
{

    /// <summary>
    /// Round-robins material from its west input across its connected outputs, one hand-off per
    /// interval.
    /// </summary>
    public class Splitter : MachineBase {

        private float materialProductionInterval = 1f;

        private float materialProductionCounter;

        private int currentOutputIndex;

        private FactoryMaterial materialOnHand;
        private int materialQuantityOnHand;

        /// <summary>
        /// True until the first material arrives, and again after a purge. It decides whether an
        /// incoming type is adopted or compared.
        /// </summary>
        private bool machineEmptyAndClean = true;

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

            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.NORTH] = FactoryConstants.eMachineConnectionType.OUTPUT;
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.EAST] = FactoryConstants.eMachineConnectionType.OUTPUT;
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.SOUTH] = FactoryConstants.eMachineConnectionType.OUTPUT;
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.WEST] = FactoryConstants.eMachineConnectionType.INPUT;

        }

        public override void PerformMachineProcessingCycle() {

            // This is our "lag time"
            materialProductionCounter -= TimeManager.Instance.DeltaTime;

            // The timer runs in every status, but only working, waiting or powered-on machines
            // hand material on, and only while they hold some.
            if (materialProductionCounter <= 0f) {

                // Reset our timer
                materialProductionCounter = materialProductionInterval;

                // Need to work and take material
                if (currentMachineStatus == FactoryConstants.eMachineStatus.WORKING_OKAY ||
                   currentMachineStatus == FactoryConstants.eMachineStatus.WAITING ||
                   currentMachineStatus == FactoryConstants.eMachineStatus.POWERED_ON) {

                    // Get output ports and try to use each port as we go, starting with current index.
                    List<FactoryMachine> outputMachines = getConnectedOutputMachines();

                    // Any outputs?
                    if (outputMachines.Count > 0 && materialQuantityOnHand > 0) {

                        // Advances before sending, so the first send goes to index 1 when two or
                        // more outputs exist. If outputs disconnect, the index wraps back to 0.
                        currentOutputIndex++;
                        if (currentOutputIndex >= outputMachines.Count) {
                            currentOutputIndex = 0;
                        }

                        // Now attempt to move material out to next output machine - use 'first one wins'
                        if (outputMachines[currentOutputIndex].TakeMaterial(materialOnHand, myMachineTileX, myMachineTileY) == FactoryConstants.eMachineResponseCode.OKAY) {
                            materialQuantityOnHand--;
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

                // Update our status light for players to see
                refreshStatusLight();

            }
        }

        /// <summary>
        /// Accepts in any status. The first material fixes the type, and matching types add to the
        /// quantity.
        /// </summary>
        public override FactoryConstants.eMachineResponseCode TakeMaterial(FactoryMaterial material, int sourceX, int sourceY) {

            FactoryConstants.eMachineResponseCode responseCode = FactoryConstants.eMachineResponseCode.OKAY;
            if (machineEmptyAndClean) {

                machineEmptyAndClean = false;

                materialOnHand = material;
                materialQuantityOnHand += material.MaterialQuantity;

                // This is our signal that the machine is not empty. Price we pay for simulated storage just for gameplay/challenge nicety...
                responseCode = FactoryConstants.eMachineResponseCode.OKAY;
            }
            else {

                if (material.MaterialType == materialOnHand.MaterialType) {

                    materialQuantityOnHand += material.MaterialQuantity;
                    responseCode = FactoryConstants.eMachineResponseCode.OKAY;
                }
                else {

                    // A mismatched type jams the splitter, which then stops distributing until
                    // UnJamMachine resets it.
                    currentMachineStatus = FactoryConstants.eMachineStatus.JAMMED;
                    responseCode = FactoryConstants.eMachineResponseCode.MACHINE_DOWN;

                }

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

        /// <summary>
        /// Drops whatever is held, so the next material fixes the type again. An empty splitter
        /// logs "nothing" for its type.
        /// </summary>
        public override void UnJamMachine() {

            Debug.Log("Splitter Request Purge: " + materialQuantityOnHand + " units of " + (materialOnHand != null ? materialOnHand.MaterialType.ToString() : "nothing"));

            machineEmptyAndClean = true;
            materialQuantityOnHand = 0;
            materialOnHand = null;
            currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;

        }

    }

}

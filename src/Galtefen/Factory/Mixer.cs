using System.Collections.Generic;
using UnityEngine;

namespace Galtefen.Factory
{

    /// <summary>
    /// Combines one unit of every distinct material on hand into a single mix result, once every
    /// material slot matches a connected input.
    /// </summary>
    public class Mixer : MachineBase
    {

        /// <summary>
        /// Seconds between mixing attempts. The counter counts down from here.
        /// </summary>
        private float materialProductionInterval = 1f;

        private float materialProductionCounter;

        // Keep track of which input materials we currently have on-hand
        private Dictionary<FactoryConstants.eFactoryMaterials, int> materialQuantities = new Dictionary<FactoryConstants.eFactoryMaterials, int>();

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
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.NORTH] = FactoryConstants.eMachineConnectionType.INPUT;
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.EAST] = FactoryConstants.eMachineConnectionType.OUTPUT;
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.SOUTH] = FactoryConstants.eMachineConnectionType.INPUT;
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.WEST] = FactoryConstants.eMachineConnectionType.INPUT;
        }

        /// <summary>
        /// Runs on the timer unless powered off. Inputs are only accepted while WAITING or
        /// WORKING_OKAY, so the status set here also gates TakeMaterial.
        /// </summary>
        public override void PerformMachineProcessingCycle() {

            // This is our "lag time"
            materialProductionCounter -= TimeManager.Instance.DeltaTime;

            // The counter starts at zero, so the first cycle acts at once. After that it acts
            // about once per interval, and leftover negative time is discarded rather than carried
            // over.
            if (materialProductionCounter <= 0f && currentMachineStatus != FactoryConstants.eMachineStatus.POWERED_OFF) {

                // Reset our timer
                materialProductionCounter = materialProductionInterval;

                // Figure out how many different, active, inputs we have
                int inputCount = getConnectedInputCount();

                // The mixer needs two inputs since it mixes things!
                if (inputCount < 2) {

                    // With fewer than two connected inputs nothing is mixed, but materials already
                    // held are kept.
                    currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
                    Debug.Log("WAITING: inputs=" + inputCount);

                }
                else {

                    // Counts distinct material types held, not total units. For example, two
                    // inputs holding 3 and 0 units give 2.
                    int usedMaterialMachines = 0;

                    foreach (KeyValuePair<FactoryConstants.eFactoryMaterials, int> type in materialQuantities) {
                        usedMaterialMachines++;
                    }

                    // Mixing only starts when each connected input has contributed its own type.
                    // More types than inputs means something got mixed in that cannot be accounted
                    // for.
                    if (usedMaterialMachines == inputCount) {

                        Debug.Log("I have " + inputCount + " inputs");
                        currentMachineStatus = FactoryConstants.eMachineStatus.WORKING_OKAY;

                        // We are ready for mixing!
                        // Start by figuring out if we have enough of each material (could extend this
                        // for recipes that use different amounts)
                        bool canCreateOutput = true;
                        // Keys are kept at zero after use, so a type drained to 0 still counts
                        // toward the type total and blocks the next mix until it is refilled.
                        foreach (KeyValuePair<FactoryConstants.eFactoryMaterials, int> type in materialQuantities) {
                            if (type.Value < 1) {
                                canCreateOutput = false;
                                break;
                            }
                        }

                        if (canCreateOutput) {

                            // Keys are copied first because changing values while enumerating the
                            // dictionary itself would throw.
                            List<FactoryConstants.eFactoryMaterials> matKeys = new List<FactoryConstants.eFactoryMaterials>();
                            foreach (KeyValuePair<FactoryConstants.eFactoryMaterials, int> type in materialQuantities) {
                                matKeys.Add(type.Key);
                            }

                            FactoryMaterial outputMaterial = FactoryActions.GetMixResult(matKeys);

                            MachineConnection outputMachineConnection = getOutputMachineConnection();

                            if (outputMachineConnection != null) {

                                if (outputMachineConnection.ConnectedMachine.TakeMaterial(outputMaterial, this.myMachineTileX, this.myMachineTileY) == FactoryConstants.eMachineResponseCode.OKAY) {

                                    currentMachineStatus = FactoryConstants.eMachineStatus.WORKING_OKAY;

                                    // Subtract one from each material. Inputs are consumed only
                                    // once the output accepts, so a refused batch is retried.
                                    for (int i = 0; i < matKeys.Count; i++) {
                                        materialQuantities[matKeys[i]] -= 1;
                                    }

                                    if (outputMaterial.MaterialType == FactoryConstants.eFactoryMaterials.JUNK) {
                                        // Junk is only counted as waste when it was actually
                                        // handed on.
                                        Factory.Instance.RegisterWaste(1);
                                    }
                                }
                                else {

                                    currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
                                    Debug.Log("Mixer '" + this.ToString() + "' waiting to give output.");

                                }

                            }
                            else {

                                // With no output connection, the inputs are kept for a later cycle.
                                currentMachineStatus = FactoryConstants.eMachineStatus.BLOCKED;
                                Debug.Log("Mixer '" + this.ToString() + "' blocked. I have no machine to give the output to.");

                            }

                        }
                    }
                    else if (usedMaterialMachines < inputCount) {

                        Debug.Log("Waiting because I have " + usedMaterialMachines + " materials and only " + inputCount + " inputs.");
                        currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;

                    }
                    else if (usedMaterialMachines > inputCount) {

                        Debug.Log("<color=red>***Purge Required: " + usedMaterialMachines + " mats, but I have " + inputCount + " inputs.</color>");
                        // Only UnJamMachine can clear this, because JAMMED stops both intake and
                        // mixing.
                        currentMachineStatus = FactoryConstants.eMachineStatus.JAMMED;

                    }
                    else {
                        Debug.Log("I dont know what happened.");
                        currentMachineStatus = FactoryConstants.eMachineStatus.UNDEFINED;
                    }

                }

            }

            refreshStatusLight();

        }

        /// <summary>
        /// Adds the sender's whole MaterialQuantity to that type's tally. In any status other than
        /// WAITING or WORKING_OKAY it refuses with MACHINE_FULL, so the sender keeps the material.
        /// </summary>
        public override FactoryConstants.eMachineResponseCode TakeMaterial(FactoryMaterial material, int sourceX, int sourceY) {

            FactoryConstants.eMachineResponseCode responseCode = FactoryConstants.eMachineResponseCode.OKAY;

            if (currentMachineStatus == FactoryConstants.eMachineStatus.WAITING || currentMachineStatus == FactoryConstants.eMachineStatus.WORKING_OKAY) {

                responseCode = FactoryConstants.eMachineResponseCode.OKAY;

                // Handle material quantities...
                if (materialQuantities.ContainsKey(material.MaterialType)) {

                    // Already have one of those...
                    materialQuantities[material.MaterialType] += material.MaterialQuantity;

                }
                else {

                    // We can only handle so many inputs...
                    if (materialQuantities.Count <= 3) {
                        // Count <= 3 lets a fourth distinct type in, so up to four types can be
                        // held, one per side.
                        materialQuantities.Add(material.MaterialType, material.MaterialQuantity);
                    }
                    else {
                        Debug.LogError("Mixer '" + this.ToString() + "' has too many materials. Need to purge and try again.");
                        currentMachineStatus = FactoryConstants.eMachineStatus.JAMMED;
                        // The sender is told the machine is down, and this machine stays JAMMED
                        // until purged.
                        responseCode = FactoryConstants.eMachineResponseCode.MACHINE_DOWN;
                    }

                }

            }
            else {

                // Jammed, blocked or powered off, the sender keeps its material.
                // It's not us filling this machine up. Need to wait for this machine to get enough room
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
        /// Drops every held material without registering waste. Status is left unchanged, so a
        /// JAMMED mixer stays JAMMED here.
        /// </summary>
        public override void UnJamMachine() {

            Debug.Log("Request Purge: matQty.Count=" + materialQuantities.Count);
            materialQuantities.Clear();
            Debug.Log("Purge Complete: matQty.Count=" + materialQuantities.Count);

        }

    }

}

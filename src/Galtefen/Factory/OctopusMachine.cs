using UnityEngine;

namespace Galtefen.Factory
{

    /// <summary>
    /// Source machine that pushes the same serialized material to every connected output port each
    /// interval. It ignores its own power status.
    /// </summary>
    public class OctopusMachine : MachineBase {

        // Just used to debug outputs
        [SerializeField]
        FactoryMaterial materialProduced;

        private float materialProductionInterval = 1f;

        private float materialProductionCounter;

        [SerializeField]
        private GameObject outputEffectTestPrefab;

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
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.EAST] = FactoryConstants.eMachineConnectionType.INPUT;
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.SOUTH] = FactoryConstants.eMachineConnectionType.OUTPUT;
            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.WEST] = FactoryConstants.eMachineConnectionType.OUTPUT;

        }

        public override void PerformMachineProcessingCycle() {

            // This is our "lag time"
            materialProductionCounter += TimeManager.Instance.DeltaTime;

            // Counts up and then resets to zero, dropping any overshoot. With a 1 second interval
            // and a frame landing at 1.04 s, the next push is measured from that frame.
            if (materialProductionCounter >= materialProductionInterval) {

                // Reset our timer
                materialProductionCounter = 0f;

                // For this machine, we just output the same material to all ports
                for (int i = 0; i < machineConnections.Length; i++) {

                    // Only care if this port is connected, and is marked as an output
                    if (machineConnections[i] != null && connectionPorts[i] == FactoryConstants.eMachineConnectionType.OUTPUT) {

                        FactoryConstants.eMachineResponseCode responseCode = machineConnections[i].ConnectedMachine.TakeMaterial(materialProduced, myMachineTileX, myMachineTileY);
                        if (responseCode == FactoryConstants.eMachineResponseCode.OKAY) {

                            // A new effect object is spawned for every accepted hand-off and is
                            // never destroyed here.
                            GameObject fx = Instantiate(outputEffectTestPrefab);
                            fx.transform.position = this.transform.position + this.transform.up;

                        }
                        else {
                            Debug.Log(this.ToString() + " failed to give " + machineConnections[i].ConnectedMachine.ToString() + " material (" + materialProduced.ToString() + "). Reason='" + responseCode + "'");
                        }

                    }

                }

            }

        }

        /// <summary>
        /// Always returns OKAY and keeps nothing.
        /// </summary>
        public override FactoryConstants.eMachineResponseCode TakeMaterial(FactoryMaterial material, int sourceX, int sourceY) {

            // Octo Machines are 'sources', so they do not take materials. Just say "OK"
            // so the 'sender' can mark it as used and move on.
            return FactoryConstants.eMachineResponseCode.OKAY;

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

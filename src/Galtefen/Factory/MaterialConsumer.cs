/*
 * Ends a line of machines: it has a single west input, does no timed work, and accepts and
 * discards every material offered to it, whatever its power status.
 */
using UnityEngine;

namespace Galtefen.Factory
{

    public class MaterialConsumer : MachineBase
    {

        public override void ConfigureConnectionPorts() {

            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.WEST] = FactoryConstants.eMachineConnectionType.INPUT;

        }

        public override void PerformMachineProcessingCycle() {

            // Nothing to do here - just consume materials transferred to us...

        }

        /// <summary>
        /// Always returns OKAY, even when powered off, so a sending machine such as the Molder
        /// treats the hand-off as done; the material and source coordinates are not kept.
        /// </summary>
        public override FactoryConstants.eMachineResponseCode TakeMaterial(FactoryMaterial material, int sourceX, int sourceY) {

            Debug.Log("MaterialConsumer '" + this.ToString() + "' ate the material at the end of he line. Yum.");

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

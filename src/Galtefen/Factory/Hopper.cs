using System.Collections.Generic;
using UnityEngine;

namespace Galtefen.Factory
{

    /// <summary>
    /// Ingredient source: while powered on, hands one unit of the chosen raw material to each linked
    /// output once per interval, passing it east.
    /// </summary>
    public class Hopper : MachineBase {

        private float materialProductionInterval = 1f;

        private float materialProductionCounter;

        /// <summary>
        /// What a hopper can supply, in the order the material dropdown lists them.
        /// </summary>
        private FactoryConstants.eFactoryMaterials[] availableMaterials = {
            FactoryConstants.eFactoryMaterials.GRANULATED_SUGAR,
            FactoryConstants.eFactoryMaterials.COCOA,
            FactoryConstants.eFactoryMaterials.MILK_INGREDIENTS,
            FactoryConstants.eFactoryMaterials.NUTS,
            FactoryConstants.eFactoryMaterials.RICE
        };

        private int currentMaterialIndex;

        public override void ConfigureConnectionPorts() {

            connectionPorts[(int)FactoryConstants.eMachineConnectionSide.EAST] = FactoryConstants.eMachineConnectionType.OUTPUT;

        }

        /// <summary>
        /// Only runs while powered on, and the status stays POWERED_ON whether or not the outputs
        /// accept; a refused unit is simply not supplied.
        /// </summary>
        public override void PerformMachineProcessingCycle() {
            if (currentMachineStatus == FactoryConstants.eMachineStatus.POWERED_ON) {

                // This is our "lag time"
                materialProductionCounter -= TimeManager.Instance.DeltaTime;

                if (materialProductionCounter <= 0f) {

                    // Reset our timer
                    materialProductionCounter = materialProductionInterval;

                    FactoryMaterial material = FactoryResourcePool.Instance.GetFactoryMaterial(availableMaterials[currentMaterialIndex]);
                    foreach (FactoryMachine outputMachine in getConnectedOutputMachines()) {
                        outputMachine.TakeMaterial(material, this.myMachineTileX, this.myMachineTileY);
                    }

                }

            }

            // Update our status light for players to see
            refreshStatusLight();
        }

        /// <summary>
        /// Always returns OKAY and keeps nothing, as a source does.
        /// </summary>
        public override FactoryConstants.eMachineResponseCode TakeMaterial(FactoryMaterial material, int sourceX, int sourceY) {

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

        /// <summary>
        /// Friendly names of the materials on offer, for the material dropdown.
        /// </summary>
        public List<string> GetAvailableMaterialList() {

            List<string> materialNames = new List<string>();
            for (int i = 0; i < availableMaterials.Length; i++) {
                materialNames.Add(FactoryResourcePool.Instance.GetFactoryMaterial(availableMaterials[i]).MaterialName);
            }

            return materialNames;

        }

        public int GetIndexOfCurrentSelectedMaterial() {

            return currentMaterialIndex;

        }

        public void ChangeHopperMaterialToTypeAtIndex(int index) {

            currentMaterialIndex = index;

        }

    }

}

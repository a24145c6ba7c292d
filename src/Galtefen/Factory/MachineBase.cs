using System.Collections.Generic;
using UnityEngine;

namespace Galtefen.Factory
{

    /// <summary>
    /// Base class for every machine that is not a conveyor. Each side has a port type and, once a
    /// conveyor beside it is linked, a connection; both arrays are indexed by eMachineConnectionSide.
    /// </summary>
    public abstract class MachineBase : FactoryMachine {

        [SerializeField, Tooltip("If true, this machine can jam and shows the clear-jam button when it does.")]
        private bool canGetJammed;

        /// <summary>
        /// UNDEFINED on every side until ConfigureConnectionPorts sets the ones the machine uses.
        /// </summary>
        protected FactoryConstants.eMachineConnectionType[] connectionPorts = new FactoryConstants.eMachineConnectionType[4];

        /// <summary>
        /// Null where nothing is linked. Only INPUT and OUTPUT sides are ever linked.
        /// </summary>
        protected MachineConnection[] machineConnections = new MachineConnection[4];

        /// <summary>
        /// Sets the type of each side. Factory calls it right after placing the machine, before any
        /// linking.
        /// </summary>
        public abstract void ConfigureConnectionPorts();

        public abstract void PowerOnMachine();

        public abstract void PowerOffMachine();

        public abstract void UnJamMachine();

        /// <summary>
        /// Set per prefab; GameUIManager only offers the clear-jam button on machines that can jam.
        /// </summary>
        public bool CanGetJammed {
            get { return canGetJammed; }
        }

        public bool IsJammed() {
            return currentMachineStatus == FactoryConstants.eMachineStatus.JAMMED;
        }

        #region FactoryMachine Overrides

        public override void PerformInitialSetup(FactoryMachine[] adjacentMachines) {

            linkToAdjacentConveyors(adjacentMachines);

        }

        public override void RefreshMachineSetup() {

            linkToAdjacentConveyors(Factory.Instance.GetAdjacentMachines(myMachineTileX, myMachineTileY));

        }

        public override void TeardownMachineSetup(FactoryMachine[] adjacentMachines) {

            for (int i = 0; i < adjacentMachines.Length; i++) {

                if (adjacentMachines[i] != null && adjacentMachines[i].IsConveyor()) {
                    adjacentMachines[i].GetComponent<Conveyor>().DisconnectFromMachine(this);
                }
                else if (adjacentMachines[i] != null && adjacentMachines[i].IsMachine()) {
                    adjacentMachines[i].GetComponent<MachineBase>().RemoveAllConnectionsToTile(myMachineTileX, myMachineTileY);
                }

            }

            if (myErrorFlag != null) {
                GameObject.Destroy(myErrorFlag.gameObject);
            }

        }

        public override string GetInformationString() {

            string returnInfo = "";
            returnInfo += "Name: " + MachineType + " (" + myMachineTileX + "," + myMachineTileY + ")" + "\n";
            returnInfo += "Status: " + currentMachineStatus + "\n";
            returnInfo += "Machine Connections:\n";
            for (int i = 0; i < machineConnections.Length; i++) {
                if (machineConnections[i] != null) {
                    returnInfo += (FactoryConstants.eMachineConnectionSide)i + ": " + connectionPorts[i] + " to (" + machineConnections[i].ConnectedMachine.MachineTileX + "," + machineConnections[i].ConnectedMachine.MachineTileY + ")" + "\n";
                }
            }

            return returnInfo;

        }

        #endregion

        /// <summary>
        /// Drops every link to the machine at the given tile, as when that machine is removed.
        /// </summary>
        public void RemoveAllConnectionsToTile(int x, int y) {

            for (int i = 0; i < machineConnections.Length; i++) {
                if (machineConnections[i] != null && machineConnections[i].ConnectedMachine.MachineTileX == x && machineConnections[i].ConnectedMachine.MachineTileY == y) {
                    machineConnections[i] = null;
                }
            }

        }

        /// <summary>
        /// Counts the linked INPUT sides, not the material that came through them.
        /// </summary>
        protected int getConnectedInputCount() {

            int inputCount = 0;
            for (int i = 0; i < machineConnections.Length; i++) {
                if (machineConnections[i] != null && connectionPorts[i] == FactoryConstants.eMachineConnectionType.INPUT) {
                    inputCount++;
                }
            }

            return inputCount;

        }

        /// <summary>
        /// The first linked OUTPUT side in side order, or null when no output is linked.
        /// </summary>
        protected MachineConnection getOutputMachineConnection() {

            for (int i = 0; i < machineConnections.Length; i++) {
                if (machineConnections[i] != null && connectionPorts[i] == FactoryConstants.eMachineConnectionType.OUTPUT) {
                    return machineConnections[i];
                }
            }

            return null;

        }

        /// <summary>
        /// The machines on every linked OUTPUT side, in side order (north, east, south, west).
        /// </summary>
        protected List<FactoryMachine> getConnectedOutputMachines() {

            List<FactoryMachine> outputMachines = new List<FactoryMachine>();
            for (int i = 0; i < machineConnections.Length; i++) {
                if (machineConnections[i] != null && connectionPorts[i] == FactoryConstants.eMachineConnectionType.OUTPUT) {
                    outputMachines.Add(machineConnections[i].ConnectedMachine);
                }
            }

            return outputMachines;

        }

        /// <summary>
        /// Links every free INPUT or OUTPUT side to the conveyor beside it, if any. A side that is
        /// already linked is left alone, so refreshing never links the same conveyor twice. The
        /// link is kept only when the conveyor accepts it.
        /// </summary>
        private void linkToAdjacentConveyors(FactoryMachine[] adjacentMachines) {

            for (int i = 0; i < connectionPorts.Length; i++) {

                if ((connectionPorts[i] == FactoryConstants.eMachineConnectionType.INPUT || connectionPorts[i] == FactoryConstants.eMachineConnectionType.OUTPUT) &&
                    machineConnections[i] == null && adjacentMachines[i] != null && adjacentMachines[i].IsConveyor()) {

                    if (adjacentMachines[i].GetComponent<Conveyor>().ConnectToMachine(this, connectionPorts[i])) {
                        machineConnections[i] = new MachineConnection(adjacentMachines[i]);
                    }

                }

            }

        }

    }

    /// <summary>
    /// One link from a machine's side to the machine beside it (always a conveyor).
    /// </summary>
    public class MachineConnection {

        private FactoryMachine _connectedMachine;

        public FactoryMachine ConnectedMachine { get => _connectedMachine; }

        public MachineConnection(FactoryMachine connectedMachine) {
            _connectedMachine = connectedMachine;
        }

    }

}

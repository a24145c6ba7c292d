/*
 * Holds designer-authored data for one kind of factory machine as a ScriptableObject asset created
 * from the editor's asset menu. Values are set in the Inspector through private serialized fields
 * and are exposed only through getter properties, so code at run time can read them but not change
 * them.
 */
using UnityEngine;

namespace Galtefen.Factory
{

    /*
     * A scriptable object used to define the data for a machine type.
     */
    [System.Serializable, CreateAssetMenu(menuName = "Example Studio/Factory Machine Data")]
	public class FactoryMachineData : ScriptableObject
	{

        [SerializeField]
        [Tooltip("The friendly name of this machine (e.g. 'Ingredients Hopper')")]
        private string machineName                                  = "";

        [SerializeField]
        [Tooltip("The friendly description of this machine (e.g. 'A hopper provides an origin source for all ingredients. Connect to a conveyor to supply other machines with raw ingredients.')")]
        private string machineDescription                           = "";

        /// <summary>
        /// An enum field left unset in the Inspector takes the enum's zero member as its value.
        /// </summary>
        [SerializeField]
        [Tooltip("")]
        private FactoryConstants.eFactoryMachines machineType;

        [SerializeField]
        [Tooltip("")]
        private Sprite machineThumbnail;

        public FactoryConstants.eFactoryMachines MachineType        { get { return machineType; } }
        public Sprite MachineThumbnail                              { get { return machineThumbnail; } }

        public string MachineName                                   { get { return machineName; } }
        public string MachineDescription                            { get { return machineDescription; } }


        public override string ToString()
        {
            // Gives text such as MachineData['HOPPER',name=Ingredients Hopper], and an empty name
            // leaves nothing after the equals sign.
            return "MachineData['" + machineType + "',name=" + machineName + "]";
        }

    }
}

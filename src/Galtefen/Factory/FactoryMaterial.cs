/*
 * Describes one kind of factory material, such as a given quantity of an ingredient, as a
 * ScriptableObject asset made from the editor's asset menu. Designers fill in the private
 * serialized fields in the Inspector, and code reads them only through getter properties.
 */
using UnityEngine;

namespace Galtefen.Factory
{

    /*
     * A scriptable object used to define the data for a factory material type.
     */
    [System.Serializable, CreateAssetMenu(menuName = "Example Studio/Factory Material")]
	public class FactoryMaterial : ScriptableObject
	{

        [SerializeField]
        [Tooltip("The friendly name of this material (e.g. 'Granulated Sugar')")]
        private string materialName                            = "";

        [SerializeField]
        [Tooltip("The friendly description of this material (e.g. 'Pure granulated sugar. Ready for mixing.')")]
        private string materialDescription                      = "";

        [SerializeField]
        [Tooltip("The type of this material (e.g. Sugar)")]
        private FactoryConstants.eFactoryMaterials materialType;

        /// <summary>
        /// An unset quantity is 0, and no range check is applied to the value entered.
        /// </summary>
        [SerializeField]
        [Tooltip("The quantity of this material (e.g. '1 unit of sugar' vs. '10 units of sugar')")]
        private int materialQuantity;

        public FactoryConstants.eFactoryMaterials MaterialType  { get { return materialType; } }
        public string MaterialName                              { get { return materialName; } }
        public string MaterialDescription                       { get { return materialDescription; } }
        public int MaterialQuantity                             { get { return materialQuantity; } }


        public override string ToString()
        {
            // Leaves out name and description, so a material with quantity 10 prints as
            // Mat['<type>',qty=10].
            return "Mat['" + materialType + "',qty=" + materialQuantity + "]";
        }

    }
}

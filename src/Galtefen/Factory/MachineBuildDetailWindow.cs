/*
 * Detail panel for the machine chosen to build. GameUIManager fills it through
 * PopulateBuildDetails, and its buttons call back into GameUIManager.Instance to close it or to
 * switch to the build tool.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Galtefen.Factory {
    public class MachineBuildDetailWindow : MonoBehaviour
    {

        [SerializeField]
        private Image machineThumbnal;
        [SerializeField]
        private TextMeshProUGUI machineNameLabel;
        [SerializeField]
        private TextMeshProUGUI machineDescriptionLabel;

        // Start is called before the first frame update
        void Start()
        {
        }
                
        /// <summary>
        /// Copies the thumbnail, name and description from machineData; a null machineData throws
        /// here.
        /// </summary>
        public void PopulateBuildDetails(FactoryMachineData machineData) {

            machineThumbnal.overrideSprite = machineData.MachineThumbnail;
            machineNameLabel.text = machineData.MachineName;
            machineDescriptionLabel.text = machineData.MachineDescription;

        }

        public void CloseWindow() {

            GameUIManager.Instance.HideMachineBuildDetailWindow();

        }

        public void BuildThisMachine() {

            GameUIManager.Instance.UseBuildTool();
            GameUIManager.Instance.HideMachineBuildDetailWindow();

        }

    }
}

/*
 * Drives the factory game's on-screen HUD. It keeps a single active instance, wires buttons to
 * MouseTools, TimeManager, the game menu and the selected machine, and keeps labels in step with
 * those systems. Start builds the machine build detail window and the game menu from prefabs, so
 * any method that touches them relies on Start having run with enableUIOnStart set. The machine
 * picker and the detail window share currentMachineData, which is re-read from FactoryResourcePool
 * whenever MouseTools' build selection may have changed. The selected-machine window caches
 * selectedMachine, so the power, jam and material controls act on whatever machine was last shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace Galtefen.Factory {
    public class GameUIManager : MonoBehaviour {

        // Singleton pattern
        private static GameUIManager _instance;
        /// <summary>
        /// Set by the first Awake; later copies destroy themselves, so Instance stays the first one
        /// that woke.
        /// </summary>
        public static GameUIManager Instance { get { return _instance; } }

        /// <summary>
        /// Seconds, counted in TimeManager delta time, between refreshes of the waste label.
        /// </summary>
        private float wasteUpdateInterval = 1.0f;

        [Header("Debug")]
        [SerializeField, Tooltip("If true, UI Canvas will be enabled on scene start")]
        private bool enableUIOnStart = true;

        [SerializeField, Tooltip("The core UI Canvas")]
        private GameObject gameUI;

        // Selected-tool info
        [Header("Current Tool Information")]
        [SerializeField]
        private TextMeshProUGUI selectedToolText;
        [SerializeField]
        private ToolSelectionButton buildToolButton;
        [SerializeField]
        private ToolSelectionButton selectToolButton;

        // Time Scale
        [Header("Time Scale")]
        [SerializeField]
        private TextMeshProUGUI timeScaleText;
        private static readonly string pausedTimeLabel = "Paused Time";
        private static readonly string regularTimeLabel = "1x Time";
        private static readonly string fastTimeLabel = "10x Time";


        // Machine Selection Related
        [Header("Machine Selection")]
        [SerializeField]
        private Image selectedMachineThumbnail;
        [SerializeField]
        private TextMeshProUGUI selectedMachineLabelText;
        [SerializeField]
        private GameObject machineBuildDetailWindowPrefab;
        /// <summary>
        /// Created in Start from machineBuildDetailWindowPrefab; its activeSelf serves as the
        /// open/closed state of the detail window.
        /// </summary>
        private MachineBuildDetailWindow myMachineBuildDetailWindow;

        /// <summary>
        /// Data for the machine MouseTools has selected to build; shared by the picker thumbnail
        /// and the detail window.
        /// </summary>
        private FactoryMachineData currentMachineData;

        // Selected-Machine Info Related
        [Header("Current Machine Information")]
        [SerializeField]
        private GameObject machineInfoWindow;
        [SerializeField]
        private TextMeshProUGUI machineInfoText;

        [SerializeField]
        private GameObject powerButton;
        [SerializeField]
        private TextMeshProUGUI powerButtonText;

        [SerializeField]
        private GameObject clearJamButton;

        /// <summary>
        /// Last machine passed to RefreshSelectedMachineWindow; the power, jam and material
        /// handlers act on it.
        /// </summary>
        private FactoryMachine selectedMachine;

        // Material Selection Related
        [Header("Material Selection")]
        [SerializeField]
        private GameObject materialDropdownLabel;

        [SerializeField]
        private TMP_Dropdown materialDropdown;

        // Game Menu
        [Header("Game Menu")]
        [SerializeField]
        private GameObject factoryGameMenuPrefab;
        private FactoryGameMenu myMenu;

        // Recipe Guide
        [Header("Recipe Guide")]
        [SerializeField]
        private GameObject recipeGuide;

        // Tutorial
        [Header("Tutorial")]
        [SerializeField]
        private GameObject gameplayTutorialCompleteMessage;


        // End Game
        [Header("End Game")]
        [SerializeField]
        private GameObject endGameScreen;

        // Waste Display
        [Header("Waste Display")]
        [SerializeField]
        private TextMeshProUGUI wasteLabelText;
        /// <summary>
        /// Starts at zero, so the first Update refreshes the waste label at once.
        /// </summary>
        private float wasteUpdateCounter;


        void Awake() {

            // The return keeps the duplicate from overwriting _instance before it is destroyed.
            if (_instance != null) {

                Debug.LogWarning("GameUIManager:: Duplicate instance found. Deleting second one.");
                Destroy(this.gameObject);
                return;

            }

            _instance = this;

        }

        void Start() {

            // Only logs and carries on; gameUI, the prefabs, the tool buttons and the time and
            // waste labels are not part of this check.
            if (!machineInfoText || !machineInfoWindow || !selectedToolText || !powerButtonText || !powerButton || !materialDropdownLabel || !materialDropdown || !clearJamButton) {

                Debug.LogError("GameUIManager:: One or more core required UI components is not assigned!");

            }

            if (enableUIOnStart) {
                gameUI.SetActive(true);
                CloseSelectedMachineStatusWindow();
                // The detail window must exist before fetchInitialMachineData, because
                // refreshSelectedMachineDisplay reads its activeSelf. It is hidden first so that
                // refresh updates only the thumbnail and label.
                myMachineBuildDetailWindow = Instantiate<GameObject>(machineBuildDetailWindowPrefab).GetComponent<MachineBuildDetailWindow>();
                HideMachineBuildDetailWindow();
                fetchInitialMachineData();


                // Update's Escape handling calls into this menu, so that handling works only when
                // this branch ran.
                myMenu = Instantiate<GameObject>(factoryGameMenuPrefab).GetComponent<FactoryGameMenu>();
                // Each session starts with the build tool selected and its button toggled on.
                UseBuildTool();

            }
    
        }

        void Update() {

            // Escape flips the menu, using the menu's own MenuActive flag as the state.
            if (Input.GetKeyDown(KeyCode.Escape)) {

                if (myMenu.MenuActive) {
                    myMenu.DeactivateMenu();
                }
                else {
                    myMenu.ActivateMenu();
                }

            }


            // Example: with the 1.0 interval and a DeltaTime of 0.25 per frame, the label
            // refreshes every fourth frame. If DeltaTime stays at zero, the counter never falls
            // and the label is not refreshed.
            wasteUpdateCounter -= TimeManager.Instance.DeltaTime;

            if (wasteUpdateCounter <= 0) {
                wasteUpdateCounter = wasteUpdateInterval;
                wasteLabelText.text = "Waste Produced: " + Factory.Instance.GetWasteCount() + " units";
            }

        }


        public void RefreshSelectedTool(string toolText) {
            selectedToolText.text = "Current Tool: " + toolText;
        }

        /// <summary>
        /// Un-toggles the other button first, then switches the tool, then toggles this one, so
        /// only one tool button shows as pressed.
        /// </summary>
        public void UseBuildTool() {
            selectToolButton.ForceUnToggle();
            MouseTools.Instance.SwitchToTool(MouseTools.eToolType.BUILD_MACHINE);
            buildToolButton.ForceToggle();
        }

        /// <summary>
        /// Mirror of UseBuildTool for the select tool.
        /// </summary>
        public void UseSelectTool() {
            buildToolButton.ForceUnToggle();
            MouseTools.Instance.SwitchToTool(MouseTools.eToolType.SELECT);
            selectToolButton.ForceToggle();
        }

        public void PauseTime() {

            // TogglePauseTime decides the new scale, and the label follows its result rather than
            // any local state.
            FactoryConstants.eTimeScaleType result = TimeManager.Instance.TogglePauseTime();

            if (result == FactoryConstants.eTimeScaleType.PAUSED) {
                timeScaleText.text = pausedTimeLabel;
            }
            else if (result == FactoryConstants.eTimeScaleType.REGULAR_TIME) {
                timeScaleText.text = regularTimeLabel;
            }
            else if (result == FactoryConstants.eTimeScaleType.FAST_TIME) {
                timeScaleText.text = fastTimeLabel;
            }
            else {
                // An unexpected scale type is logged, and the label shows the regular-time text
                // with a "??" suffix.
                Debug.LogError("GameUIManager.PauseTime() given bad TogglePauseTime() result '" + result + "'.");
                timeScaleText.text = regularTimeLabel + "??";
            }

        }

        /// <summary>
        /// Sets the time scale and the label directly, without going through the pause toggle.
        /// </summary>
        public void UseFastForwardTime() {
            TimeManager.Instance.UseFastTime();
            timeScaleText.text = fastTimeLabel;
        }

        public void UseRegularTime() {
            TimeManager.Instance.UseRegularTime();
            timeScaleText.text = regularTimeLabel;
        }

        public void ActivateGameMenu() {

            myMenu.ActivateMenu();

        }

        public void DeactivateGameMenu() {

            myMenu.DeactivateMenu();

        }

        public void ShowTutorialAgain() {

            GameChallengeManager.Instance.BeginTutorial();

        }

        public void ShowGameplayTutorialCompleteMessage() {
            gameplayTutorialCompleteMessage.SetActive(true);
        }
        public void HideGameplayTutorialCompleteMessage() {
            gameplayTutorialCompleteMessage.SetActive(false);
        }


        /// <summary>
        /// MouseTools owns the build selection and returns the new machine type; this method only
        /// looks up its data and redraws, which also refreshes an open detail window.
        /// </summary>
        public void GetPreviousMachine() {

            FactoryConstants.eFactoryMachines resultingMachine = MouseTools.Instance.SelectPreviousMachineToBuild();
            currentMachineData = FactoryResourcePool.Instance.GetFactoryMachineData(resultingMachine);
            refreshSelectedMachineDisplay();

        }

        public void GetNextMachine() {

            FactoryConstants.eFactoryMachines resultingMachine = MouseTools.Instance.SelectNextMachineToBuild();
            currentMachineData = FactoryResourcePool.Instance.GetFactoryMachineData(resultingMachine);
            refreshSelectedMachineDisplay();

        }

        /// <summary>
        /// Same two steps as MachineBuildDetailWindow.BuildThisMachine: switch to the build tool,
        /// then close the detail window.
        /// </summary>
        public void BuildThisMachine() {

            UseBuildTool();
            HideMachineBuildDetailWindow();

        }

        /// <summary>
        /// Used by Start once the detail window exists; it follows the same steps as
        /// ForceRefreshOfMachineData.
        /// </summary>
        private void fetchInitialMachineData() {

            FactoryConstants.eFactoryMachines resultingMachine = MouseTools.Instance.GetDataForSelectedMachineToBuild();
            currentMachineData = FactoryResourcePool.Instance.GetFactoryMachineData(resultingMachine);
            refreshSelectedMachineDisplay();

        }
        /// <summary>
        /// Re-reads the current build selection without moving it, then redraws the picker.
        /// </summary>
        public void ForceRefreshOfMachineData() {

            FactoryConstants.eFactoryMachines resultingMachine = MouseTools.Instance.GetDataForSelectedMachineToBuild();
            currentMachineData = FactoryResourcePool.Instance.GetFactoryMachineData(resultingMachine);
            refreshSelectedMachineDisplay();

        }

        /// <summary>
        /// Touches the detail window only if it is already open, and re-reads the selection before
        /// repopulating it, so an open window follows previous/next clicks.
        /// </summary>
        private void refreshSelectedMachineDisplay() {

            selectedMachineThumbnail.overrideSprite = currentMachineData.MachineThumbnail;
            selectedMachineLabelText.text = currentMachineData.MachineName;

            if (myMachineBuildDetailWindow.gameObject.activeSelf) {
                FactoryConstants.eFactoryMachines resultingMachine = MouseTools.Instance.GetDataForSelectedMachineToBuild();
                currentMachineData = FactoryResourcePool.Instance.GetFactoryMachineData(resultingMachine);

                myMachineBuildDetailWindow.PopulateBuildDetails(currentMachineData);
                myMachineBuildDetailWindow.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// Opening always re-reads the selection and populates the window before showing it, so a
        /// freshly opened window reflects the latest selection.
        /// </summary>
        public void ToggleMachineBuildDetailWindow() {

            if (myMachineBuildDetailWindow.gameObject.activeSelf) {

                HideMachineBuildDetailWindow();

            }
            else {

                FactoryConstants.eFactoryMachines resultingMachine = MouseTools.Instance.GetDataForSelectedMachineToBuild();
                currentMachineData = FactoryResourcePool.Instance.GetFactoryMachineData(resultingMachine);
                myMachineBuildDetailWindow.PopulateBuildDetails(currentMachineData);
                myMachineBuildDetailWindow.gameObject.SetActive(true);

            }

        }

        public void HideMachineBuildDetailWindow() {

            myMachineBuildDetailWindow.gameObject.SetActive(false);

        }

        /// <summary>
        /// machine must be non-null, because GetInformationString is called on it unconditionally.
        /// selectionChanged is true exactly when machine is non-null and differs from the current
        /// selection.
        /// </summary>
        public void RefreshSelectedMachineWindow(FactoryMachine machine) {

            // Gates the dropdown rebuild, so repeated refreshes of the same hopper keep its
            // options and shown value instead of resetting them.
            bool selectionChanged = false;

            if ((this.selectedMachine == null && machine != null) || (machine != this.selectedMachine && machine != null)) {
                selectionChanged = true;
            }

            this.selectedMachine = machine;
            machineInfoText.text = machine.GetInformationString();

            // A machine without a MachineBase component gets none of the power, material or jam
            // controls (see the else branch).
            if (machine.GetComponent<MachineBase>())
            {
                powerButton.SetActive(true);

                // The button text names the action: a powered-off machine offers ON, and any other
                // status offers OFF.
                if (machine.CurrentMachineStatus == FactoryConstants.eMachineStatus.POWERED_OFF)
                {
                    powerButtonText.text = "Turn Power\nON";
                }
                else
                {
                    powerButtonText.text = "Turn Power\nOFF";
                }

                // When the same hopper is refreshed again, neither the options nor the label's
                // visibility is changed.
                if (machine.GetComponent<Hopper>()) {

                    if (selectionChanged) {

                        materialDropdown.ClearOptions();

                        foreach (string materialType in machine.GetComponent<Hopper>().GetAvailableMaterialList()) {
                            materialDropdown.options.Add(new TMP_Dropdown.OptionData(materialType));
                        }

                        // The hopper's current material index picks the matching option, which
                        // relies on GetAvailableMaterialList and this index using the same order.
                        materialDropdown.value = machine.GetComponent<Hopper>().GetIndexOfCurrentSelectedMaterial();
                        materialDropdown.RefreshShownValue();
                        materialDropdownLabel.SetActive(true);
                    }

                }
                else {
                    materialDropdownLabel.SetActive(false);
                }

                // The jam button shows only on a machine that can jam and is jammed right now.
                if (machine.GetComponent<MachineBase>() && machine.GetComponent<MachineBase>().CanGetJammed) {

                    if (machine.GetComponent<MachineBase>().IsJammed()) {
                        clearJamButton.SetActive(true);
                    }
                    else {
                        clearJamButton.SetActive(false);
                    }

                }
                else {
                    clearJamButton.SetActive(false);
                }

            }
            else {
                powerButton.SetActive(false);
                materialDropdownLabel.SetActive(false);
                clearJamButton.SetActive(false);
            }

        }

        /// <summary>
        /// Acts on the cached selection and expects it to have a MachineBase. It does not redraw
        /// the window, so the button label changes only on the next RefreshSelectedMachineWindow.
        /// </summary>
        public void ToggleSelectedMachinePower() {

            if (selectedMachine != null) {

                if (selectedMachine.CurrentMachineStatus == FactoryConstants.eMachineStatus.POWERED_OFF) {
                    selectedMachine.GetComponent<MachineBase>().PowerOnMachine();
                }
                else {
                    selectedMachine.GetComponent<MachineBase>().PowerOffMachine();
                }

            }

        }

        public void ClearMachineJam() {

            // Checks for MachineBase before unjamming; hiding the jam button is left to the next
            // refresh.
            if (selectedMachine != null && selectedMachine.GetComponent<MachineBase>()) {
                selectedMachine.GetComponent<MachineBase>().UnJamMachine();
            }

        }

        /// <summary>
        /// Reads the index from the dropdown itself and passes it to the cached selection's Hopper,
        /// so the last machine shown must be a hopper.
        /// </summary>
        public void OnMaterialDropdownChanged(int selection) {

            selectedMachine.GetComponent<Hopper>().ChangeHopperMaterialToTypeAtIndex(materialDropdown.value);

        }

        public void CloseSelectedMachineStatusWindow() {
            machineInfoWindow.SetActive(false);
        }

        /// <summary>
        /// Shows the window first, then fills it and caches machine as the selection.
        /// </summary>
        public void ShowSelectedMachineStatusWindow(FactoryMachine machine) {
            machineInfoWindow.SetActive(true);
            RefreshSelectedMachineWindow(machine);
        }

        public void ToggleRecipeGuide() {

            if (recipeGuide.activeSelf) {
                recipeGuide.SetActive(false);
            }
            else {
                recipeGuide.SetActive(true);
            }

        }

        public void HideRecipeGuide() {
            recipeGuide.SetActive(false);
        }

        /// <summary>
        /// Fills the title and statistics on the EndGameDialog before activating the screen, so it
        /// appears already filled.
        /// </summary>
        public void ShowEndGameScreen(FactoryConstants.eChallengeScenarios scenario, FactoryStatistics stats) {
            endGameScreen.GetComponent<EndGameDialog>().SetScenarioTitle(scenario);
            endGameScreen.GetComponent<EndGameDialog>().SetStatistics(stats);
            endGameScreen.SetActive(true);
        }

        public void HideEndGameScreen() {
            endGameScreen.SetActive(false);
        }

    }

}

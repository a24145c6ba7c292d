using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

using Galtefen.Factory;
using static Galtefen.Factory.FactoryConstants;


namespace Galtefen.Factory
{

    /*
     * MouseTools is a class that handles mouse input. The actual in-game cursor is driven elsewhere (prefabs
     * usually). Simple left clicks result in tool-dependent action, such as building, selecting, etc.
     */
	public class MouseTools : MonoBehaviour
    {

        /// <summary>
        /// Values double as indices into toolCursors (NONE=0, UI_HOVER=1, BUILD_MACHINE=2,
        /// SELECT=3), so a new value needs a matching slot in that array.
        /// </summary>
        public enum eToolType { NONE = 0, UI_HOVER = 1, BUILD_MACHINE, SELECT }

        [Tooltip("The layer mask you want the mouse to pay attention to. Things in this mask get hit with ray from camera.")]
        [SerializeField] private LayerMask buildSurfaceMask = 0;
        [Tooltip("The layer mask of all the built factory machines. Things in this mask can be selected.")]
        [SerializeField] private LayerMask factoryMachinesMask = 0;

        /// <summary>
        /// Seconds between refreshes of the selected machine window. This is about 20 refreshes a
        /// second, timed with Unity's Time.deltaTime, so TimeManager's scale has no effect on it.
        /// </summary>
        private float UIRefreshInterval                             = 0.05f;
        /// <summary>
        /// Starts at 0, so the first frame with a selection refreshes at once. It is only counted
        /// down while a machine is selected and is not reset when the selection changes.
        /// </summary>
        private float UIRefreshCounter;

        /// <summary>
        /// Singleton. The first instance to reach Awake keeps it.
        /// </summary>
        private static MouseTools _instance;

        private bool hoveringOverUI;

        private ToolCursor[] toolCursors;
        private ToolCursor currentToolCursor;

        private eToolType currentTool                               = eToolType.BUILD_MACHINE;  
        private eToolType previousTool                              = eToolType.BUILD_MACHINE;

        [SerializeField]
        private GameObject gridCursorPrefab;
        private GridCursor myGridCursor;

        [SerializeField]
        private GameObject selectionHighlightPrefab;
        private GameObject mySelectionHighlight;

        /// <summary>
        /// The order here is the cycle order for the next/previous build selection. Index 0
        /// (CONVEYOR) is the default build item.
        /// </summary>
        private eFactoryMachines[] availableMachines = { eFactoryMachines.CONVEYOR, eFactoryMachines.HOPPER, eFactoryMachines.MIXER, eFactoryMachines.SPLITTER, eFactoryMachines.HEATER , eFactoryMachines.MOLDER, eFactoryMachines.COOLER, eFactoryMachines.DEMOLDER, eFactoryMachines.PACKAGER, eFactoryMachines.BOXER, eFactoryMachines.PALLETIZER };
        /// <summary>
        /// Index into availableMachines. The select methods keep it between 0 and Length - 1.
        /// </summary>
        private int selectedBuildItem;

        /// <summary>
        /// Only x and z are ever written, so the grid cursor stays at y = 0.
        /// </summary>
        private Vector3 cursorPosition                              = Vector3.zero;

        /// <summary>
        /// Only recomputed while the pointer is off the UI. It keeps its last value over the UI,
        /// where clicks are ignored anyway.
        /// </summary>
        private bool canBuild;

        FactoryMachine highlightedMachine;
        FactoryMachine selectedMachine;

        private int currentTileCoordX;
        private int currentTileCoordY;

        private bool initialized;

        // Debug
        [Header("Debug")]
        [SerializeField]
        [Tooltip("")]
        private bool drawDebugData = false;

        private GameObject debugCanvas;
        private TextMeshProUGUI debugText;
        private string debugString                                  = "";

        public static MouseTools Instance                           { get { return _instance; } }

        // Awake
        private void Awake()
        {
            // A duplicate destroys its whole GameObject, not just this component, and never runs
            // initialize.
            if (_instance != null)
            {

                Debug.LogWarning("MouseTools:: Duplicate instance found. Deleting second one.");
                Destroy(this.gameObject);

            }
            else
            {

                _instance = this;
                initialize();

            }
        }

        /// <summary>
        /// Guarded by initialized, so calling this again does nothing.
        /// </summary>
        private void initialize()
        {
            if (!initialized)
            {
                // Get debug canvas ref
                debugCanvas = transform.Find("DebugCanvas").gameObject;
                // Requires the child path DebugCanvas/Background/DebugText under this object.
                // Transform.Find returns null otherwise, and the lookup throws.
                debugText = debugCanvas.transform.Find("Background/DebugText").GetComponent<TextMeshProUGUI>();

                if (drawDebugData)
                {
                    debugCanvas.SetActive(true);
                }
                

                // Get all tool cursors
                toolCursors = new ToolCursor[4];
                // Four slots, one per eToolType value. NONE reuses the UI hover cursor asset.
                toolCursors[(int)eToolType.NONE] = Resources.Load("ToolCursors/UIHoverCursor") as ToolCursor;   // Special case, this is just a standard cursor
                toolCursors[(int)eToolType.UI_HOVER] = Resources.Load("ToolCursors/UIHoverCursor") as ToolCursor;
                toolCursors[(int)eToolType.BUILD_MACHINE] = Resources.Load("ToolCursors/BuildCursor") as ToolCursor;
                toolCursors[(int)eToolType.SELECT] = Resources.Load("ToolCursors/SelectCursor") as ToolCursor;

                // Gives Update a cursor to apply before any tool has been chosen.
                currentToolCursor = toolCursors[(int)eToolType.NONE];

                initialized = true;
            }
        }

        // Start is called before the first frame update
        void Start()
        {

            // Done in Start, which runs after every Awake in the scene. GameUIManager.Instance is
            // therefore available for SwitchToTool below.
            myGridCursor = Instantiate(gridCursorPrefab).GetComponent<GridCursor>();

            mySelectionHighlight = Instantiate(selectionHighlightPrefab);
            mySelectionHighlight.SetActive(false);

            SwitchToTool(eToolType.BUILD_MACHINE);

        }

        // Update is called once per frame
        void Update()
        {

            // While the pointer is over UI, the whole raycast block is skipped.
            // highlightedMachine, the tile coordinates and canBuild keep last frame's values.
            if (EventSystem.current.IsPointerOverGameObject())
            {

                // Hovering over a UI element, do nothing
                if (!hoveringOverUI)
                {
                    // Hide only on the transition into the UI, not every frame.
                    hoveringOverUI = true;
                    myGridCursor.Hide();
                }

            }
            else
            {


                if (hoveringOverUI)
                {
                    hoveringOverUI = false;
                    myGridCursor.Show();
                }


                // Let's see what the cursor is hovering over, first
                Ray cameraToMouseRay            = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit mouseRaycastHitInfo  = new RaycastHit();

                // Only colliders on buildSurfaceMask are hit, up to 100 units away, and triggers
                // are ignored.
                if (Physics.Raycast(cameraToMouseRay, out mouseRaycastHitInfo, 100f, buildSurfaceMask, QueryTriggerInteraction.Ignore))
                {

                    // If the hit object has neither ShopFloor nor a root FactoryMachine, neither
                    // branch below runs. The cursor and tile coordinates then keep last frame's
                    // values.
                    addDebugText("Hit '" + mouseRaycastHitInfo.transform.name + "' at point=" + mouseRaycastHitInfo.point);

                    // Did we hit the floor?
                    if (mouseRaycastHitInfo.transform.GetComponent<ShopFloor>())
                    {

                        // With FunkyCode, after marching pixels at isometric angles, the grid squares are inverted and
                        // in an isometric grid, so we need to take this into account here so we hightlight them correctly
                        // -this is a product of the marching pixels function being written around a tile-based game and not
                        // for an isometric grid
                        cursorPosition.x = Mathf.Round(mouseRaycastHitInfo.point.x / FactoryGrid.TileSize); // Columns are represented in y (mathf.round() ensures that our point is on top of a grid square)
                        // Mathf.Round rounds halves to the even number, so 2.5 becomes 2 and 3.5
                        // becomes 4. Example: point.z = 3.6 with a TileSize of 2 gives 1.8, which
                        // rounds to 2.
                        cursorPosition.z = Mathf.Round(mouseRaycastHitInfo.point.z / FactoryGrid.TileSize); // Rows are represented in x (mathf.round() ensures that our point is on top of a grid square)


                        // Reverse-engineer grid coords
                        currentTileCoordX = (int)FactoryGrid.Instance.GetTilePositionFromWorldCoords(cursorPosition).x;
                        // The (int) cast truncates toward zero.
                        currentTileCoordY = (int)FactoryGrid.Instance.GetTilePositionFromWorldCoords(cursorPosition).y;

                        // Is there a machine in the cell?
                        if(FactoryGrid.Instance.TilePositionInBounds(currentTileCoordX, currentTileCoordY) && Factory.Instance.GridTileOccupied(currentTileCoordX, currentTileCoordY))
                        {

                            // Got one
                            highlightedMachine = Factory.Instance.GetFactoryMachineAtTile(currentTileCoordX, currentTileCoordY);

                        }
                        else
                        {
                            highlightedMachine = null;
                        }

                        

                    }
                    else if (mouseRaycastHitInfo.transform.root.GetComponent<FactoryMachine>())
                    {
                        // For machines, the object hit reports its grid square indices. Get the grid world coords from these
                        // for the cursor
                        cursorPosition.x = mouseRaycastHitInfo.transform.root.GetComponent<FactoryMachine>().MachineTileX;
                        // Uses the machine's own tile indices rather than the exact hit point.
                        cursorPosition.z = mouseRaycastHitInfo.transform.root.GetComponent<FactoryMachine>().MachineTileY;

                        // Reverse-engineer grid coords
                        currentTileCoordX = (int)FactoryGrid.Instance.GetTilePositionFromWorldCoords(cursorPosition).x;
                        currentTileCoordY = (int)FactoryGrid.Instance.GetTilePositionFromWorldCoords(cursorPosition).y;

                        // Looked up by tile, with no bounds check here unlike the floor branch.
                        highlightedMachine = Factory.Instance.GetFactoryMachineAtTile(currentTileCoordX, currentTileCoordY);

                    }



                    // Move the cursor
                    myGridCursor.transform.position = cursorPosition;

                    addDebugText("CursorPos=(" + cursorPosition + ")");
                    addDebugText("Tile=(" + currentTileCoordX + "," + currentTileCoordY + ")");


                    // Is the cursor position in bounds?
                    if(FactoryGrid.Instance.TilePositionInBounds(currentTileCoordX, currentTileCoordY))
                    {

                        // Clear to be seen
                        myGridCursor.Show();

                        // Check highlighting
                        if (highlightedMachine == null)
                        {

                            // An in-bounds tile with no machine is the only case that allows
                            // building.
                            myGridCursor.Highlight();
                            canBuild = true;

                        }
                        else
                        {
                            myGridCursor.Unhighlight();
                            canBuild = false;
                        }

                    }
                    else
                    {

                        // Cursor is off the valid play field, so hide it altogether and prevent any building
                        myGridCursor.Hide();
                        // Off-grid tiles never allow building, even when no machine is found.
                        canBuild = false;
                    }


                    // UnityEngine.Object's bool conversion treats a destroyed machine as false.
                    if (highlightedMachine)
                    {
                        addDebugText("HighlightedMachine='" + highlightedMachine.ToString() + "'");
                    }
                    else
                    {
                        addDebugText("HighlightedMachine=N/A");
                    }
                }
                else
                {

                    // A missed raycast clears the hover. A SELECT click then deselects, and Delete
                    // only acts on the current selection.
                    addDebugText("CANNOT BUILD");
                    canBuild = false;
                    myGridCursor.Unhighlight();
                    highlightedMachine = null;

                }

            }

            // Do we want to actually build?
            if (!hoveringOverUI && Input.GetMouseButtonUp(0))
            {

                // Acts on button release, not press.
                if (currentTool == eToolType.BUILD_MACHINE)
                {

                    // canBuild comes from this frame's hover. Occupancy is checked again through
                    // Factory before building.
                    if (canBuild)
                    {
                        // Yep. Currently selected tool is build and a machine to build is selected
                        if (currentTool == eToolType.BUILD_MACHINE && !Factory.Instance.GridTileOccupied(currentTileCoordX, currentTileCoordY))
                        {
                            Factory.Instance.BuildMachineAtLocation(currentTileCoordX, currentTileCoordY, availableMachines[selectedBuildItem]);
                        }
                        else
                        {
                            Debug.Log("Cannot build at (" + currentTileCoordX + "," + currentTileCoordY + "). Tile occupied.");
                        }
                    }
                }
                else if (currentTool == eToolType.SELECT)
                {

                    // Only do this if we have found a machine
                    if (highlightedMachine)
                    {

                        // Yep. Store ref to selected machine
                        SelectMachine(highlightedMachine);

                    }
                    else
                    {

                        // Nope. We did not find a machine, so deselect anything we had before
                        SelectMachine(null);

                    }
                }

            }

            // Do we want to actually nuke?
            if (Input.GetKeyUp(KeyCode.Delete))
            {
            
                // Check for selected first
                if (selectedMachine)
                {

                    // Delete it!
                    Factory.Instance.RemoveMachineAtLocation(selectedMachine.MachineTileX, selectedMachine.MachineTileY);
                    // The selection takes precedence over the hover. Clearing it afterwards hides
                    // the highlight and closes the status window.
                    SelectMachine(null);

                }
                else if (highlightedMachine)
                {

                    // Handle a simpler case if we didn't have something selected, like hovering over a machine for quick nuking
                    Factory.Instance.RemoveMachineAtLocation(highlightedMachine.MachineTileX, highlightedMachine.MachineTileY);
                    // Quick delete of the hovered machine when nothing is selected. Delete is not
                    // blocked by hovering over UI.
                    SelectMachine(null);

                }
                
            }

            // Handle keys
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {

                // Build Tool
                GameUIManager.Instance.UseBuildTool();

            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {

                // Select Tool
                GameUIManager.Instance.UseSelectTool();


            }
            if (Input.GetKeyDown(KeyCode.Tab))
            {

                // Default
                SelectConveyorToBuild();

                // REFRESH!!
                GameUIManager.Instance.ForceRefreshOfMachineData();

            }
            if (Input.GetKeyDown(KeyCode.R))
            {
                // Recipe guide
                GameUIManager.Instance.ToggleRecipeGuide();
            }


            // Periodically refresh the selected machine window
            if(selectedMachine != null)
            {

                // Counts down only while a machine is selected.
                UIRefreshCounter -= Time.deltaTime;
                if(UIRefreshCounter <= 0)
                {
                    UIRefreshCounter = UIRefreshInterval;
                    GameUIManager.Instance.RefreshSelectedMachineWindow(selectedMachine);
                }

            }


            // Tool override for hover-over UI
            if (hoveringOverUI)
            {
                // The UI cursor overrides the tool cursor without changing currentTool, so the
                // tool's cursor returns once the pointer leaves the UI.
                currentToolCursor = toolCursors[(int)eToolType.UI_HOVER];
            }
            else
            {
                // currentTool indexes toolCursors directly, so it must stay within 0..3.
                currentToolCursor = toolCursors[(int)currentTool];
            }

            // We don't actually set the custom cursor until here because we don't want to after before all tool
            // hover-over checks and other context-specific changes are made
            Cursor.SetCursor(currentToolCursor.CursorTexture, currentToolCursor.CursorHotspot, currentToolCursor.Mode);


            // Debug
            addDebugText("Current Tool = '" + currentTool + "'");
            addDebugText("Selected Machine = '" + availableMachines[selectedBuildItem] + "'");
            // Clears the buffer every frame even when nothing is drawn, so text never piles up
            // across frames.
            refreshDebugData();

        }


        /// <summary>
        /// Any value outside the four enum members falls back to NONE and logs a warning.
        /// </summary>
        public void SwitchToTool(eToolType toolType)
        {

            // Recorded on every call, even when switching to the same tool.
            previousTool = currentTool;
            switch (toolType)
            {
                case eToolType.BUILD_MACHINE:
                    currentTool = eToolType.BUILD_MACHINE;
                    GameUIManager.Instance.RefreshSelectedTool("Build Machine");
                    break;
                case eToolType.SELECT:
                    currentTool = eToolType.SELECT;
                    GameUIManager.Instance.RefreshSelectedTool("Select");
                    break;
                case eToolType.UI_HOVER:
                    currentTool = eToolType.UI_HOVER;
                    GameUIManager.Instance.RefreshSelectedTool("UI_HOVER");
                    break;
                case eToolType.NONE:
                    currentTool = eToolType.NONE;
                    GameUIManager.Instance.RefreshSelectedTool("NONE");
                    break;
                default:
                    currentTool = eToolType.NONE;
                    GameUIManager.Instance.RefreshSelectedTool("INVALID (" + toolType + ")");
                    Debug.LogWarning("MouseTools.SwitchToTool() - Given bad tool type '" + toolType + "'. Switching to 'NONE'");
                    break;

            }

        }


        /// <summary>
        /// Passing null deselects, hides the highlight and closes the status window.
        /// </summary>
        private void SelectMachine(FactoryMachine machineToSelect)
        {

            if (machineToSelect != null)
            {

                // Yep. Store ref to selected machine
                selectedMachine = machineToSelect;


                // Move our selection highlight
                mySelectionHighlight.transform.position = FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition(highlightedMachine.MachineTileX, highlightedMachine.MachineTileY);
                mySelectionHighlight.SetActive(true);

                GameUIManager.Instance.ShowSelectedMachineStatusWindow(selectedMachine);

            }
            else
            {

                // Nope. We did not find a machine, so deselect anything we had before
                selectedMachine = null;
                mySelectionHighlight.SetActive(false);
                GameUIManager.Instance.CloseSelectedMachineStatusWindow();

            }

        }


        /// <summary>
        /// Wraps from 0 to the last entry (index 10 with the 11 machines listed).
        /// </summary>
        public eFactoryMachines SelectPreviousMachineToBuild()
        {

            selectedBuildItem--;
            if (selectedBuildItem < 0)
            {
                selectedBuildItem = availableMachines.Length - 1;
            }

            return availableMachines[selectedBuildItem];

        }


        /// <summary>
        /// Wraps from the last entry back to 0.
        /// </summary>
        public eFactoryMachines SelectNextMachineToBuild()
        {

            selectedBuildItem++;
            if (selectedBuildItem >= availableMachines.Length)
            {
                selectedBuildItem = 0;
            }

            return availableMachines[selectedBuildItem];

        }


        // This is a convenience function for the TAB key, which is used as a quick shortcut to get to the conveyor
        private void SelectConveyorToBuild()
        {

            // If CONVEYOR is not in the list, the selection is left unchanged.
            for(int i = 0; i < availableMachines.Length; i++)
            {
                if(availableMachines[i] == eFactoryMachines.CONVEYOR)
                {
                    selectedBuildItem = i;
                    break;
                }
            }

        }


        public eFactoryMachines GetDataForSelectedMachineToBuild()
        {
            return availableMachines[selectedBuildItem];
        }


        /// <summary>
        /// Lines pile up during Update and are flushed and cleared by refreshDebugData at its end.
        /// </summary>
        private void addDebugText(string text)
        {
            debugString += text + "\n";
        }


        private void refreshDebugData()
        {

            if (drawDebugData)
            {

                debugText.text = debugString;

            }

            debugString = "";

        }

        private void OnDrawGizmos()
        {

            Color gizmosColor;

            // Ray cast from camera
            gizmosColor = Color.red;
            Gizmos.color = gizmosColor;
            // Follows the camera's forward axis for 100 units, the same length as the raycast, not
            // the mouse ray itself.
            Gizmos.DrawLine(Camera.main.transform.position, Camera.main.transform.position + Camera.main.transform.forward * 100);

            // Highlighted cell
            if (highlightedMachine) {

                gizmosColor = Color.yellow;
                gizmosColor.a = 0.25f;
                Gizmos.color = gizmosColor;
                // A half-unit cube at the grid cursor, drawn only while a machine is hovered.
                Gizmos.DrawCube(myGridCursor.transform.position, new Vector3(0.5f, 0.5f, 0.5f));

                Gizmos.color = Color.yellow;
                Gizmos.DrawWireCube(myGridCursor.transform.position, new Vector3(0.5f, 0.5f, 0.5f));

            }

        }

    }
}

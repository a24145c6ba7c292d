/*
 * Walks the player through a short placement tutorial, showing one bubble per step and moving
 * itself onto that step's grid tile. Releasing the mouse starts a short delay, after which Update
 * checks once whether the machine on the current tile meets the step, and advances if it does. On
 * the final step it waits, shows the completion message through GameUIManager and destroys its own
 * GameObject.
 */
using UnityEngine;

namespace Galtefen.Factory {
    public class TutorialHelper : MonoBehaviour
    {

        [SerializeField]
        private GameObject[] tutorialBubbles;

        /// <summary>
        /// Current step and the index into tutorialBubbles and tutorialTileLocations; it runs from
        /// 0 to 3, so at least four bubbles are needed.
        /// </summary>
        private int tutorialIndex = 0;

        private Vector2 currentTileLocation = new Vector2(50,50);

        private float checkDelay = 0.15f;
        private float checkTimer = 0;

        /// <summary>
        /// Seconds, counted with Time.deltaTime rather than TimeManager, to stay on the final
        /// bubble.
        /// </summary>
        private float tutorialCompleteHideDelay = 2;

        private bool checkForProgress = false;

        /// <summary>
        /// Target tile per step, as grid x and y. Steps 0 and 2 both use the hopper tile (50, 50),
        /// step 1 uses the tile at x + 1, and step 3's entry only positions the last bubble.
        /// </summary>
        private Vector2[] tutorialTileLocations = new Vector2[4] {
                new Vector2(50, 50),
                new Vector2(51, 50),
                new Vector2(50, 50),
                new Vector2(50, 50)
            };

        // Start is called before the first frame update
        void Start()
        {
            hideAllTutorialBubbles();
            moveToCurrentTutorialTile();
        }

        // Update is called once per frame
        void Update()
        {

            // Each release restarts the countdown, so rapid clicks put off the check until 0.15 s
            // after the last one.
            if (Input.GetMouseButtonUp(0)) {
                checkTimer = checkDelay;
            }

            if (checkTimer > 0) {

                checkTimer -= Time.deltaTime;

                if (checkTimer <= 0) {

                    checkForProgress = true;

                }

            }
            

            if (checkForProgress) {
                checkForProgress = false;
                // Step 1 - Place Hopper
                if (tutorialIndex == 0) {

                    // ugh, this is horrible!
                    FactoryMachine tempMachine = Factory.Instance.GetFactoryMachineAtTile((int)tutorialTileLocations[tutorialIndex].x, (int)tutorialTileLocations[tutorialIndex].y);

                    if (tempMachine != null && tempMachine.IsMachine() && tempMachine.MachineType == FactoryConstants.eFactoryMachines.HOPPER) {

                        moveToNextTutorialTile();

                    }

                }
                // Step 2 - Place Conveyor
                else if (tutorialIndex == 1) {

                    FactoryMachine tempMachine = Factory.Instance.GetFactoryMachineAtTile((int)tutorialTileLocations[tutorialIndex].x, (int)tutorialTileLocations[tutorialIndex].y);

                    // Any conveyor on (51, 50) passes; its direction is not checked.
                    if (tempMachine != null && tempMachine.IsConveyor()) {

                        moveToNextTutorialTile();

                    }

                }
                // Step 3 - Power On Hopper
                else if (tutorialIndex == 2) {

                    FactoryMachine tempMachine = Factory.Instance.GetFactoryMachineAtTile((int)tutorialTileLocations[tutorialIndex].x, (int)tutorialTileLocations[tutorialIndex].y);
                    if (tempMachine != null) {
                        Debug.Log("tempMachine='" + tempMachine + "', status='" + tempMachine.CurrentMachineStatus + "'");
                    }
                    // Step 2 rechecks the hopper at (50, 50) and needs it POWERED_ON; if the
                    // hopper was removed, this step cannot pass and nothing goes back to step 0.
                    if (tempMachine != null && tempMachine.IsMachine() && tempMachine.MachineType == FactoryConstants.eFactoryMachines.HOPPER && tempMachine.CurrentMachineStatus == FactoryConstants.eMachineStatus.POWERED_ON) {

                        moveToNextTutorialTile();

                    }

                }
            }

            // Once we're done, once we're DONE!
            if (tutorialIndex == 3) {

                // Runs every frame once step 3 is reached, independent of clicks, so the message
                // appears about two seconds later.
                tutorialCompleteHideDelay -= Time.deltaTime;

                if (tutorialCompleteHideDelay <= 0) {

                    GameUIManager.Instance.ShowGameplayTutorialCompleteMessage();
                    Destroy(this.gameObject);

                }

            }

        }

        private void moveToNextTutorialTile() {

            tutorialIndex += 1;
            moveToCurrentTutorialTile();

        }

        private void moveToCurrentTutorialTile() {

            hideAllTutorialBubbles();
            // All bubbles are hidden first, so only the current step's bubble is visible.
            tutorialBubbles[tutorialIndex].SetActive(true);

            this.gameObject.transform.position = FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition((int)tutorialTileLocations[tutorialIndex].x, (int)tutorialTileLocations[tutorialIndex].y);

        }

        private void hideAllTutorialBubbles() {

            for (int i = 0; i < tutorialBubbles.Length; ++i) {

                tutorialBubbles[i].SetActive(false);

            }

        }

    }

}

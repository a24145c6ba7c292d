using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Galtefen.Factory
{
    /// <summary>
    /// Manages custom game challenges / start game tutorials, game win conditions, statistics gathering, and other fun things!
    /// </summary>
    public class GameChallengeManager : MonoBehaviour
    {

        // The current game manager instance
        private static GameChallengeManager _instance;

        // Which scenarios have been completed
        private bool[] scenariosCompleted = new bool[3];

        // Used for tutorials
        private int tutorialIndex;
        /// <summary>
        /// Cached in Start from the tile array length, so tiles added to the array afterwards are
        /// not counted.
        /// </summary>
        private int tutorialCount;

        // Tutorial configuration
        [SerializeField] private GameObject parentCanvas;
        [SerializeField] private GameObject backButton;
        [SerializeField] private GameObject[] tutorialTiles;

        // The time elapsed since the level actually started.
        private float timeElapsed;

        /// <summary>
        /// Property for accessing an instance of the manager
        /// </summary>
        public static GameChallengeManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// When the script is first loaded, run through attaching components, etc
        /// </summary>
        private void Awake()
        {

            // Singleton management
            if (_instance != null)
            {
                // The first instance that wakes keeps the slot; later ones destroy their whole
                // game object, including any other components on it.
                Debug.LogWarning("GameChallengeManager:: Duplicate instance found. Deleting second one.");
                Destroy(gameObject);
                return;
            }

            _instance = this;

        }

        /// <summary>
        /// After the Awake() method, this method gets called to finish script setup
        /// </summary>
        private void Start()
        {
            // Start runs after every Awake, so the tutorial opens at scene load using the tile
            // array assigned in the inspector.
            tutorialCount = tutorialTiles.Length;
            BeginTutorial();
        }

        /// <summary>
        /// This method runs each frame and tracks how much time has elapsed.
        /// </summary>
        private void Update()
        {
            // This includes time spent on the tutorial cards, because counting starts as soon as
            // the manager is updating.
            timeElapsed += Time.deltaTime;
        }

        /// <summary>
        /// Advance to the next tutorial card
        /// </summary>
        public void AdvanceTutorial()
        {

            // Any move forward leaves index 1 or higher, so the back button is shown before the
            // index changes.
            backButton.SetActive(true);

            hideCurrentTile();
            tutorialIndex++;

            // Going past the last card closes the canvas but leaves tutorialIndex equal to
            // tutorialCount, one beyond the array.
            if (tutorialIndex >= tutorialCount)
            {
                parentCanvas.SetActive(false);
            }
            else
            {
                showCurrentTile();
            }

        }

        /// <summary>
        /// Go back to the previous tutorial card
        /// </summary>
        public void GoBackToPreviousCard()
        {
           hideCurrentTile();
           // Clamping to zero keeps a back press on the first card from indexing below the array.
           tutorialIndex--;

            if (tutorialIndex < 0)
            {
                tutorialIndex = 0;
            }

            if (tutorialIndex == 0)
            {
                backButton.SetActive(false);
            }

            showCurrentTile();
        }

        /// <summary>
        /// Enables the start menu
        /// </summary>
        public void BeginTutorial()
        {

            backButton.SetActive(false);

            // Every card is hidden first so only the card at index 0 shows, whichever card was
            // open before.
            for (int i = 0; i < tutorialTiles.Length; i++)
            {
                tutorialTiles[i].SetActive(false);
            }

            tutorialIndex = 0;
            parentCanvas.SetActive(true);
            showCurrentTile();

        }

        /// <summary>
        /// Ends the start menu tutorial by disabling the parent canvas
        /// </summary>
        public void EndTutorial()
        {
            parentCanvas.SetActive(false);
        }

        /// <summary>
        /// Enables the tutorial card at current index
        /// </summary>
        private void showCurrentTile()
        {
            tutorialTiles[tutorialIndex].SetActive(true);
        }

        /// <summary>
        /// Disables the tutorial card at current index
        /// </summary>
        private void hideCurrentTile()
        {
            tutorialTiles[tutorialIndex].SetActive(false);
        }

        /// <summary>
        /// Complete the given scenario, show an end game screen and wrap things up
        /// </summary>
        public void CompleteScenario(FactoryConstants.eChallengeScenarios scenario)
        {

            // Each scenario completes only once; a repeat call for the same scenario shows no
            // second end screen.
            if (scenariosCompleted[(int)scenario] == false)
            {

                Debug.Log("Scenario '" + scenario + "' completed!");

                scenariosCompleted[(int)scenario] = true;

                FactoryStatistics statistics = gatherFactoryStatistics();

                GameUIManager.Instance.ShowEndGameScreen(scenario, statistics);

            }

        }

        /// <summary>
        /// Collect things such as the number of machines active, the total play time, and any waste produced
        /// </summary>
        private FactoryStatistics gatherFactoryStatistics()
        {

            // The statistics are read from the factory at the moment of completion, not
            // accumulated over the game.
            int machineCount = Factory.Instance.CountNumberOfMachines();
            int footprint = Factory.Instance.CalculateFootprint();
            int wasteCount = Factory.Instance.GetWasteCount();

            return new FactoryStatistics(timeElapsed, machineCount, footprint, wasteCount);

        }

    }

}

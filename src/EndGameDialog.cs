/*
 * Fills in the end-of-game dialog and returns to the main menu. SetStatistics writes four stat
 * values into one text block, formatting the elapsed time through getFormattedTimeString, while
 * SetScenarioTitle picks the title and detail text for the finished scenario. The two setters
 * touch different fields, so they can be called in either order.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Galtefen.Factory;

public class EndGameDialog : MonoBehaviour {

    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI scenarioDetailsText;

    [SerializeField] private TextMeshProUGUI statsValueText;



    private string timeFormatWithMilliseconds = "HH:mm:ss.fff";

    private string baseDetails = "You are the music maker. You are the dreamer of dreams.\n\n";


    public void OnQuitToMainMenuClicked() {
        SceneManager.LoadScene(FactoryConstants.MAIN_MENU_SCENE_INDEX);
    }


    public void SetStatistics(FactoryStatistics stats) {

        // The newline counts set the vertical spacing between values: three after the time, two
        // after each of the others.
        statsValueText.text = getFormattedTimeString(stats.TimeTaken) + "\n\n\n" + 
                                stats.MachinesUsed + "\n\n" +
                                stats.FactoryFootprint + " square units" + "\n\n" + 
                                stats.WastedMaterial + " units";

    }

    public void SetScenarioTitle(FactoryConstants.eChallengeScenarios scenario) {

        switch (scenario) {

            case FactoryConstants.eChallengeScenarios.ONE_PALLET_REGULAR_CHCOLATE_BARS:
                titleText.text = "Regular Bar Scenario Complete!";
                scenarioDetailsText.text = baseDetails + "(i.e. You made your factory produce a pallet of Regular Chocolate Bars)";
                break;

            case FactoryConstants.eChallengeScenarios.ONE_PALLET_CRISPY_CHOCOLATE_BARS:
                titleText.text = "Crispy Bar Scenario Complete!";
                scenarioDetailsText.text = baseDetails + "(i.e. You made your factory produce a pallet of Crispy Chocolate Bars)";
                break;

            case FactoryConstants.eChallengeScenarios.ONE_PALLET_NUTTY_CHOCOLATE_BARS:
                titleText.text = "Nutty Bar Scenario Complete!";
                scenarioDetailsText.text = baseDetails + "(i.e. You made your factory produce a pallet of Nutty Chocolate Bars)";
                break;

            // Any scenario without its own case gets generic text instead of leaving the fields
            // unchanged.
            default:
                titleText.text = "Unknown Scenario Complete!";
                scenarioDetailsText.text = baseDetails + "(i.e. I don't know. You did something magic probably.)";
                break;

        }

    } 

    /// <summary>
    /// Adds the seconds to a midnight DateTime and prints the clock part, e.g. 3725.5 gives
    /// 01:02:05.500; whole days are dropped because the format shows no date.
    /// </summary>
    public string getFormattedTimeString(float seconds) {

        System.DateTime time = new System.DateTime(1970, 1, 1, 0, 0, 0);
        time = time.AddSeconds(seconds);
        return (time.ToString(timeFormatWithMilliseconds));

    }

}

/*
 * Steps through the tutorial cards in scene 2 with GameChallengeManager's buttons, reading which
 * children of its TutorialCanvas are active, then plays the scene-3 gameplay tutorial by placing
 * and powering machines through the player. The TutorialHelper object moves onto the tile of each
 * next step, shows that step's bubble, and is destroyed once the completion message appears.
 */
using Galtefen.Factory;
using UnityEngine;
using Xunit;

namespace Factory.Tests
{
    /// <summary>
    /// The tutorial cards (GameChallengeManager) and the gameplay tutorial (TutorialHelper).
    /// </summary>
    public class TutorialTests : PlayerTest
    {
        private static bool shown(string name)
        {
            // activeSelf is the child's own flag, so it can read true even while the canvas itself
            // is hidden.
            return Obj("GameChallengeManager/TutorialCanvas/" + name).activeSelf;
        }

        [Fact]
        public void CardsShowAtLoadAndStepBackEndAndShowAgain()
        {
            Run("scene 2", "wait 0.1");
            GameObject canvas = Obj("GameChallengeManager/TutorialCanvas");
            Assert.True(canvas.activeSelf && shown("TutorialCard1") && !shown("BackButton"));
            Run("press GameChallengeManager AdvanceTutorial");
            Assert.True(shown("TutorialCard2") && !shown("TutorialCard1") && shown("BackButton"));
            Run("press GameChallengeManager GoBackToPreviousCard");
            Assert.True(shown("TutorialCard1") && !shown("TutorialCard2") && !shown("BackButton"));
            Run("press GameChallengeManager EndTutorial");
            Assert.False(canvas.activeSelf);
            // Reopening starts again from the first card.
            Run("press GameUIManager ShowTutorialAgain");
            Assert.True(canvas.activeSelf && shown("TutorialCard1"));
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void BackOnTheFirstCardStaysThereAndNextPastTheLastCloses()
        {
            // Going back on the first card leaves it there with no back button.
            Run("scene 2", "wait 0.1", "press GameChallengeManager GoBackToPreviousCard");
            Assert.True(shown("TutorialCard1") && !shown("BackButton"));
            Run("press GameChallengeManager AdvanceTutorial");
            Assert.True(shown("TutorialCard2"));
            // Two more advances from card 2 close the canvas.
            Run("press GameChallengeManager AdvanceTutorial", "press GameChallengeManager AdvanceTutorial");
            Assert.False(Obj("GameChallengeManager/TutorialCanvas").activeSelf);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void GameplayTutorialFollowsHopperConveyorAndPowerThenCompletes()
        {
            Run("scene 3", "wait 0.1");
            GameObject helper = Obj("TutorialHelper");
            Assert.True(helper.transform.Find("PlaceHopperBubble").gameObject.activeSelf);
            Assert.Equal(FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition(50, 50), helper.transform.position);

            // Placing the hopper at (50,50) moves the helper on to the conveyor tile east of it.
            Run("press GameUIManager GetNextMachine", "click 50 50", "wait 0.3");
            Assert.True(helper.transform.Find("PlaceConveyorBubble").gameObject.activeSelf);
            Assert.Equal(FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition(51, 50), helper.transform.position);

            Run("key Tab", "click 51 50", "wait 0.3");
            Assert.True(helper.transform.Find("PowerHopperBubble").gameObject.activeSelf);
            Assert.Equal(FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition(50, 50), helper.transform.position);

            // Selecting the hopper and powering it from the info window brings up the done bubble.
            Run("key Alpha2", "click 50 50", "press GameUIManager ToggleSelectedMachinePower", "click 50 50", "wait 0.3");
            Assert.True(helper.transform.Find("DoneBubble").gameObject.activeSelf);
            Assert.False(Obj("GameUIManager/GameUI/TutorialCompleteMessage").activeSelf);
            Run("wait 2");
            Assert.True(Obj("GameUIManager/GameUI/TutorialCompleteMessage").activeSelf);
            // The helper has been destroyed; Unity's overloaded == reports a destroyed object as
            // null.
            Assert.True(helper == null);
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}

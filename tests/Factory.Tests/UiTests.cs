/*
 * Presses UI buttons and keys in scenes 2 and 3, then checks which panels are active, the text
 * they show, the time scale and the scene the engine is on. Both quit-to-menu checks expect scene
 * 1 with a MainMenu loaded. Some panels are opened by direct calls on GameUIManager or
 * GameChallengeManager, so that only their closing button goes through the player.
 */
using System.Linq;
using Galtefen.Factory;
using GameFactory = Galtefen.Factory.Factory;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Factory.Tests
{
    /// <summary>
    /// The factory's windows and buttons: end game dialog, game menu, recipe guide, waste label and
    /// the tool buttons.
    /// </summary>
    public class UiTests : PlayerTest
    {
        [Fact]
        public void EndGameDialogQuitsToTheMainMenu()
        {
            Run("scene 2", "wait 0.1");
            // Completing a scenario opens the end game screen, whose quit button is pressed next.
            GameChallengeManager.Instance.CompleteScenario(FactoryConstants.eChallengeScenarios.ONE_PALLET_NUTTY_CHOCOLATE_BARS);
            Run("press EndGameScreen OnQuitToMainMenuClicked");
            Assert.Equal(1, Engine.CurrentScene);
            // Exactly one MainMenu exists after the scene change.
            Assert.Single(Object.FindObjectsOfType<MainMenu>());
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void EscapeOpensTheGameMenuAndPausesUntilClosedOrResumed()
        {
            Run("scene 3", "wait 0.1", "key Escape", "wait 0.1");
            // Single fails on zero or several menus, so this also checks there is exactly one.
            FactoryGameMenu menu = Object.FindObjectsOfType<FactoryGameMenu>().Single();
            Assert.True(menu.MenuActive && menu.transform.Find("Canvas").gameObject.activeSelf);
            // An open menu pauses the game, giving a DeltaTime of 0.
            Assert.Equal(0f, TimeManager.Instance.DeltaTime);
            Run("key Escape");
            Assert.False(menu.MenuActive || menu.transform.Find("Canvas").gameObject.activeSelf);
            // Closing it with Escape restores time.
            Assert.True(TimeManager.Instance.DeltaTime > 0f);
            Run("key Escape", "press FactoryGameMenu OnResumeClicked");
            Assert.False(menu.MenuActive);
            Assert.Equal(1f, Time.timeScale);
            Run("press FactoryGameMenu OnQuitToDesktopClicked");
            // The test goes on after the quit-to-desktop press, which records the request in
            // Application.quitRequested.
            Assert.True(Application.quitRequested);
            Run("press FactoryGameMenu OnQuitToMainMenuClicked");
            Assert.Equal(1, Engine.CurrentScene);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void RecipeGuideTogglesAndMessagesHide()
        {
            Run("scene 3", "wait 0.1", "key R");
            GameObject guide = Obj("GameUIManager/GameUI/RecipeGuide");
            Assert.True(guide.activeSelf);
            Run("press GameUIManager ToggleRecipeGuide");
            Assert.False(guide.activeSelf);
            // Hide closes the guide that the toggle has just reopened.
            Run("press GameUIManager ToggleRecipeGuide", "press GameUIManager HideRecipeGuide");
            Assert.False(guide.activeSelf);
            // Opened by a direct call so that only the hide button goes through the player.
            GameUIManager.Instance.ShowGameplayTutorialCompleteMessage();
            Run("press GameUIManager HideGameplayTutorialCompleteMessage");
            Assert.False(Obj("GameUIManager/GameUI/TutorialCompleteMessage").activeSelf);
            // Completing a scenario shows the end game screen, which its hide button then closes.
            GameChallengeManager.Instance.CompleteScenario(FactoryConstants.eChallengeScenarios.ONE_PALLET_REGULAR_CHCOLATE_BARS);
            Assert.True(Obj("GameUIManager/GameUI/EndGameScreen").activeSelf);
            Run("press GameUIManager HideEndGameScreen");
            Assert.False(Obj("GameUIManager/GameUI/EndGameScreen").activeSelf);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void WasteLabelRefreshesOnceASecond()
        {
            Run("scene 3", "wait 0.1");
            GameFactory.Instance.RegisterWaste(3);
            Run("wait 0.5");
            // The label refreshes once a second: at 0.1 + 0.5 = 0.6 s it still shows 0, and at 1.2
            // s it shows the 3 units.
            Assert.Equal("Waste Produced: 0 units", Text("GameUIManager/GameUI/WasteLabel"));
            Run("wait 0.6");
            Assert.Equal("Waste Produced: 3 units", Text("GameUIManager/GameUI/WasteLabel"));
        }

        [Fact]
        public void ToolButtonHighlightsOnEnterAndAClickTogglesItAlone()
        {
            Run("scene 3", "wait 0.1", "press SelectToolButton OnPointerEnter");
            GameObject select = Obj("GameUIManager/GameUI/SelectToolButton");
            GameObject build = Obj("GameUIManager/GameUI/BuildToolButton");
            // Pointer enter turns the button yellow and plays its sound.
            Assert.Equal(Color.yellow, select.GetComponent<Image>().color);
            Assert.True(select.GetComponent<AudioSource>().isPlaying);
            Run("press SelectToolButton OnPointerUp");
            // Releasing the pointer toggles the select tool on: its toggled sprite shows, the
            // build button keeps its plain sprite, and the tool label changes.
            Assert.Equal("SelectToolButtonToggledSprite", select.GetComponent<Image>().overrideSprite.name);
            Assert.Equal("BuildToolButtonSprite", build.GetComponent<Image>().overrideSprite.name);
            Assert.Equal("Current Tool: Select", Text("GameUIManager/GameUI/SelectedToolText"));

            // Highlighted, then disabled before the click: the click is ignored.
            Run("press BuildToolButton OnPointerEnter", "press BuildToolButton disableButton", "press BuildToolButton OnPointerUp");
            // The disabled button is gray, and its release changes neither its sprite nor the
            // current tool.
            Assert.Equal(Color.gray, build.GetComponent<Image>().color);
            Assert.Equal("BuildToolButtonSprite", build.GetComponent<Image>().overrideSprite.name);
            Assert.Equal("Current Tool: Select", Text("GameUIManager/GameUI/SelectedToolText"));
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}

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
    /// Scene objects by path ("Root/Child/..."), inactive children included, and on-screen texts.
    /// </summary>
    internal static class SceneLookup
    {
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/', 2);
            Transform root = Object.FindObjectsOfType<Transform>().First(t => t.parent == null && t.name == parts[0]);
            return parts.Length == 1 ? root.gameObject : root.Find(parts[1]).gameObject;
        }

        public static string Text(string name)
        {
            return Object.FindObjectsOfType<TextMeshProUGUI>().First(t => t.name == name).text;
        }
    }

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
            GameChallengeManager.Instance.CompleteScenario(FactoryConstants.eChallengeScenarios.ONE_PALLET_NUTTY_CHOCOLATE_BARS);
            Run("press EndGameScreen OnQuitToMainMenuClicked");
            Assert.Equal(1, Engine.CurrentScene);
            Assert.Single(Object.FindObjectsOfType<MainMenu>());
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void EscapeOpensTheGameMenuAndPausesUntilClosedOrResumed()
        {
            Run("scene 3", "wait 0.1", "key Escape", "wait 0.1");
            FactoryGameMenu menu = Object.FindObjectsOfType<FactoryGameMenu>().Single();
            Assert.True(menu.MenuActive && menu.transform.Find("Canvas").gameObject.activeSelf);
            Assert.Equal(0f, TimeManager.Instance.DeltaTime);
            Run("key Escape");
            Assert.False(menu.MenuActive || menu.transform.Find("Canvas").gameObject.activeSelf);
            Assert.True(TimeManager.Instance.DeltaTime > 0f);
            Run("key Escape", "press FactoryGameMenu OnResumeClicked");
            Assert.False(menu.MenuActive);
            Assert.Equal(1f, Time.timeScale);
            Run("press FactoryGameMenu OnQuitToDesktopClicked");
            Assert.True(Application.quitRequested);
            Run("press FactoryGameMenu OnQuitToMainMenuClicked");
            Assert.Equal(1, Engine.CurrentScene);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void RecipeGuideTogglesAndMessagesHide()
        {
            Run("scene 3", "wait 0.1", "key R");
            GameObject guide = SceneLookup.Find("GameUIManager/GameUI/RecipeGuide");
            Assert.True(guide.activeSelf);
            Run("press GameUIManager ToggleRecipeGuide");
            Assert.False(guide.activeSelf);
            Run("press GameUIManager ToggleRecipeGuide", "press GameUIManager HideRecipeGuide");
            Assert.False(guide.activeSelf);
            GameUIManager.Instance.ShowGameplayTutorialCompleteMessage();
            Run("press GameUIManager HideGameplayTutorialCompleteMessage");
            Assert.False(SceneLookup.Find("GameUIManager/GameUI/TutorialCompleteMessage").activeSelf);
            GameChallengeManager.Instance.CompleteScenario(FactoryConstants.eChallengeScenarios.ONE_PALLET_REGULAR_CHCOLATE_BARS);
            Assert.True(SceneLookup.Find("GameUIManager/GameUI/EndGameScreen").activeSelf);
            Run("press GameUIManager HideEndGameScreen");
            Assert.False(SceneLookup.Find("GameUIManager/GameUI/EndGameScreen").activeSelf);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void WasteLabelRefreshesOnceASecond()
        {
            Run("scene 3", "wait 0.1");
            GameFactory.Instance.RegisterWaste(3);
            Run("wait 0.5");
            Assert.Equal("Waste Produced: 0 units", SceneLookup.Text("WasteLabel"));
            Run("wait 0.6");
            Assert.Equal("Waste Produced: 3 units", SceneLookup.Text("WasteLabel"));
        }

        [Fact]
        public void ToolButtonHighlightsOnEnterAndAClickTogglesItAlone()
        {
            Run("scene 3", "wait 0.1", "press SelectToolButton OnPointerEnter");
            GameObject select = SceneLookup.Find("GameUIManager/GameUI/SelectToolButton");
            GameObject build = SceneLookup.Find("GameUIManager/GameUI/BuildToolButton");
            Assert.Equal(Color.yellow, select.GetComponent<Image>().color);
            Assert.True(select.GetComponent<AudioSource>().isPlaying);
            Run("press SelectToolButton OnPointerUp");
            Assert.Equal("SelectToolButtonToggledSprite", select.GetComponent<Image>().overrideSprite.name);
            Assert.Equal("BuildToolButtonSprite", build.GetComponent<Image>().overrideSprite.name);
            Assert.Equal("Current Tool: Select", SceneLookup.Text("SelectedToolText"));

            // Highlighted, then disabled before the click: the click is ignored.
            Run("press BuildToolButton OnPointerEnter", "press BuildToolButton disableButton", "press BuildToolButton OnPointerUp");
            Assert.Equal(Color.gray, build.GetComponent<Image>().color);
            Assert.Equal("BuildToolButtonSprite", build.GetComponent<Image>().overrideSprite.name);
            Assert.Equal("Current Tool: Select", SceneLookup.Text("SelectedToolText"));
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}

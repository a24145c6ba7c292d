/*
 * Tests for the main menu scene, driven through player commands. They read the alpha of every
 * Image and TextMeshProUGUI under the single MainMenu to follow its fade. They also press MainMenu
 * buttons by name and check the loaded scene, the credits object's position and audio, or the
 * player's quit request.
 */
using System.Linq;
using Galtefen.Factory;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Factory.Tests
{
    /// <summary>
    /// The main menu (scene 1).
    /// </summary>
    public class MenuTests : PlayerTest
    {
        /// <summary>
        /// Collects the alpha of every image and text under the one MainMenu, images first. Single
        /// throws if the scene holds no menu or more than one.
        /// </summary>
        private static float[] alphas()
        {
            MainMenu menu = Object.FindObjectsOfType<MainMenu>().Single();
            return menu.GetComponentsInChildren<Image>().Select(i => i.color.a)
                .Concat(menu.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.color.a)).ToArray();
        }

        [Fact]
        public void MenuWaitsFiveSecondsThenFadesInOverThree()
        {
            // At 4.5 s everything is still invisible. At 6.5 s, 1.5 s into a 3 s fade, alphas are
            // expected between 0.2 and 0.8. By 8.5 s every alpha is 1.
            Run("scene 1", "wait 4.5");
            Assert.All(alphas(), a => Assert.Equal(0f, a));
            Run("wait 2");
            Assert.All(alphas(), a => Assert.InRange(a, 0.2f, 0.8f));
            Run("wait 2");
            Assert.All(alphas(), a => Assert.Equal(1f, a));
            // Ten graphics fade together, so adding or removing a menu element changes this count.
            Assert.Equal(10, alphas().Length);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Theory]
        [InlineData("key Space")]
        [InlineData("key Return")]
        [InlineData("click")]
        public void SkipShowsTheMenuAtOnce(string skip)
        {
            // One second in, each skip input sets every alpha to 1 at once.
            Run("scene 1", "wait 1", skip);
            Assert.All(alphas(), a => Assert.Equal(1f, a));
        }

        [Theory]
        [InlineData("StartChallengeMode", 2)]
        [InlineData("StartSandboxMode", 3)]
        public void StartButtonsLoadTheirScene(string button, int scene)
        {
            // The press loads the new scene directly, which holds one Factory and no MainMenu.
            Run("scene 1", "press MainMenu " + button);
            Assert.Equal(scene, Engine.CurrentScene);
            Assert.Single(Object.FindObjectsOfType<Galtefen.Factory.Factory>());
            Assert.Empty(Object.FindObjectsOfType<MainMenu>());
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void CreditsWalkLeftThenSnapHomeAndIgnoreASecondPress()
        {
            // After one second the credits object stands between x 39 and 40 with its audio
            // playing.
            Run("scene 1", "wait 0.1", "press MainMenu RollCredits", "wait 1");
            Transform monster = Object.FindObjectsOfType<CreditsMonster>().Single().transform;
            AudioSource speaker = monster.GetComponent<AudioSource>();
            Assert.True(speaker.isPlaying);
            Assert.InRange(monster.position.x, 39f, 40f);
            // A press during the run neither moves it further nor starts the stopped audio again.
            speaker.Stop();
            Run("press MainMenu RollCredits");
            Assert.InRange(monster.position.x, 39f, 40f);
            Assert.False(speaker.isPlaying);
            // At the end of the run it rests at exactly x 41, still silent because the audio was
            // stopped by hand.
            Run("wait 1.5");
            Assert.Equal(41f, monster.position.x);
            Assert.False(speaker.isPlaying);
            // Once it is back, a new press starts the audio again.
            Run("press MainMenu RollCredits", "wait 0.5");
            Assert.True(speaker.isPlaying);
        }

        [Fact]
        public void ExitFromTheMenuStopsThePlayer()
        {
            Run("scene 1");
            // The test expects Player.Run to answer false when this press ends the player, with
            // quitRequested set.
            Assert.False(Player.Run("press MainMenu ExitToDesktop"));
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void QuitToDesktopFromTheGameMenuStopsThePlayer()
        {
            // Escape comes first, so the game menu's quit handler can be pressed.
            Run("scene 3", "key Escape");
            Assert.False(Player.Run("press FactoryGameMenu OnQuitToDesktopClicked"));
            Assert.True(Application.quitRequested);
        }
    }
}

/*
 * Presses the time buttons and bracket keys and reads TimeManager.DeltaTime, which after one frame
 * equals the time scale times 1/30 s. Pause gives 0, regular 1, fast forward 10, and each bracket
 * moves the scale by 0.5 within 0 to 10. TogglePauseTime returns the type of the scale it switches
 * to and restores the scale in force when it paused.
 */
using Galtefen.Factory;
using Xunit;
using static Galtefen.Factory.FactoryConstants;

namespace Factory.Tests
{
    /// <summary>
    /// The time controls and TimeManager's scale rules. DeltaTime is read after 1/30 s frames.
    /// </summary>
    public class TimeTests : PlayerTest
    {
        /// <summary>
        /// Every frame the player runs is this long, so DeltaTime is compared with multiples of it
        /// to four decimal places.
        /// </summary>
        private const float frame = 1f / 30f;

        [Fact]
        public void TimeButtonsSetTheScaleAndLabelAndBracketsStepIt()
        {
            Run("scene 3", "wait 0.1", "press GameUIManager PauseTime");
            Assert.Equal("Paused Time", Text("GameUIManager/GameUI/TimeScaleText"));
            Assert.Equal(0f, TimeManager.Instance.DeltaTime);
            Run("press GameUIManager UseFastForwardTime");
            Assert.Equal("10x Time", Text("GameUIManager/GameUI/TimeScaleText"));
            Assert.Equal(10f * frame, TimeManager.Instance.DeltaTime, 4);
            Run("press GameUIManager UseRegularTime");
            Assert.Equal("1x Time", Text("GameUIManager/GameUI/TimeScaleText"));
            Assert.Equal(frame, TimeManager.Instance.DeltaTime, 4);
            Run("key RightBracket");
            // From 1x, one right bracket gives 1.5x and two left brackets from there give 0.5x.
            Assert.Equal(1.5f * frame, TimeManager.Instance.DeltaTime, 4);
            Run("key LeftBracket", "key LeftBracket");
            Assert.Equal(0.5f * frame, TimeManager.Instance.DeltaTime, 4);
        }

        [Fact]
        public void PauseTogglesBackToThePreviousScale()
        {
            Run("scene 3", "wait 0.1", "key LeftBracket");
            TimeManager time = TimeManager.Instance;
            Assert.Equal(eTimeScaleType.PAUSED, time.TogglePauseTime());
            Run("wait 0.1");
            Assert.Equal(0f, time.DeltaTime);
            // 0.5x is restored and, not being 1x, reported as fast time.
            Assert.Equal(eTimeScaleType.FAST_TIME, time.TogglePauseTime());
            Run("wait 0.1");
            Assert.Equal(0.5f * frame, time.DeltaTime, 4);
            time.UseRegularTime();
            time.TogglePauseTime();
            // Pausing from 1x and unpausing reports REGULAR_TIME again.
            Assert.Equal(eTimeScaleType.REGULAR_TIME, time.TogglePauseTime());
        }

        [Fact]
        public void BracketsClampAtZeroAndTen()
        {
            // From 1x, three left brackets reach 0.5, then 0, and the third stays at 0.
            Run("scene 3", "wait 0.1", "key LeftBracket", "key LeftBracket", "key LeftBracket");
            Assert.Equal(0f, TimeManager.Instance.DeltaTime);
            // Twenty-one steps of 0.5 from 0 would reach 10.5; the scale stops at 10.
            for (int i = 0; i < 21; i++)
            {
                Run("key RightBracket");
            }
            Assert.Equal(10f * frame, TimeManager.Instance.DeltaTime, 4);
            Run("key LeftBracket");
            // One step down from the clamped 10 gives 9.5, so nothing past 10 was stored.
            Assert.Equal(9.5f * frame, TimeManager.Instance.DeltaTime, 4);
        }
    }
}

/*
 * Tests for the palletizer, built at tile 50,50 and fed by hand from its west tile through fill.
 * They follow its status and the platter's child objects that show boxes and wrap. They also check
 * the end-game screen's title and stats text, which appear once a held pallet's time runs out.
 */
using Galtefen.Factory;
using UnityEngine;
using Xunit;
using static Galtefen.Factory.FactoryConstants;

namespace Factory.Tests
{
    /// <summary>
    /// The pallet and the palletizer's rules: the 4 s hold, the scenario for each boxed type, a
    /// second type jamming it.
    /// </summary>
    public class PalletizerTests : FactoryPlayTest
    {
        /// <summary>
        /// Path of the end-game screen object; its title and stats children are read by appending
        /// their names.
        /// </summary>
        private const string endScreen = "GameUIManager/GameUI/EndGameScreen";

        /// <summary>
        /// Pushes the given number of pooled materials into the palletizer from 49,50 and ignores
        /// each response code.
        /// </summary>
        private Palletizer fill(eFactoryMaterials type, int units)
        {
            Palletizer palletizer = At<Palletizer>(50, 50);
            for (int i = 0; i < units; i++)
            {
                palletizer.TakeMaterial(Mat(type), 49, 50);
            }
            return palletizer;
        }

        [Fact]
        public void TwentyFourBoxesMakeAPalletHeldFourSecondsThatCompletesTheScenarioOnce()
        {
            // A conveyor at 49,50, the palletizer at 50,50 and a hopper at 49,51 make three
            // machines in a 2×2 bounding box.
            Place(49, 50, eFactoryMachines.CONVEYOR, eFactoryMachines.PALLETIZER);
            Place(49, 51, eFactoryMachines.HOPPER);
            Toggle(50, 50);
            // Twelve units show the platter up to Box4 but not Box5.
            Palletizer palletizer = fill(eFactoryMaterials.BOXED_REGULAR_CHOCOLATE_BARS, 12);
            Assert.True(Until(() => palletizer.transform.Find("Platter/Box4").gameObject.activeSelf, 1.2f));
            Assert.False(palletizer.transform.Find("Platter/Box5").gameObject.activeSelf);
            fill(eFactoryMaterials.BOXED_REGULAR_CHOCOLATE_BARS, 12);
            // At 24 units the palletizer holds a wrapped pallet and refuses more with
            // MACHINE_FULL.
            Assert.True(Until(() => palletizer.CurrentMachineStatus == eMachineStatus.HOLDING, 1.2f));
            Assert.True(palletizer.transform.Find("Platter/Wrap").gameObject.activeSelf);
            Assert.Equal(eMachineResponseCode.MACHINE_FULL, palletizer.TakeMaterial(Mat(eFactoryMaterials.BOXED_REGULAR_CHOCOLATE_BARS), 49, 50));
            // 3.8 s into the hold the screen is still hidden, and by 4.1 s it shows, which
            // brackets the 4 s hold.
            Run("wait 3.8");
            Assert.False(Obj(endScreen).activeSelf);
            Run("wait 0.3");
            Assert.True(Obj(endScreen).activeSelf);
            Assert.Equal("Regular Bar Scenario Complete!", Text(endScreen + "/TitleText"));
            // Stats lines: elapsed time as 00:00:ss.fff, then 3 and "4 square units" for the three
            // machines and their 2×2 footprint, then "0 units".
            Assert.Matches(@"^00:00:\d\d\.\d{3}\n\n\n3\n\n4 square units\n\n0 units$", Text(endScreen + "/StatsValueText"));
            Assert.False(palletizer.transform.Find("Platter/Wrap").gameObject.activeSelf);

            // A second full pallet of the same type after the screen is hidden does not show it
            // again, and the palletizer goes back to WAITING.
            Run("press GameUIManager HideEndGameScreen", "wait 1");
            fill(eFactoryMaterials.BOXED_REGULAR_CHOCOLATE_BARS, 24);
            Run("wait 6");
            Assert.Equal(eMachineStatus.WAITING, palletizer.CurrentMachineStatus);
            Assert.False(Obj(endScreen).activeSelf);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Theory]
        [InlineData(eFactoryMaterials.BOXED_CRISPY_CHOCOLATE_BARS, "Crispy Bar Scenario Complete!")]
        [InlineData(eFactoryMaterials.BOXED_NUTTY_CHOCOLATE_BARS, "Nutty Bar Scenario Complete!")]
        [InlineData(eFactoryMaterials.JUNK, null)]
        public void EachBoxedTypeCompletesItsOwnScenario(eFactoryMaterials type, string title)
        {
            // The palletizer is built and powered directly, without the UI, then given 24 units
            // and 6 s, more than the 4 s hold.
            Plant.BuildMachineAtLocation(50, 50, eFactoryMachines.PALLETIZER);
            At<Palletizer>(50, 50).PowerOnMachine();
            Run("wait 0.1");
            fill(type, 24);
            Run("wait 6");
            // JUNK completes no scenario, so the screen must stay hidden.
            Assert.Equal(title != null, Obj(endScreen).activeSelf);
            if (title != null)
            {
                Assert.Equal(title, Text(endScreen + "/TitleText"));
            }
        }

        /// <summary>
        /// After the purge, more than a pallet's worth within one interval still makes a pallet.
        /// </summary>
        [Fact]
        public void ASecondTypeJamsThePalletizerAndClearingCountsTheStockAsWaste()
        {
            Plant.BuildMachineAtLocation(50, 50, eFactoryMachines.PALLETIZER);
            At<Palletizer>(50, 50).PowerOnMachine();
            Run("wait 0.1");
            // After five nutty boxes, a regular box is refused with MACHINE_FULL, and that refusal
            // leaves the palletizer JAMMED.
            Palletizer palletizer = fill(eFactoryMaterials.BOXED_NUTTY_CHOCOLATE_BARS, 5);
            Assert.Equal(eMachineResponseCode.MACHINE_FULL, palletizer.TakeMaterial(Mat(eFactoryMaterials.BOXED_REGULAR_CHOCOLATE_BARS), 49, 50));
            Assert.Equal(eMachineStatus.JAMMED, palletizer.CurrentMachineStatus);
            // Unjamming counts the five held boxes as waste and returns the palletizer to WAITING.
            palletizer.UnJamMachine();
            Assert.Equal(5, Plant.GetWasteCount());
            Assert.Equal(eMachineStatus.WAITING, palletizer.CurrentMachineStatus);
            fill(eFactoryMaterials.BOXED_REGULAR_CHOCOLATE_BARS, 27);
            // Up to 36 polls (1.2 × 30), each after a 0.04 s wait.
            Assert.True(Until(() => palletizer.CurrentMachineStatus == eMachineStatus.HOLDING, 1.2f));
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}

/*
 * Builds rows of machines, then works them through the info window's buttons and material
 * dropdown, checking machine status, window labels, the material the next conveyor reports and the
 * waste count. Place puts each listed machine one tile further east, so the Nth entry lands at the
 * start x plus N minus 1, and NONE leaves its tile empty. Machines are powered with Toggle, or
 * with the window's power button after Select. Timed effects are read after a fixed "wait" or
 * through Until with a limit in seconds, and most tests end by checking that the engine logged no
 * errors.
 */
using System.Linq;
using Galtefen.Factory;
using TMPro;
using UnityEngine;
using Xunit;
using static Galtefen.Factory.FactoryConstants;
using static Galtefen.Factory.FactoryConstants.eFactoryMachines;

namespace Factory.Tests
{
    /// <summary>
    /// Power and jams from the info window, the hopper's material, and the
    /// production chain run through the player.
    /// </summary>
    public class ProductionTests : FactoryPlayTest
    {
        /// <summary>
        /// Prefix for the info window's children; Text and Obj take it joined to the child's path.
        /// </summary>
        private const string window = "GameUIManager/GameUI/MachineInfoWindow/";

        [Fact]
        public void InfoWindowPowersAMachineOnAndOffAndClearsAJam()
        {
            // Hopper at (50,50), an empty tile at (51,50) and the splitter at (52,50); only the
            // hopper is powered.
            Place(50, 50, HOPPER, NONE, SPLITTER);
            Toggle(50, 50);
            Run("wait 0.1");
            Assert.Equal(eMachineStatus.POWERED_ON, At(50, 50).CurrentMachineStatus);
            // The button names the action it will take, so it reads OFF while the machine is on.
            Assert.Equal("Turn Power\nOFF", Text(window + "PowerButton/PowerButtonText"));
            Assert.Contains("Status: POWERED_ON", Text(window + "MachineInfoText"));
            Run("press GameUIManager ToggleSelectedMachinePower", "wait 0.1");
            Assert.Equal(eMachineStatus.POWERED_OFF, At(50, 50).CurrentMachineStatus);
            Assert.Equal("Turn Power\nON", Text(window + "PowerButton/PowerButtonText"));

            // Two different materials handed in from the west tile (51,50); with these the window
            // offers the clear-jam button, and clearing it leaves the splitter WAITING.
            At(52, 50).TakeMaterial(Mat(eFactoryMaterials.COCOA), 51, 50);
            At(52, 50).TakeMaterial(Mat(eFactoryMaterials.NUTS), 51, 50);
            Select(52, 50);
            Assert.True(Obj(window + "ClearJamButton").activeSelf);
            Run("press GameUIManager ClearMachineJam", "wait 0.1");
            Assert.Equal(eMachineStatus.WAITING, At(52, 50).CurrentMachineStatus);
            Assert.False(Obj(window + "ClearJamButton").activeSelf);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void HopperSuppliesTheDropdownsMaterialWhilePoweredOn()
        {
            Place(50, 50, HOPPER, CONVEYOR);
            Select(50, 50);
            TMP_Dropdown dropdown = Obj(window + "MaterialDropdownLabel/MaterialDropdown").GetComponent<TMP_Dropdown>();
            // Expected dropdown order; dropdown values are zero-based indexes into it, so value 2
            // is MILK_INGREDIENTS (as checked below), 1 is COCOA and 4 is RICE.
            eFactoryMaterials[] offered = { eFactoryMaterials.GRANULATED_SUGAR, eFactoryMaterials.COCOA, eFactoryMaterials.MILK_INGREDIENTS, eFactoryMaterials.NUTS, eFactoryMaterials.RICE };
            Assert.Equal(offered.Select(m => Mat(m).MaterialName), dropdown.options.Select(o => o.text));
            Assert.True(Obj(window + "MaterialDropdownLabel").activeSelf);
            // Picking a material while the hopper is off sends nothing: a second later the
            // conveyor still reports None.
            Run("press MaterialDropdown value 2", "wait 1");
            Assert.Contains("Current Material: None", Info(51, 50));
            Run("press GameUIManager ToggleSelectedMachinePower", "wait 0.5");
            Assert.Contains("Current Material: MILK_INGREDIENTS", Info(51, 50));
            // Two seconds after power-off the conveyor has passed its unit on and reports None
            // again.
            Run("press GameUIManager ToggleSelectedMachinePower", "wait 2");
            Assert.Contains("Current Material: None", Info(51, 50));
            Assert.Equal(0, Engine.ErrorCount);
        }

        /// <summary>
        /// Sugar, cocoa and milk hoppers feed the mixer from the west, north and south; every
        /// stage then passes east over a conveyor, into the palletizer at (64,50).
        /// </summary>
        [Fact]
        public void RegularBarsRunThroughTheWholeChainToAPallet()
        {
            // Seventeen entries from x 48 put the mixer at 50, a machine on every even x up to the
            // palletizer at 48 + 16 = 64, and a conveyor on each odd x between them.
            Place(48, 50, HOPPER, CONVEYOR, MIXER, CONVEYOR, HEATER, CONVEYOR, MOLDER, CONVEYOR, COOLER,
                CONVEYOR, DEMOLDER, CONVEYOR, PACKAGER, CONVEYOR, BOXER, CONVEYOR, PALLETIZER);
            // The conveyor lands at (50,51), directly north of the mixer; the next row's conveyor
            // lands at (50,49), south of it.
            Place(49, 51, HOPPER, CONVEYOR);
            Place(49, 49, HOPPER, CONVEYOR);
            // Powers every machine on an even x; the hoppers are started afterwards.
            foreach (int x in new[] { 50, 52, 54, 56, 58, 60, 62, 64 })
            {
                Toggle(x, 50);
            }
            Select(49, 51);
            // Cocoa (dropdown value 1) for the north hopper, powered through the window because it
            // is the selected machine.
            Run("press MaterialDropdown value 1", "press GameUIManager ToggleSelectedMachinePower");
            Select(49, 49);
            Run("press MaterialDropdown value 2", "press GameUIManager ToggleSelectedMachinePower");
            Toggle(48, 50);
            // Fast-forward runs at 10x, as TimeTests checks, so the chain can finish within the 30
            // given to Until.
            Run("press GameUIManager UseFastForwardTime");
            Assert.True(Until(() => Obj("GameUIManager/GameUI/EndGameScreen").activeSelf, 30f));
            Assert.Equal("Regular Bar Scenario Complete!", Text("GameUIManager/GameUI/EndGameScreen/TitleText"));
            // No waste means no stage turned its input into junk.
            Assert.Equal(0, Plant.GetWasteCount());
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void WrongInputBecomesJunkAndCountsAsWaste()
        {
            // Hopper at 49, conveyor at 50, molder at 51 and conveyor at 52; only the molder is
            // powered here.
            Place(49, 50, HOPPER, CONVEYOR, MOLDER, CONVEYOR);
            Toggle(51, 50);
            Select(49, 50);
            // Value 4 is RICE, which the molder does not take; the hopper runs for half a second
            // and is then switched off.
            Run("press MaterialDropdown value 4", "press GameUIManager ToggleSelectedMachinePower", "wait 0.5");
            Run("press GameUIManager ToggleSelectedMachinePower");
            // The rice leaves the molder as JUNK on the conveyor at (52,50), and exactly one waste
            // unit is counted.
            Assert.True(Until(() => Info(52, 50).Contains("Current Material: JUNK"), 3f));
            Assert.Equal(1, Plant.GetWasteCount());
        }
    }
}

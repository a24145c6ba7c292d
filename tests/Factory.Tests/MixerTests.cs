/*
 * Tests for how the mixer's status changes as material arrives through its inputs. Machines are
 * placed with Place and powered through the UI's select tool and power button. Material is pushed
 * in with TakeMaterial, naming the tile it comes from. Results are read from the conveyor east of
 * the mixer, statuses are polled with Until, and waste is read from Plant's count.
 */
using Galtefen.Factory;
using UnityEngine;
using Xunit;
using static Galtefen.Factory.FactoryConstants;
using static Galtefen.Factory.FactoryConstants.eFactoryMachines;

namespace Factory.Tests
{
    /// <summary>
    /// The mixer's jam and its states: WAITING, BLOCKED, JAMMED and the purge.
    /// </summary>
    public class MixerTests : FactoryPlayTest
    {
        /// <summary>
        /// One hopper feeds the west input and switches sugar -> cocoa -> milk; the mixer has a
        /// second (empty) input to the north, so the third type jams it.
        /// </summary>
        [Fact]
        public void MoreTypesThanInputsJamTheMixerAndClearingPurgesIt()
        {
            // Row 50 holds the hopper at 48, a conveyor at 49, the mixer at 50 and the output
            // conveyor at 51.
            Place(48, 50, HOPPER, CONVEYOR, MIXER, CONVEYOR);
            Place(50, 51, CONVEYOR);
            // Toggle powers the mixer first. The hopper is then selected so the next power press
            // acts on it.
            Toggle(50, 50);
            Select(48, 50);
            // The waits give the hopper's first setting 1.5 s and dropdown values 1 and 2 about a
            // second each before it is switched off again.
            Run("press GameUIManager ToggleSelectedMachinePower", "wait 1.5", "press MaterialDropdown value 1", "wait 1",
                "press MaterialDropdown value 2", "wait 1", "press GameUIManager ToggleSelectedMachinePower");
            // Up to 120 polls (4 × 30), each after a 0.04 s wait.
            Assert.True(Until(() => At(50, 50).CurrentMachineStatus == eMachineStatus.JAMMED, 4f));
            Select(50, 50);
            Assert.True(Obj("GameUIManager/GameUI/MachineInfoWindow/ClearJamButton").activeSelf);
            // After the clear and a 1.1 s wait, the mixer is back to WAITING and the button is
            // hidden.
            Run("press GameUIManager ClearMachineJam", "wait 1.1");
            Assert.Equal(eMachineStatus.WAITING, At(50, 50).CurrentMachineStatus);
            Assert.False(Obj("GameUIManager/GameUI/MachineInfoWindow/ClearJamButton").activeSelf);
        }

        /// <summary>
        /// A blocked mixer refuses more and keeps its batch until an output is linked.
        /// </summary>
        [Fact]
        public void MixerWaitsBelowTwoInputsBlocksWithoutOutputAndRefusesWhileJammed()
        {
            // Only the west conveyor exists at first.
            Place(49, 50, CONVEYOR, MIXER);
            FactoryMachine mixer = At(50, 50);
            Toggle(50, 50);
            Run("wait 0.1");
            // Two materials from the same tile, 49,50, still leave the mixer WAITING.
            mixer.TakeMaterial(Mat(eFactoryMaterials.COCOA), 49, 50);
            mixer.TakeMaterial(Mat(eFactoryMaterials.GRANULATED_SUGAR), 49, 50);
            Run("wait 2");
            Assert.Equal(eMachineStatus.WAITING, mixer.CurrentMachineStatus);
            // A north conveyor adds a second input. With nothing east to take output, the mixer
            // turns BLOCKED and answers a third material with MACHINE_FULL.
            Place(50, 51, CONVEYOR);
            Assert.True(Until(() => mixer.CurrentMachineStatus == eMachineStatus.BLOCKED, 1.5f));
            Assert.Equal(eMachineResponseCode.MACHINE_FULL, mixer.TakeMaterial(Mat(eFactoryMaterials.MILK_INGREDIENTS), 49, 50));
            // The east conveyor releases the held batch. Cocoa and sugar alone mix to JUNK, as the
            // recipe test shows.
            Place(51, 50, CONVEYOR);
            Assert.True(Until(() => Info(51, 50).Contains("Current Material: JUNK"), 1.5f));
            // A milk delivery then jams the mixer, and while it is jammed, further deliveries are
            // refused with MACHINE_FULL.
            mixer.TakeMaterial(Mat(eFactoryMaterials.MILK_INGREDIENTS), 49, 50);
            Assert.True(Until(() => mixer.CurrentMachineStatus == eMachineStatus.JAMMED, 1.5f));
            Assert.Equal(eMachineResponseCode.MACHINE_FULL, mixer.TakeMaterial(Mat(eFactoryMaterials.COCOA), 49, 50));
        }

        [Fact]
        public void MixerHandsItsResultOnCountsAJunkResultAsWasteAndStopsWhenPoweredOff()
        {
            // The mixer has conveyors west, north and east, and the east one takes its output.
            Place(49, 50, CONVEYOR, MIXER, CONVEYOR);
            Place(50, 51, CONVEYOR);
            FactoryMachine mixer = At(50, 50);
            Toggle(50, 50);
            Run("wait 0.1");
            // Cocoa and sugar from two different inputs make a JUNK batch, which is counted once
            // as waste.
            mixer.TakeMaterial(Mat(eFactoryMaterials.COCOA), 49, 50);
            mixer.TakeMaterial(Mat(eFactoryMaterials.GRANULATED_SUGAR), 50, 51);
            Assert.True(Until(() => Info(51, 50).Contains("Current Material: JUNK"), 1.5f));
            Assert.Equal(1, Plant.GetWasteCount());
            // A south conveyor gives the mixer a third input.
            Place(50, 49, CONVEYOR);
            Run("wait 1.1");
            // Milk, cocoa and sugar from three different tiles give MIXED_CHOCOLATE, and the waste
            // count stays at 1.
            mixer.TakeMaterial(Mat(eFactoryMaterials.MILK_INGREDIENTS), 50, 49);
            mixer.TakeMaterial(Mat(eFactoryMaterials.COCOA), 49, 50);
            mixer.TakeMaterial(Mat(eFactoryMaterials.GRANULATED_SUGAR), 50, 51);
            Assert.True(Until(() => Info(51, 50).Contains("Current Material: MIXED_CHOCOLATE"), 1.5f));
            Assert.Equal(eMachineStatus.WORKING_OKAY, mixer.CurrentMachineStatus);
            Assert.Equal(1, Plant.GetWasteCount());
            // Toggle left the mixer selected, so this press switches it off. Once off, it refuses
            // material with MACHINE_FULL.
            Run("press GameUIManager ToggleSelectedMachinePower", "wait 1.1");
            Assert.Equal(eMachineStatus.POWERED_OFF, mixer.CurrentMachineStatus);
            Assert.Equal(eMachineResponseCode.MACHINE_FULL, mixer.TakeMaterial(Mat(eFactoryMaterials.COCOA), 49, 50));
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}

/*
 * Tests the splitter both through the player and by calling PowerOnMachine, TakeMaterial and
 * UnJamMachine on it directly, checking response codes and status. What leaves the splitter is
 * seen in the info text of the conveyor at (51,50) and in WasteUnits, the dumped units, whose
 * world positions tell which output belt each came off. Waits are either fixed or bounded by
 * Until.
 */
using System.Linq;
using Galtefen.Factory;
using UnityEngine;
using Xunit;
using static Galtefen.Factory.FactoryConstants;
using static Galtefen.Factory.FactoryConstants.eFactoryMachines;

namespace Factory.Tests
{
    /// <summary>
    /// The splitter and its hand-offs: round robin, nothing sent before material arrives,
    /// one unit off per accepted hand-off, the jam and its purge.
    /// </summary>
    public class SplitterTests : FactoryPlayTest
    {
        /// <summary>
        /// A sugar hopper feeds the splitter at (50,50) from the west; its three outputs are
        /// belts that end north, east and south of it.
        /// </summary>
        [Fact]
        public void SplitterRoundRobinsJamsOnASecondTypeAndPurges()
        {
            // Hopper at 48, conveyor at 49, splitter at 50 and its east belt at 51; the next two
            // calls add the north belt at (50,51) and the south belt at (50,49).
            Place(48, 50, HOPPER, CONVEYOR, SPLITTER, CONVEYOR);
            Place(50, 51, CONVEYOR);
            Place(50, 49, CONVEYOR);
            Toggle(50, 50);
            Toggle(48, 50);
            Run("wait 2.5", "press GameUIManager ToggleSelectedMachinePower");
            // Three units of sugar end up dumped, one off the end of each belt.
            Assert.True(Until(() => WasteUnits().Length == 3, 5f));
            Vector3[] dumped = WasteUnits().Select(w => w.transform.position).ToArray();
            // Grid y maps to world z, so z above 51 is past the north belt, x above 51 past the
            // east belt and z below 49 past the south belt; one unit each proves the round robin.
            Assert.Single(dumped, p => p.z > 51f);
            Assert.Single(dumped, p => p.x > 51f);
            Assert.Single(dumped, p => p.z < 49f);

            // Cocoa (value 1) reaches a splitter that has already handled sugar, so it jams.
            Run("press MaterialDropdown value 1", "press GameUIManager ToggleSelectedMachinePower");
            Assert.True(Until(() => At(50, 50).CurrentMachineStatus == eMachineStatus.JAMMED, 3f));
            Select(50, 50);
            Run("press GameUIManager ClearMachineJam");
            // Purging lets the splitter resume, reporting WORKING_OKAY.
            Assert.True(Until(() => At(50, 50).CurrentMachineStatus == eMachineStatus.WORKING_OKAY, 3f));
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void SplitterSendsNothingBeforeMaterialArrives()
        {
            Place(50, 50, SPLITTER, CONVEYOR);
            At<Splitter>(50, 50).PowerOnMachine();
            Run("wait 2");
            // With no input, nothing reaches the east conveyor and nothing is dumped.
            Assert.Contains("Current Material: None", Info(51, 50));
            Assert.Empty(WasteUnits());
            // A purge of the empty splitter from the info window.
            Select(50, 50);
            // Purging an empty splitter must not log an error.
            Run("press GameUIManager ClearMachineJam");
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void SplitterTakesOneUnitOffForEachAcceptedHandOff()
        {
            Place(50, 50, SPLITTER, CONVEYOR);
            Splitter splitter = At<Splitter>(50, 50);
            splitter.PowerOnMachine();
            for (int i = 0; i < 3; i++)
            {
                splitter.TakeMaterial(Mat(eFactoryMaterials.COCOA), 49, 50);
            }
            // All three cocoa units pass over the single belt and are dumped; having taken one
            // unit off per hand-off, the splitter ends empty and WAITING.
            Run("wait 7");
            Assert.Equal(3, WasteUnits().Length);
            Assert.Equal(eMachineStatus.WAITING, splitter.CurrentMachineStatus);
        }

        [Fact]
        public void JammedSplitterHoldsEverythingUntilPurgedThenTakesANewType()
        {
            Place(50, 50, SPLITTER, CONVEYOR);
            Splitter splitter = At<Splitter>(50, 50);
            splitter.PowerOnMachine();
            Assert.Equal(eMachineResponseCode.OKAY, splitter.TakeMaterial(Mat(eFactoryMaterials.COCOA), 49, 50));
            // A second material type is refused with MACHINE_DOWN and jams the splitter.
            Assert.Equal(eMachineResponseCode.MACHINE_DOWN, splitter.TakeMaterial(Mat(eFactoryMaterials.NUTS), 49, 50));
            Run("wait 2");
            Assert.Equal(eMachineStatus.JAMMED, splitter.CurrentMachineStatus);
            // While jammed it holds the cocoa: nothing reaches the east conveyor.
            Assert.Contains("Current Material: None", Info(51, 50));
            splitter.UnJamMachine();
            // After the purge the type that was refused is accepted and passed on.
            Assert.Equal(eMachineResponseCode.OKAY, splitter.TakeMaterial(Mat(eFactoryMaterials.NUTS), 49, 50));
            Assert.True(Until(() => Info(51, 50).Contains("Current Material: NUTS"), 1.5f));
        }
    }
}

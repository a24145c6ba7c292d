/*
 * Drives a running factory scene through the FactoryPlayTest helpers and the script commands given
 * to Run, then checks what the build and select tools did to the plant and the game UI. Machines
 * are placed by tile coordinates. Their links are read back from the text Info returns, where each
 * side shows up as an INPUT or OUTPUT entry naming the neighbour's tile. Several tests end by
 * asserting that Engine.ErrorCount is 0, so an error logged anywhere in the run fails them even
 * when the other checks pass.
 */
using System.Linq;
using Galtefen.Factory;
using UnityEngine;
using Xunit;
using static Galtefen.Factory.FactoryConstants;

namespace Factory.Tests
{
    /// <summary>
    /// Building, choosing what to build, selecting and deleting machines.
    /// </summary>
    public class BuildTests : FactoryPlayTest
    {
        [Fact]
        public void BuildToolPlacesTheMachineOnTheClickedTileAndLinksIt()
        {
            // The hopper goes down first so that the conveyor built east of it links to it. The
            // checks below expect the hopper's east side to be an OUTPUT and the conveyor's side
            // to be an INPUT.
            Build(50, 50, eFactoryMachines.HOPPER);
            Build(51, 50, eFactoryMachines.CONVEYOR);
            Assert.Equal(eFactoryMachines.HOPPER, At(50, 50).MachineType);
            // A machine on tile (x,z) is expected at world (x, 0.5, z), so tile (51,50) gives (51,
            // 0.5, 50).
            Assert.Equal(new Vector3(51f, 0.5f, 50f), At(51, 50).transform.position);
            Assert.Contains("EAST: OUTPUT to (51,50)", Info(50, 50));
            Assert.Contains("INPUT to (50,50)", Info(51, 50));
            // Building on an occupied tile must leave the existing conveyor in place instead of
            // replacing it with a mixer.
            Build(51, 50, eFactoryMachines.MIXER);
            Assert.Equal(eFactoryMachines.CONVEYOR, At(51, 50).MachineType);
            // Clicks at x -2 and x 100 must build nothing, which the count of two machines below
            // confirms.
            Click(-2, 50);
            Click(100, 50);
            Assert.Equal(2, Plant.CountNumberOfMachines());
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void NextAndPreviousWrapAndTabPicksTheConveyor()
        {
            // Previous from the starting entry wraps round to the last one, PALLETIZER. Two Nexts
            // then wrap back past the start to HOPPER, the entry one after the start, as the next
            // test finds with a single Next.
            Run("press GameUIManager GetPreviousMachine");
            Assert.Equal(eFactoryMachines.PALLETIZER, MouseTools.Instance.GetDataForSelectedMachineToBuild());
            Assert.Equal("Palletizer", Text("GameUIManager/GameUI/SelectedMachineLabel"));
            Run("press GameUIManager GetNextMachine", "press GameUIManager GetNextMachine");
            // The label is matched against the name the resource pool holds, so the hopper's
            // display text is not fixed here.
            Assert.Equal(FactoryResourcePool.Instance.GetFactoryMachineData(eFactoryMachines.HOPPER).MachineName, Text("GameUIManager/GameUI/SelectedMachineLabel"));
            // Tab jumps straight to the conveyor from whatever entry was selected.
            Run("key Tab");
            Assert.Equal(eFactoryMachines.CONVEYOR, MouseTools.Instance.GetDataForSelectedMachineToBuild());
            Assert.Equal("Conveyor", Text("GameUIManager/GameUI/SelectedMachineLabel"));
        }

        [Fact]
        public void DetailWindowTogglesShowsTheMachineClosesAndBuildsThis()
        {
            // The window is looked up by type and must be the only one. Its labels sit under the
            // "(Clone)" name that Instantiate gives a prefab copy.
            Run("press GameUIManager GetNextMachine", "press GameUIManager ToggleMachineBuildDetailWindow");
            MachineBuildDetailWindow window = Object.FindObjectsOfType<MachineBuildDetailWindow>().Single();
            FactoryMachineData hopper = FactoryResourcePool.Instance.GetFactoryMachineData(eFactoryMachines.HOPPER);
            Assert.Equal(hopper.MachineName, Text("MachineBuildDetailWindow(Clone)/NameLabel"));
            Assert.Equal(hopper.MachineDescription, Text("MachineBuildDetailWindow(Clone)/DescriptionLabel"));
            // While the window is open it follows the selection, so one more Next moves it from
            // HOPPER to the mixer.
            Run("press GameUIManager GetNextMachine");
            Assert.Equal("Mixer", Text("MachineBuildDetailWindow(Clone)/NameLabel"));
            // The window is only deactivated and the same instance is kept, so the reference taken
            // above stays valid for the later checks.
            Run("press GameUIManager ToggleMachineBuildDetailWindow");
            Assert.False(window.gameObject.activeSelf);
            Run("press GameUIManager ToggleMachineBuildDetailWindow", "press MachineBuildDetailWindow CloseWindow");
            Assert.False(window.gameObject.activeSelf);
            // After Alpha2, BuildThisMachine is expected to hide the window and leave the build
            // tool chosen.
            Run("key Alpha2", "press GameUIManager ToggleMachineBuildDetailWindow", "press MachineBuildDetailWindow BuildThisMachine");
            Assert.False(window.gameObject.activeSelf);
            Assert.Equal("Current Tool: Build Machine", Text("GameUIManager/GameUI/SelectedToolText"));
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void SelectShowsARefreshedInfoWindowThatEmptyFloorCloses()
        {
            // Select is expected to switch the tool label to Select and to open the info window
            // with the same text that Info gives for the tile.
            Place(50, 50, eFactoryMachines.CONVEYOR);
            Select(50, 50);
            Assert.Equal("Current Tool: Select", Text("GameUIManager/GameUI/SelectedToolText"));
            Assert.True(Obj("GameUIManager/GameUI/MachineInfoWindow").activeSelf);
            Assert.Equal(Info(50, 50), Text("GameUIManager/GameUI/MachineInfoWindow/MachineInfoText"));
            // A conveyor gets no power button in the info window.
            Assert.False(Obj("GameUIManager/GameUI/MachineInfoWindow/PowerButton").activeSelf);
            // A neighbour added while the window is open must reach the window's text within 0.2
            // s, so the window refreshes instead of keeping the text it opened with.
            Place(50, 51, eFactoryMachines.CONVEYOR);
            Run("wait 0.2");
            Assert.Contains("to (50,51)", Text("GameUIManager/GameUI/MachineInfoWindow/MachineInfoText"));
            // With the select tool, a click on empty floor closes the info window.
            Click(52, 52);
            Assert.False(Obj("GameUIManager/GameUI/MachineInfoWindow").activeSelf);
            Run("key Alpha1");
            Assert.Equal("Current Tool: Build Machine", Text("GameUIManager/GameUI/SelectedToolText"));
        }

        [Fact]
        public void DeleteRemovesTheSelectionElseTheHoveredMachineAndNeighboursUnlink()
        {
            // Place lays the listed machines on consecutive tiles eastward from (49,50): the
            // hopper, two conveyors, then the heater at (52,50). That is why the heater lists
            // (51,50) as a link.
            Place(49, 50, eFactoryMachines.HOPPER, eFactoryMachines.CONVEYOR, eFactoryMachines.CONVEYOR, eFactoryMachines.HEATER);
            Assert.Contains("(51,50)", Info(52, 50));
            // The selected hopper and the hovered conveyor differ here. Delete must take the
            // selection first and close its info window.
            Select(49, 50);
            Hover(50, 50);
            Run("key Delete");
            Assert.Null(At(49, 50));
            // The surviving east neighbour must no longer list the removed tile among its links.
            Assert.DoesNotContain("(49,50)", Info(50, 50));
            Assert.False(Obj("GameUIManager/GameUI/MachineInfoWindow").activeSelf);
            // With no selection left, the same key removes the machine under the pointer, at
            // (50,50).
            Run("key Delete");
            Assert.Null(At(50, 50));
            Assert.DoesNotContain("(50,50)", Info(51, 50));
            // The hover moves on, so the third Delete targets (51,50) and leaves the heater
            // unlinked on its west side.
            Hover(51, 50);
            Run("key Delete");
            Assert.Null(At(51, 50));
            Assert.DoesNotContain("(51,50)", Info(52, 50));
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}

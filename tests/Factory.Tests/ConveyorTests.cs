/*
 * Builds small rows of conveyors, hoppers and other machines with the FactoryPlayTest helpers and
 * powers hoppers to watch material move. State is read from the info text, the MaterialIndicator
 * child, the waste unit objects and the error flags. Going by the expected link texts and waste
 * positions, east is x+1 and north is z+1. Some tests call TakeMaterial directly with a source
 * tile to check response codes without a feeding machine.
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
    /// The conveyors and the rules under them: linking, direction of flow, one unit a second, the
    /// waste unit at a belt's end, collisions.
    /// </summary>
    public class ConveyorTests : FactoryPlayTest
    {
        [Fact]
        public void BeltCarriesAUnitASecondShowsItAndDumpsItAsWaste()
        {
            // Places a hopper at (49,50), then conveyors at (50,50), (51,50) and (52,50). Links
            // are numbered in the info text, with the INPUT from the hopper first.
            Place(49, 50, HOPPER, CONVEYOR, CONVEYOR, CONVEYOR);
            Assert.Contains("1: INPUT to (49,50)", Info(50, 50));
            Assert.Contains("2: OUTPUT to (51,50)", Info(50, 50));
            Assert.Contains("INPUT to (51,50)", Info(52, 50));
            // The power button press acts on the selected machine. The checks below expect exactly
            // one unit to travel the belt.
            Toggle(49, 50);
            Run("wait 0.5", "press GameUIManager ToggleSelectedMachinePower");
            Assert.Contains("Current Material: GRANULATED_SUGAR", Info(50, 50));
            // The indicator is a child of the belt that carries the unit. It shows the material
            // that the resource pool holds for the unit's material type.
            Transform indicator = At(50, 50).transform.Find("MaterialIndicator");
            Assert.True(indicator.gameObject.activeSelf);
            Assert.Same(FactoryResourcePool.Instance.GetFactoryMaterialMaterial(eFactoryMaterials.GRANULATED_SUGAR), indicator.GetComponent<MeshRenderer>().sharedMaterial);
            // In 0.2 s the indicator should move 0.15 to 0.25 units east, which is about one tile
            // a second.
            float x = indicator.position.x;
            Run("wait 0.2");
            Assert.InRange(indicator.position.x - x, 0.15f, 0.25f);
            // A second later the unit has passed on to (51,50), and the first belt's indicator is
            // hidden.
            Run("wait 1");
            Assert.Contains("Current Material: None", Info(50, 50));
            Assert.Contains("Current Material: GRANULATED_SUGAR", Info(51, 50));
            Assert.False(indicator.gameObject.activeSelf);
            Run("wait 2");
            // By now the unit has left the last belt, (52,50), and is dumped 0.4 east of that
            // tile's centre and 0.4 up.
            Assert.Equal(new Vector3(52.4f, 0.4f, 50f), WasteUnits().Single().transform.position);
            // The waste count rises only when the waste object goes away several seconds later,
            // not when the unit is dumped.
            Assert.Equal(0, Plant.GetWasteCount());
            Run("wait 8");
            Assert.Empty(WasteUnits());
            Assert.Equal(1, Plant.GetWasteCount());
            Assert.Equal(0, Engine.ErrorCount);
        }

        /// <summary>
        /// (50,50) is fed from the west and (51,50) from the north by way of (52,51) and (52,50),
        /// so the two belts between them face each other.
        /// </summary>
        [Fact]
        public void TwoBeltsFacingEachOtherFlagACollision()
        {
            Place(49, 50, HOPPER, CONVEYOR);
            Place(51, 51, HOPPER, CONVEYOR);
            Place(52, 50, CONVEYOR);
            Place(51, 50, CONVEYOR);
            // The two belts' outputs point at each other, which sets up the collision.
            Assert.True(At<Conveyor>(51, 50).HasOutputFacingTile(50, 50));
            Assert.True(At<Conveyor>(50, 50).HasOutputFacingTile(51, 50));
            Toggle(49, 50);
            // Once units arrive, a single ErrorFlag shows the collision material, and the unit on
            // (50,50) stays there.
            Run("wait 1.5");
            ErrorFlag flag = Object.FindObjectsOfType<ErrorFlag>().Single();
            MeshRenderer mesh = flag.transform.Find("FlagMesh").GetComponent<MeshRenderer>();
            Assert.True(mesh.gameObject.activeSelf);
            Assert.Same(FactoryResourcePool.Instance.GetErrorFlagMaterial(eMachineResponseCode.MATERIAL_COLLISION), mesh.sharedMaterial);
            Assert.Contains("Current Material: GRANULATED_SUGAR", Info(50, 50));
        }

        /// <summary>
        /// The hopper west of (50,50) turns its link to (51,50) into an OUTPUT, then goes; a unit
        /// from (51,50) meets that output.
        /// </summary>
        [Fact]
        public void ADeliveryFromTheTileABeltOutputsToFlagsACollisionAtOnce()
        {
            // This places conveyors at (50,50) and (51,50). The hopper is placed only to fix the
            // link direction and is removed at once.
            Place(50, 50, CONVEYOR, CONVEYOR);
            Place(49, 50, HOPPER);
            Plant.RemoveMachineAtLocation(49, 50);
            // Material offered from (51,50), the tile the belt outputs to, is refused with
            // MATERIAL_COLLISION at once, with no frame run. The link keeps its OUTPUT role.
            Assert.Equal(eMachineResponseCode.MATERIAL_COLLISION, At(50, 50).TakeMaterial(Mat(eFactoryMaterials.COCOA), 51, 50));
            Assert.Contains("OUTPUT to (51,50)", Info(50, 50));
            ErrorFlag flag = Object.FindObjectsOfType<ErrorFlag>().Single();
            Assert.True(flag.transform.Find("FlagMesh").gameObject.activeSelf);
            // The flag floats 1.6 units above the centre of the belt's tile.
            Assert.Equal(new Vector3(50f, 1.6f, 50f), flag.transform.position);
        }

        [Fact]
        public void BeltsBuiltBeforeTheHopperTakeTheDirectionOfTheFirstUnitAndTurnCorners()
        {
            // The belts go down before any feeder, so no link direction has come from a unit yet.
            Place(50, 51, CONVEYOR);
            Place(50, 52, CONVEYOR);
            Place(50, 50, CONVEYOR);
            Place(49, 50, HOPPER);
            // Adding the hopper west of (50,50) already makes that belt output north to (50,51)
            // before any unit moves.
            Assert.Contains("OUTPUT to (50,51)", Info(50, 50));
            At<Hopper>(49, 50).PowerOnMachine();
            // Until polls for up to 4 s. The unit turns the corner and is dumped 0.4 north of the
            // last belt, at (50,52).
            Assert.True(Until(() => WasteUnits().Length == 1, 4f));
            Assert.Equal(new Vector3(50f, 0.4f, 52.4f), WasteUnits()[0].transform.position);
            // The first unit fixed the middle belt's flow: in from the south and out to the north.
            Assert.Contains("INPUT to (50,50)", Info(50, 51));
            Assert.Contains("OUTPUT to (50,52)", Info(50, 51));
        }

        [Fact]
        public void ABeltLinksAtMostTwoNeighboursAndALoneBeltDumpsNorth()
        {
            // (50,50) already links west to (49,50) and east to (51,50), so the belt added to its
            // north gets no third link from it.
            Place(49, 50, CONVEYOR, CONVEYOR, CONVEYOR);
            Place(50, 51, CONVEYOR);
            Assert.Contains("2: ", Info(50, 50));
            Assert.DoesNotContain("3: ", Info(50, 50));
            Assert.DoesNotContain("(50,50)", Info(50, 51));
            Place(60, 60, CONVEYOR);
            // Material offered from a tile that is not a neighbour is still accepted with OKAY.
            Assert.Equal(eMachineResponseCode.OKAY, At(60, 60).TakeMaterial(Mat(eFactoryMaterials.COCOA), 70, 70));
            Assert.True(Until(() => WasteUnits().Length == 1, 2f));
            // A lone belt with no linked output dumps the unit north, 0.4 past the tile centre on
            // z.
            Assert.Equal(new Vector3(60f, 0.4f, 60.4f), WasteUnits()[0].transform.position);
        }
    }
}

/*
 * Tests for the grid cursor and for FactoryGrid's direction and coordinate helpers. The cursor
 * test loads the sandbox scene and moves the mouse to the screen point of a tile's world position.
 * It then reads the cursor's visibility, position and material. The helper tests call FactoryGrid
 * directly, check the direction mappings against each other and the tile/world conversions in both
 * directions, and use Engine.ErrorCount to show which call logs an error.
 */
using System.Globalization;
using System.Linq;
using Galtefen.Factory;
using UnityEngine;
using Xunit;
using static Galtefen.Factory.FactoryConstants;

namespace Factory.Tests
{
    /// <summary>
    /// The grid cursor under the mouse and FactoryGrid's direction and coordinate helpers.
    /// </summary>
    public class GridTests : PlayerTest
    {
        /// <summary>
        /// Projects the tile's world position through the main camera to screen pixels and moves
        /// the mouse there. InvariantCulture writes the coordinates with a dot whatever the
        /// machine's culture. The short wait lets the cursor react before it is read.
        /// </summary>
        private void hover(int x, int y)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition(x, y));
            Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, screen.y), "wait 0.034");
        }

        [Fact]
        public void CursorShowsOverTilesHighlightsFreeOnesAndHidesOverUiAndOffTheGrid()
        {
            Run("scene 3", "wait 0.1");
            hover(51, 50);
            // Single fails unless the scene holds exactly one cursor.
            GridCursor cursor = Object.FindObjectsOfType<GridCursor>().Single();
            MeshRenderer look = cursor.GetComponent<MeshRenderer>();
            Assert.True(cursor.gameObject.activeSelf);
            // Tile 51,50 puts the cursor at world x 51, z 50, with height 0.
            Assert.Equal(new Vector3(51f, 0f, 50f), cursor.transform.position);
            // A free tile shows the green material.
            Assert.Equal("MachineStatusGreen_On", look.sharedMaterial.name);
            // The test expects this click to leave 50,50 no longer free, so the cursor turns red
            // over it.
            Run("click 50 50");
            hover(50, 50);
            Assert.Equal("MachineStatusRed_On", look.sharedMaterial.name);
            // The cursor hides while the UI is under the pointer and shows again once it is off.
            Run("ui on", "wait 0.034");
            Assert.False(cursor.gameObject.activeSelf);
            Run("ui off", "wait 0.034");
            Assert.True(cursor.gameObject.activeSelf);

            // The one-second wait gives the camera time to reach the corner, so tile 0,0 and its
            // off-grid neighbour can both be hovered.
            CameraRig.Instance.SendCameraToLocation(new Vector3(0f, 0f, 4f));
            Run("wait 1");
            hover(0, 0);
            Assert.True(cursor.gameObject.activeSelf);
            // Tile -1,0 lies off the grid, so the cursor hides.
            hover(-1, 0);
            Assert.False(cursor.gameObject.activeSelf);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void DirectionHelpersAgree()
        {
            // GetSameDirection maps 0..3 to NORTH, EAST, SOUTH and WEST, and 4 to UNDEFINED.
            // GetOppositeDirection maps each index two steps round, so 1 (EAST) gives WEST, and -1
            // gives UNDEFINED.
            Assert.Equal(new[] { eFactoryDirection.NORTH, eFactoryDirection.EAST, eFactoryDirection.SOUTH, eFactoryDirection.WEST, eFactoryDirection.UNDEFINED },
                new[] { 0, 1, 2, 3, 4 }.Select(FactoryGrid.GetSameDirection));
            Assert.Equal(new[] { eFactoryDirection.SOUTH, eFactoryDirection.WEST, eFactoryDirection.NORTH, eFactoryDirection.EAST, eFactoryDirection.UNDEFINED },
                new[] { 0, 1, 2, 3, -1 }.Select(i => FactoryGrid.GetOppositeDirection(i)));
            // For the four real directions, the int and enum overloads agree. The world vector of
            // the opposite direction is the negated vector, so NORTH (0,0,1) pairs with SOUTH
            // (0,0,-1).
            foreach (eFactoryDirection d in new[] { eFactoryDirection.NORTH, eFactoryDirection.EAST, eFactoryDirection.SOUTH, eFactoryDirection.WEST })
            {
                Assert.Equal(FactoryGrid.GetOppositeDirection((int)d), FactoryGrid.GetOppositeDirection(d));
                Assert.Equal(-FactoryGrid.GetWorldDirectionFromMachineDirection(d), FactoryGrid.GetWorldDirectionFromMachineDirection(FactoryGrid.GetOppositeDirection(d)));
            }
            Assert.Equal(eFactoryDirection.UNDEFINED, FactoryGrid.GetOppositeDirection(eFactoryDirection.UNDEFINED));
            Assert.Equal(new Vector3(0f, 0f, 1f), FactoryGrid.GetWorldDirectionFromMachineDirection(eFactoryDirection.NORTH));
            Assert.Equal(new Vector3(1f, 0f, 0f), FactoryGrid.GetWorldDirectionFromMachineDirection(eFactoryDirection.EAST));
            // UNDEFINED has no vector of its own and yields the NORTH vector.
            Assert.Equal(new Vector3(0f, 0f, 1f), FactoryGrid.GetWorldDirectionFromMachineDirection(eFactoryDirection.UNDEFINED));

            // A y step of +1 is NORTH and an x step of +1 is EAST; the negative steps give SOUTH
            // and WEST.
            Assert.Equal(eFactoryDirection.NORTH, FactoryGrid.GetRelativeDirectionOfOtherTile(5, 5, 5, 6));
            Assert.Equal(eFactoryDirection.EAST, FactoryGrid.GetRelativeDirectionOfOtherTile(5, 5, 6, 5));
            Assert.Equal(eFactoryDirection.SOUTH, FactoryGrid.GetRelativeDirectionOfOtherTile(5, 5, 5, 4));
            Assert.Equal(eFactoryDirection.WEST, FactoryGrid.GetRelativeDirectionOfOtherTile(5, 5, 4, 5));
            // The four neighbour lookups log nothing. The same tile twice has no direction, so
            // that call answers NORTH and logs one error.
            Assert.Equal(0, Engine.ErrorCount);
            Assert.Equal(eFactoryDirection.NORTH, FactoryGrid.GetRelativeDirectionOfOtherTile(5, 5, 5, 5));
            Assert.Equal(1, Engine.ErrorCount);
        }

        [Fact]
        public void TileBoundsAndTileWorldConversionsAgree()
        {
            Run("scene 3");
            FactoryGrid grid = FactoryGrid.Instance;
            // Bounds run from 0 to 99 inclusive on both axes, and 100 or -1 on either axis is out.
            Assert.True(grid.TilePositionInBounds(0, 0) && grid.TilePositionInBounds(99, 99));
            Assert.False(grid.TilePositionInBounds(100, 5) || grid.TilePositionInBounds(5, 100) || grid.TilePositionInBounds(-1, 5) || grid.TilePositionInBounds(5, -1));
            Vector3 world = grid.GetMachineWorldCoordsForFactoryTilePosition(12, 87);
            // Tile x,y maps to world (x, GridFloorHeight, y), so 12,87 becomes (12, floor, 87).
            Assert.Equal(new Vector3(12f, FactoryGrid.GridFloorHeight, 87f), world);
            Assert.Equal(new Vector2(12f, 87f), grid.GetTilePositionFromWorldCoords(world));
            // The reverse conversion drops the height and does not round: 12.4, 86.6 stays
            // fractional. Code that needs a whole tile must round the result itself.
            Assert.Equal(new Vector2(12.4f, 86.6f), grid.GetTilePositionFromWorldCoords(new Vector3(12.4f, 3f, 86.6f)));
        }
    }
}

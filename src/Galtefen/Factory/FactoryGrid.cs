using UnityEngine;

namespace Galtefen.Factory
{
    /// <summary>
    /// Describes the 3D fake factory grid that's created in the game world. This simulation is rather toyish,
    /// so the grid will always be 100x100x1, will always settle into the game world at the same location when
    /// the scene is created by the UnityEngine, and each tile is 1x1x1.
    /// 
    /// This class provides some static helper functions to other Factory components, so ideally we never have
    /// to change every hardcoded value when we change the total grid size. Or we may just do that anyway and
    /// change them later.
    /// 
    /// Note that coordinates in the grid are kept as ints, while coordinates in the game world use floats.
    /// </summary>
    /// 
    public class FactoryGrid : MonoBehaviour
    {
        [Header("Debug")]
        [SerializeField, Tooltip("If true, debug gizmo grid will be drawn")]
        private bool drawDebugGrid = true;

        /// <summary>
        /// Static and shared by all instances; Factory reads GridSize in Start to size its matrix,
        /// so changing it afterwards leaves the two out of step.
        /// </summary>
        private static int gridSize = 100;
        private static float tileSize = 1.0f;
        /// <summary>
        /// Used only by the gizmo drawing; tile-to-world conversion ignores it and puts tile 0,0 at
        /// world x 0, z 0.
        /// </summary>
        private static Vector3 gridOrigin = new Vector3( 49.5f, 0.0f, 49.5f );
        private static float gridFloorHeight = 0.5f;

        /// <summary>
        /// Singleton so other components can query it easily
        /// </summary>
        private static FactoryGrid _instance;



        #region Properties

        /// <summary>
        /// Size of the grid. The grid is square, so we don't need a Y value.
        /// </summary>
        public static int GridSize
        {
            get { return gridSize; }
        }

        /// <summary>
        /// Size of a factory Tile
        /// </summary>
        public static float TileSize
        {
            get { return tileSize; }
        }

        /// <summary>
        /// Where the grid is located in the game world
        /// </summary>
        public static Vector3 GridOrigin
        {
            get { return gridOrigin; }
        }

        /// <summary>
        /// Floor height is where the grid sits
        /// </summary>
        public static float GridFloorHeight
        {
            get { return gridFloorHeight; }
        }

        /// <summary>
        /// Quick access singleton property for other scripts to access this component
        /// </summary>
        public static FactoryGrid Instance
        {
            // Null until this component's Awake has run; Factory.BuildMachineAtLocation and
            // GetAdjacentMachines dereference it without a check.
            get { return _instance; }
        }
        #endregion



        /// <summary>
        /// Sets up the singleton instance of the grid at startup, removing any duplicate instance.
        /// </summary>
        private void Awake()
        {
            // Singleton
            if (_instance != null)
            {
                Debug.LogWarning("FactoryGrid:: Duplicate instance found. Deleting second one.");
                // The first instance to wake stays; a later one destroys its own GameObject.
                Destroy(this.gameObject);
                return;
            }
            _instance = this;
        }



        #region Public Static Methods

        /// <summary>
        /// Assuming we know we're operating on two tiles that are adjacent, returns an eFactoryDirection_enum
        /// that reports what direction we'd have to move from (myTileX, myTileY) to get to (otherTileX, otherTileY)
        /// 
        /// NOTE: This will not report correctly if the two tiles being provided are not adjacenet. For example, if
        /// otherTileX and myTileX are 5 and 10 respectfully, then it will assume a query in the westerly direction.
        /// </summary>
        /// <param name="myTileX"></param>
        /// <param name="myTileY"></param>
        /// <param name="otherTileX"></param>
        /// <param name="otherTileY"></param>
        public static FactoryConstants.eFactoryDirection GetRelativeDirectionOfOtherTile( int myTileX, int myTileY, int otherTileX, int otherTileY )
        {
            // NORTH is also what comes back for the same tile or a diagonal pair, after the error
            // log, so callers cannot tell that case apart by the result.
            FactoryConstants.eFactoryDirection relativeDirection = FactoryConstants.eFactoryDirection.NORTH;

            // North Check
            if( (otherTileX == myTileX) && (otherTileY > myTileY) )
            {
                relativeDirection = FactoryConstants.eFactoryDirection.NORTH;
            }
            // East check
            else if( (otherTileX > myTileX) && (otherTileY == myTileY) )
            {
                relativeDirection = FactoryConstants.eFactoryDirection.EAST;
            }
            // South Check
            else if( (otherTileX == myTileX) && (otherTileY < myTileY) )
            {
                relativeDirection = FactoryConstants.eFactoryDirection.SOUTH;
            }
            // West Check
            else if( (otherTileX < myTileX) && (otherTileY == myTileY) )
            {
                relativeDirection = FactoryConstants.eFactoryDirection.WEST;
            }
            else
            {
                Debug.LogError("FactoryGrid.GetRelativeDirectionOfOtherTile() given bad tile combination (did you check a tile against it self?");
            }

            return relativeDirection;
        }



        /// <summary>
        /// Returns the direction opposite to the provided one, or UNDEFINED if there is none.
        /// </summary>
        /// <param name="direction"></param>
        public static FactoryConstants.eFactoryDirection GetOppositeDirection( FactoryConstants.eFactoryDirection direction )
        {
            FactoryConstants.eFactoryDirection invertedDirection = FactoryConstants.eFactoryDirection.UNDEFINED;

            if( direction == FactoryConstants.eFactoryDirection.NORTH )
            {
                invertedDirection = FactoryConstants.eFactoryDirection.SOUTH;
            }
            else if( direction == FactoryConstants.eFactoryDirection.EAST )
            {
                invertedDirection = FactoryConstants.eFactoryDirection.WEST;
            }
            else if( direction == FactoryConstants.eFactoryDirection.SOUTH )
            {
                invertedDirection = FactoryConstants.eFactoryDirection.NORTH;
            }
            else if( direction == FactoryConstants.eFactoryDirection.WEST )
            {
                invertedDirection = FactoryConstants.eFactoryDirection.EAST;
            }

            return invertedDirection;
        }



        /// <summary>
        /// Returns the direction opposite to the provided direction index (0 = north, 1 = east, 2 = south, 3 = west),
        /// or UNDEFINED for any other index.
        /// </summary>
        /// <param name="direction"></param>
        public static FactoryConstants.eFactoryDirection GetOppositeDirection( int direction )
        {
            FactoryConstants.eFactoryDirection invertedDirection = FactoryConstants.eFactoryDirection.UNDEFINED;

            // Indices follow the order used by Factory.GetAdjacentMachines, so adjacentMachines[i]
            // maps to GetOppositeDirection(i), the side this tile is on as seen from that
            // neighbour.
            if( direction == 0 )
            {
                invertedDirection = FactoryConstants.eFactoryDirection.SOUTH;
            }
            else if( direction == 1 )
            {
                invertedDirection = FactoryConstants.eFactoryDirection.WEST;
            }
            else if( direction == 2 )
            {
                invertedDirection = FactoryConstants.eFactoryDirection.NORTH;
            }
            else if( direction == 3 )
            {
                invertedDirection = FactoryConstants.eFactoryDirection.EAST;
            }

            return invertedDirection;
        }



        /// <summary>
        /// Converts a machine direction into a unit vector in the game world. UNDEFINED maps to north.
        /// </summary>
        /// <param name="direction"></param>
        public static Vector3 GetWorldDirectionFromMachineDirection ( FactoryConstants.eFactoryDirection direction )
        {
            // Grid Y maps to world +Z, and north is +Z; this matches the way
            // GetMachineWorldCoordsForFactoryTilePosition places y on z.
            Vector3 rVal = Vector3.zero;

            switch ( direction )
            {
                case FactoryConstants.eFactoryDirection.NORTH:
                    rVal = new Vector3( 0.0f, 0.0f, 1.0f );
                    break;

                case FactoryConstants.eFactoryDirection.EAST:
                    rVal = new Vector3( 1.0f, 0.0f, 0.0f );
                    break;

                case FactoryConstants.eFactoryDirection.SOUTH:
                    rVal = new Vector3( 0.0f, 0.0f, -1.0f );
                    break;

                case FactoryConstants.eFactoryDirection.WEST:
                    rVal = new Vector3( -1.0f, 0.0f, 0.0f );
                    break;

                // UNDEFINED deliberately returns north rather than zero, so callers always get a
                // unit vector.
                case FactoryConstants.eFactoryDirection.UNDEFINED:
                    rVal = new Vector3( 0.0f, 0.0f, 1.0f );
                    break;
            }

            return rVal;
        }



        /// <summary>
        /// Returns the direction matching the provided direction index (0 = north, 1 = east, 2 = south, 3 = west),
        /// or UNDEFINED for any other index.
        /// </summary>
        /// <param name="direction"></param>
        public static FactoryConstants.eFactoryDirection GetSameDirection(int direction)
        {
            FactoryConstants.eFactoryDirection result = FactoryConstants.eFactoryDirection.UNDEFINED;

            if (direction == 0)
            {
                result = FactoryConstants.eFactoryDirection.NORTH;
            }
            else if (direction == 1)
            {
                result = FactoryConstants.eFactoryDirection.EAST;
            }
            else if (direction == 2)
            {
                result = FactoryConstants.eFactoryDirection.SOUTH;
            }
            else if (direction == 3)
            {
                result = FactoryConstants.eFactoryDirection.WEST;
            }

            return result;
        }

        #endregion



        #region Public Instance Methods

        /// <summary>
        /// Given the provided x and y tile positions, returns the in-game world coordinates
        /// of that location.
        /// 
        /// NOTE: Due to the nature of this grid, you can provide negative tile positions to this function.
        /// The game will generate valid coordinates that locate those spaces, even though they don't
        /// contain a machine and are going to fall outside the grid by design.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Vector3 GetMachineWorldCoordsForFactoryTilePosition ( int x, int y )
        {
            // y is set to the floor height and is not scaled by tile size. Out-of-range or
            // negative tiles are not clamped.
            Vector3 machineOrigin = new Vector3(x * tileSize, gridFloorHeight, y * tileSize);

            return machineOrigin;
        }



        /// <summary>
        /// Given a world position, returns the tile matrix location of where the object is, as unrounded values.
        /// That is, (75.3, 30.4) would return (75.3, 30.4) with a tile size of 1.
        /// </summary>
        /// <param name="worldCoords"></param>
        public Vector2 GetTilePositionFromWorldCoords ( Vector3 worldCoords )
        {
            // Reverses the tile-to-world mapping on x and z only; world y is ignored and no
            // rounding is done.
            float xPos = worldCoords.x / FactoryGrid.TileSize;
            float yPos = worldCoords.z / FactoryGrid.TileSize;

            return new Vector2 ( xPos, yPos );
        }



        /// <summary>
        /// Simple assessment to check if a given tile position is located within the FactoryGrid
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public bool TilePositionInBounds ( int x, int y )
        {
            // Upper bounds are exclusive: at size 100, 99 is in bounds and 100 is not.
            return (x < FactoryGrid.GridSize && x >= 0 && y < FactoryGrid.GridSize && y >= 0);
        }
        #endregion



        /// <summary>
        /// DEBUG: Poor man's grid drawer!
        /// </summary>
        private void OnDrawGizmos()
        {
            if (drawDebugGrid)
            {
                // Draw the 3D grid, showing each 1x1x1 tile. Also, the origin
                Color debugColor = Color.blue;
                debugColor.a = 0.5f;
                Gizmos.color = debugColor;

                Gizmos.DrawCube(gridOrigin, new Vector3(0.1f, 40, 0.1f));
                Gizmos.DrawSphere(gridOrigin, 0.25f);

                // Half the grid's width in world units, 50 at the defaults, so the lines span the
                // grid centred on the origin.
                float lineMidpoint = gridSize * tileSize / 2;
                float lineHeight = 0.025f;
                for (int i = 0; i < gridSize; i++)
                {
                    // Uses gridOrigin.z for x as well, which gives the same result only while the
                    // origin's x and z are equal, as they are at 49.5.
                    Gizmos.DrawLine(new Vector3(gridOrigin.z - lineMidpoint, lineHeight, gridOrigin.z + i - lineMidpoint), new Vector3(gridOrigin.z + lineMidpoint, lineHeight, gridOrigin.z + i - lineMidpoint));
                }

                for (int i = 0; i < gridSize; i++)
                {
                    Gizmos.DrawLine(new Vector3(gridOrigin.x + i - lineMidpoint, lineHeight, gridOrigin.x - lineMidpoint), new Vector3(gridOrigin.x + i - lineMidpoint, lineHeight, gridOrigin.x + lineMidpoint));
                }
            }
        }
    }
}

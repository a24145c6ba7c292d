using System.Collections.Generic;
using UnityEngine;

namespace Galtefen.Factory
{
    /// <summary>
    /// Core gameplay component of the Factory minigame.
    /// </summary>
    public class Factory : MonoBehaviour
    {
        [Header("Debug")]
        [SerializeField, Tooltip("If true, debug gizmo grid will be drawn")]
        private bool drawDebugData = true;

        /// <summary>
        /// Singleton so other components can query it easily
        /// </summary>
        private static Factory _instance;
        /// <summary>
        /// Returns null until Awake has run on the first Factory in the scene; callers in their own
        /// Awake should not rely on it.
        /// </summary>
        public static Factory Instance
        {
            get { return _instance; }
        }



        private GameObject[,] factoryMachines; // Contains the GameObjects that comprise our factory time!
        private FactoryObjectLookup myObjectLookup;
        private Dictionary<FactoryConstants.eFactoryMachines, string> factoryMachineLookupTable;



        /// <summary>
        /// Initial creation where we simply ensure that the singleton process gets initialized.
        /// </summary>
        private void Awake()
        {
            // Singleton
            if (_instance != null)
            {
                // The first instance to wake stays; any later one destroys its whole GameObject,
                // not only this component.
                Debug.LogWarning("Factory:: Duplicate instance found. Deleting second one.");
                Destroy(this.gameObject);
                return;
            }
            _instance = this;
        }



        /// <summary>
        /// Used for one-time initialization and object setup
        /// </summary>
        void Start()
        {

            //Sets up our objectlookup class which will be used to grab objects from the resource folder
            myObjectLookup = new FactoryObjectLookup();
            // The table is read once here; entries added to the lookup afterwards are not seen by
            // BuildMachineAtLocation.
            factoryMachineLookupTable = myObjectLookup.FactoryMachinesLookup;

            // Sized from FactoryGrid.GridSize, so the matrix and TilePositionInBounds always
            // agree; indices run 0 to GridSize - 1, 0 to 99 at the default size.
            factoryMachines = new GameObject[FactoryGrid.GridSize, FactoryGrid.GridSize];

            for (int i = 0; i < FactoryGrid.GridSize; i++)
            {
                for (int j = 0; j < FactoryGrid.GridSize; j++)
                {
                    factoryMachines[i, j] = null;
                }
            }
        }



        /// <summary>
        /// Reports whether or not a Factory Grid position contains a machine of any type.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public bool GridTileOccupied( int x, int y )
        {
            // Coordinates are not range-checked; a value outside 0..GridSize - 1 throws
            // IndexOutOfRangeException.
            return factoryMachines[x, y] != null;
        }



        /// <summary>
        /// Returns a FactoryMachine ref for an inner Factory matrix position, if a machine exists at that location.
        /// Returns a null ref when no machine exists there.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public FactoryMachine GetFactoryMachineAtTile( int x, int y )
        {

            FactoryMachine myMachine = null;
            // Tests the GameObject and not the component, so a GameObject without a FactoryMachine
            // still returns null here.
            if (factoryMachines[x, y] != null)
            {
                myMachine = factoryMachines[x, y].GetComponent<FactoryMachine>();
            }

            return myMachine;
        }



        /// <summary>
        /// Accepts 3 params. machineType is used to load the proper machine, while buildTileX and
        /// buildTileY are used to position it on the grid.
        /// 
        /// This process will refuse to build if you
        ///   * Provide an unlisted machine type
        ///   * Attempt to build in a space already containing a machine
        /// 
        /// </summary>
        /// <param name="buildTileX">The inner Factory matrix X position where machine will be constructed</param>
        /// <param name="buildTileY">The inner Factory matrix Y position where machine will be constructed</param>
        public bool BuildMachineAtLocation( int buildTileX, int buildTileY, FactoryConstants.eFactoryMachines machineType )
        {
            // rVal stays false unless the machine is placed, so a refused build (occupied tile,
            // unknown machine type) answers false.
            bool rVal = false;

            Debug.Log("<color=blue>Factory:: TRYING BUILD of " + machineType + " @(" + buildTileX + "," + buildTileY + "):</color>");

            // Reject the build if the provided space is occupied by something already
            if (factoryMachines[buildTileX, buildTileY] == null)
            {
                // Make sure the requested machine type is present in our lookup table
                if (factoryMachineLookupTable.ContainsKey(machineType))
                {

                    string machinePath = "";
                    if (factoryMachineLookupTable.TryGetValue(machineType, out machinePath))
                    {

                        // Load the desired prefab from the resources folder. Then, instantiate it into the scene at the origin
                        GameObject machineHolder = Instantiate(Resources.Load(FactoryObjectLookup.MachinesPath + machinePath)) as GameObject;

                        // Position the object into the game world, the add it to our GameObject array for later reference
                        machineHolder.transform.position = FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition(buildTileX, buildTileY);
                        machineHolder.transform.localRotation = Quaternion.identity;
                        // The slot must be filled before the neighbour steps below, since
                        // GetAdjacentMachines and the neighbours' refresh look up machines through
                        // this matrix.
                        factoryMachines[buildTileX, buildTileY] = machineHolder;

                        // Instances in the world contain indexes in the parent Factory matrix. A machine's X,Y coords are the same as its 
                        // assignments in factoryMachines matrix; duplicating them in the machine allows ease of access later for processes that
                        // need to find out what their own X, Y coords are, but don't necessarily have a direct object reference.
                        factoryMachines[buildTileX, buildTileY].GetComponent<FactoryMachine>().AssignMachineTilePosition(buildTileX, buildTileY);


                        // NOTEWORTHY STEP: A MachineBase needs to have ConfigureConnectionPorts()
                        // called after it has been placed — mostly due to ordering. In particular,
                        // this call sets up the cardinal directions each machine is aware of for proper
                        // material movement.
                        if (factoryMachines[buildTileX, buildTileY].GetComponent<MachineBase>() != null)
                        {
                            // Runs before PerformInitialSetup so that the ports already exist when
                            // the machine and its neighbours link up.
                            factoryMachines[buildTileX, buildTileY].GetComponent<MachineBase>().ConfigureConnectionPorts();
                        }

                        // A new machine needs to recognize its neighbors, which it does by calling PerformInitialSetup()
                        // with adjacentMachines[]. Adjacent machines also need to know about the new machine, so their
                        // RefreshMachineSetup() is called afterwards.
                        FactoryMachine[] adjacentMachines = GetAdjacentMachines(buildTileX, buildTileY);
                        // Order matters: the new machine sets itself up against its neighbours
                        // first, then each neighbour refreshes so it sees the new machine.
                        factoryMachines[buildTileX, buildTileY].GetComponent<FactoryMachine>().PerformInitialSetup(adjacentMachines);
                        for (int i = 0; i < adjacentMachines.Length; i++)
                        {
                            // Slots are null for empty or off-grid sides, so they are skipped.
                            if (adjacentMachines[i] != null)
                            {
                                adjacentMachines[i].RefreshMachineSetup();
                            }
                        }

                        // Workaround: refresh a newly built conveyor once more after its neighbours have been refreshed
                        if (factoryMachines[buildTileX, buildTileY].GetComponent<FactoryMachine>().IsConveyor())
                        {
                            // A conveyor gets a second refresh after its neighbours have
                            // refreshed, so it can see any state they changed while reacting to
                            // it.
                            factoryMachines[buildTileX, buildTileY].GetComponent<FactoryMachine>().RefreshMachineSetup();
                        }

                        rVal = true;

                    }
                    else
                    {
                        Debug.LogError("Factory:: Loading data could not get value for Machine Type '" + machineType + "'. Object not created.");
                    }

                }
            }
            else
            {
                Debug.Log("Factory:: Could not build at tile (" + buildTileX + "," + buildTileY + "). It contains '" + factoryMachines[buildTileX, buildTileY].gameObject.name + "'");
            }

            return rVal;
        }



        /// <summary>
        /// Returns false only when the tile is empty. The machine tears down before Destroy so it
        /// can still reach its neighbours while they are notified.
        /// </summary>
        public bool RemoveMachineAtLocation( int tileX, int tileY )
        {
            Debug.Log("Factory: Removing machine @ (" + tileX + "," + tileY + ")");
            bool rVal = true;

            if( factoryMachines[ tileX, tileY ] != null )
            {
                // Before the request to remove the machine can complete, the machine performs a mini-cleanup, giving
                // its surroundings a chance to reconfigure connection ports, if needed, for example. Also, Factory
                // is the only entity that can remove machines from the grid, period. It has to do a little work
                // before removal; notifying adjacent machines, etc.
                FactoryMachine[] adjacentMachines = GetAdjacentMachines ( tileX, tileY );
                factoryMachines[ tileX, tileY ].GetComponent<FactoryMachine>().TeardownMachineSetup( adjacentMachines );

                // Destroy is deferred to the end of the frame, so the slot is cleared here and the
                // tile reads as empty at once.
                Destroy( factoryMachines[tileX, tileY] );
                factoryMachines[ tileX, tileY ] = null;
            }
            else
            {
                rVal = false;
            }
                     
            return rVal;
        }



        /// <summary>
        /// Given a tileX and tileY, returns an array of size 4 with references to all adjacent
        /// machines by ref, or null if those positions contain no machine (or do not exist)
        /// </summary>
        /// <param name="tileX"></param>
        /// <param name="tileY"></param>
        public FactoryMachine[] GetAdjacentMachines ( int tileX, int tileY )
        {
            // Index order is 0 north (y + 1), 1 east (x + 1), 2 south (y - 1), 3 west (x - 1),
            // matching the direction indices that FactoryGrid.GetSameDirection and
            // GetOppositeDirection take.
            FactoryMachine[] adjacentMachines = new FactoryMachine[4];

            for( int i = 0; i < 4; i++ )
            {
                adjacentMachines[i] = null;
            }

            // Check the north tile
            if( FactoryGrid.Instance.TilePositionInBounds( tileX, tileY + 1 ) && factoryMachines[ tileX, tileY + 1 ] != null )
            {
                adjacentMachines[0] = factoryMachines[ tileX, tileY + 1 ].GetComponent<FactoryMachine>();
            }

            // Check the east tile
            if( FactoryGrid.Instance.TilePositionInBounds( tileX + 1, tileY ) && factoryMachines[ tileX + 1, tileY ] != null )
            {
                adjacentMachines[1] = factoryMachines[ tileX + 1, tileY ].GetComponent<FactoryMachine>();
            }

            // Check the south tile
            if( FactoryGrid.Instance.TilePositionInBounds( tileX, tileY - 1 ) && factoryMachines[ tileX, tileY - 1 ] != null )
            {
                adjacentMachines[2] = factoryMachines[ tileX, tileY - 1 ].GetComponent<FactoryMachine>();
            }

            // Check the west tile
            if( FactoryGrid.Instance.TilePositionInBounds( tileX - 1, tileY ) && factoryMachines[ tileX - 1, tileY ] != null )
            {
                adjacentMachines[3] = factoryMachines[ tileX - 1, tileY ].GetComponent<FactoryMachine>();
            }

            return adjacentMachines;
        }



        /// <summary>
        /// Returns a count (int) of all places on the factory grid that contain machines - and not the ground.
        /// </summary>
        public int CountNumberOfMachines()
        {
            // Counts occupied tiles at call time, which is not the number of machines placed over
            // the run.
            int machineCount = 0;
            for( int i = 0; i < FactoryGrid.GridSize; i++ )
            {
                for( int j = 0; j < FactoryGrid.GridSize; j++ )
                {
                    if( factoryMachines[ i, j ] != null )
                    {
                        machineCount++;
                    }
                }
            }
            return machineCount;
        }



        /// <summary>
        /// Returns the number of "tiles" on the grid that are covered by the built factory. This is
        /// accomplished via a bounding box calculation.
        /// </summary>
        public int CalculateFootprint()
        {
            // Starts are inverted (min at GridSize, max at 0) so the first occupied tile sets all
            // four.
            int minX = FactoryGrid.GridSize;
            int maxX = 0;
            int minY = FactoryGrid.GridSize;
            int maxY = 0;

            for( int i = 0; i < FactoryGrid.GridSize; i++ )
            {
                for( int j = 0; j < FactoryGrid.GridSize; j++ )
                {
                    if( factoryMachines[ i, j ] != null )
                    {
                        if( i < minX )
                        {
                            minX = i;
                        }

                        if( i > maxX )
                        {
                            maxX = i;
                        }

                        if( j < minY )
                        {
                            minY = j;
                        }

                        if( j > maxY )
                        {
                            maxY = j;
                        }
                    }
                }
            }

            // Each span counts both end tiles: machines covering x 2..4 and y 5..5 give (4 - 2 + 1)
            // * (5 - 5 + 1) = 3. An empty grid gives (0 - 100 + 1) * (0 - 100 + 1) = 9801.
            return ((maxX - minX + 1) * (maxY - minY + 1));
        }



        /// <summary>
        /// Waste mreans the number of materials collected by the player and not submitted to the target
        /// </summary>
        /// <param name="numberOfUnits"></param>
        public void RegisterWaste( int numberOfUnits = 1 )
        {
            // No range check; a negative argument lowers the count.
            wasteProduced += numberOfUnits;
        }



        /// <summary>
        /// Reports the total number of materials counted by RegisterWaste
        /// </summary>
        public int GetWasteCount()
        {
            return wasteProduced;
        }



        /// <summary>
        /// By far the simplest thing in the world to count the number of wasted materials
        /// that a player has collected during the run of a Factory
        /// </summary>
        private int wasteProduced;



        private void OnDrawGizmos()
        {
        }
    }
}

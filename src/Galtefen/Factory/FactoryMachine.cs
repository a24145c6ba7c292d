using UnityEngine;

namespace Galtefen.Factory
{
    /// <summary>
    /// Base class for every machine that can be placed on the factory grid. Handles tile position,
    /// status light, error flag and the per-frame processing cycle.
    /// </summary>
    public abstract class FactoryMachine : MonoBehaviour
    {
        [Header("Debug")]
        [SerializeField]
        protected bool drawDebugData = true;

        /// <summary>
        /// Set per prefab and independent of the key Factory used to load it; nothing shown checks
        /// that the two match.
        /// </summary>
        [SerializeField, Tooltip("The type of this machine. Getting this right in your prefabs matters a lot.")]
        private FactoryConstants.eFactoryMachines machineType;

        protected ErrorFlag myErrorFlag;
        protected FactoryConstants.eMachineResponseCode lastResponseCode;
        protected FactoryConstants.eMachineStatus currentMachineStatus;

        /// <summary>
        /// -1 marks a machine that has not yet had AssignMachineTilePosition called; ToString and
        /// the error flag use these values as they stand.
        /// </summary>
        protected int myMachineTileX = -1;
        protected int myMachineTileY = -1;
        /// <summary>
        /// One entry per side, in index order north, east, south, west (+z, +x, -z, -x), each
        /// 0.4375 from the centre and 0.125 below it.
        /// </summary>
        protected Vector3[] conveyorInterfacePositions = new Vector3[]
        {
            new Vector3(0f, -0.125f, 0.4375f),
            new Vector3(0.4375f, -0.125f, 0f),
            new Vector3(0f, -0.125f, -0.4375f),
            new Vector3(-0.4375f, -0.125f, 0f)
        };
        private MeshRenderer myStatusLightMesh;


        /// <summary>
        /// The concept of what a machine is doing in a game frame. This may or may not
        /// apply to derived classes: The point is that every game frame, we want to call
        /// a method on every FactoryMachine derived class that lets it do something periodic
        /// or complete its perpetual duties (Generators producing material, conveyors moving
        /// material, machines transforming materials, etc)
        /// </summary>
        public abstract void PerformMachineProcessingCycle();



        /// <summary>
        /// Function called to as a part of building a machine. This serves as the starting point
        /// for any other kind of setup or initialization that needs to happen in response to a
        /// new machine entering the world, such as conveyors needing to recognize that there's 
        /// potentially work to do, or generators knowing they have an adjacent source for fluid.
        /// </summary>
        /// <param name="adjacentMachines"></param>
        public abstract void PerformInitialSetup( FactoryMachine[] adjacentMachines );



        /// <summary>
        /// When a new machine enters the world, adjacent machine to it get a refresh request
        /// so that initial setup can happen again. This allows new adjacenet machines to get
        /// recognized by the surrounding machines.
        /// </summary>
        public abstract void RefreshMachineSetup();



        /// <summary>
        /// Inverse of the build operation, called when a machine has been removed from the world.
        /// Any needed cleanup should be performed here, as well as any appropriate notifications to
        /// adjacent machines as well.
        /// </summary>
        /// <param name="adjacentMachines"></param>
        public abstract void TeardownMachineSetup(FactoryMachine[] adjacentMachines);



        /// <summary>
        /// Every machine may accept material, self produce it, or simply transfer it from adjacent 
        /// machines to another FactoryMachine. This is a blanket function to collect material and
        /// place it within this machine's fixed space.
        /// 
        /// NOTE The source tile position is not used on the machine producing the material per se,
        /// but may be used depending on the machine accepting it.
        /// </summary>
        /// <param name="material"></param>
        /// <param name="sourceX">X position of machine sourcing the material</param>
        /// <param name="sourceY">Y position of machine sourcing the material</param>
        /// <returns>A response code describing whether and how the machine accepted the material</returns>
        public abstract FactoryConstants.eMachineResponseCode TakeMaterial( FactoryMaterial material, int sourceX, int sourceY );



        /// <summary>
        /// This method will return the contents of current status. It's a catch-all for displaying any debug
        /// information we might want to show in a clean way, that doesn't require touching the User interface to support it.
        /// </summary>
        /// <returns>Current information on the entity as a String</returns>
        public abstract string GetInformationString();



        #region Public Properties

        /// <summary>
        /// "Read-only" access to inner matrix tile position, as used by the Factory class to store references.
        /// NOTE: This does NOT report the in-game world position of the entity, hence read only!
        /// </summary>
        public int MachineTileX
        {
            get { return myMachineTileX; }
        }



        /// <summary>
        /// "Read-only" access to inner matrix tile position, as used by the Factory class to store references.
        /// NOTE: This does NOT report the in-game world position of the entity, hence read only!
        /// </summary>
        public int MachineTileY
        {
            get { return myMachineTileY; }
        }



        /// <summary>
        /// The type of this machine, as configured on the prefab.
        /// </summary>
        public FactoryConstants.eFactoryMachines MachineType
        {
            get { return machineType; }
        }



        /// <summary>
        /// The current status of this machine.
        /// </summary>
        public FactoryConstants.eMachineStatus CurrentMachineStatus
        {
            get { return currentMachineStatus; }
        }
        #endregion



        #region Unity Engine Methods

        /// <summary>
        /// In here, we do Awake...Duh.
        /// </summary>
        public virtual void Awake()
        {
            // Setup the static layer that all machines it
            this.gameObject.layer = LayerMask.NameToLayer("FactoryMachines");

            // Look for pieces we need to setup per specification. For many subclasses, they do want to define a child with the
            // correct name and setup below. Though note that this behavior could be extended to support multiple lights (or displays) that 
            // update on machine state.
            MeshRenderer[] allChildMeshes = this.gameObject.GetComponentsInChildren<MeshRenderer>();
            for ( int i = 0; i < allChildMeshes.Length; i++ )
            {
                // Only the first child named exactly "StatusLight" is used; further matches are
                // ignored.
                if( allChildMeshes[i].transform.name == "StatusLight" )
                {
                    myStatusLightMesh = allChildMeshes[i];
                    // Adds the StatusLight component during Awake; refreshStatusLight depends on
                    // it being present.
                    myStatusLightMesh.gameObject.AddComponent<StatusLight>();
                    break;
                }
            }
            
            if( myStatusLightMesh == null )
            {
                Debug.LogWarning("Machine '" + this.ToString() + "' could not find its child mesh called 'StatusLight'. Status light will not function.");
            }
        }



        /// <summary>
        /// Symmetrically, we also do Start()...duh.
        /// </summary>
        public virtual void Start()
        {
            // Runs after Awake, so the light exists before the first status is pushed to it.
            refreshStatusLight();
        }


        /// <summary>
        /// Every frame, machines run their processing cycle. This allows subclasses to define material processing methods!
        /// </summary>
        public virtual void Update()
        {
            // Every machine ticks once per rendered frame; cycle rates depend on the frame rate
            // unless subclasses scale by time.
            PerformMachineProcessingCycle();
        }
        #endregion



        /// <summary>
        /// Returns true if the gameObject component contains the Conveyor component - in other words,
        /// it's a conveyor.
        /// </summary>
        public bool IsConveyor()
        {
            return this.gameObject.GetComponent<Conveyor>() != null;
        }



        /// <summary>
        /// Returns true if the gameObject component contains the MachineBase component - in other words,
        /// it's a machine.
        /// </summary>
        public bool IsMachine()
        {
            return this.gameObject.GetComponent<MachineBase>() != null;
        }



        /// <summary>
        /// Action taken by the Factory process to assign the inner Matrix index values. These control the in-game world
        /// position of the machine, and allow the Factory process to perform queries on specific matrix posiitions when the
        /// space they occupy is of interest, and which the game world position may not necessarily map to. Like accessing
        /// adjacent matrix positions, for example.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void AssignMachineTilePosition ( int x, int y )
        {
            myMachineTileX = x;
            myMachineTileY = y;
        }



        /// <summary>
        /// Shows the error flag above this machine with the given code. If no flag exists yet,
        /// one is created first.
        /// </summary>
        protected void showErrorFlag ( FactoryConstants.eMachineResponseCode code )
        {
            if ( myErrorFlag != null )
            {
                // The flag floats 1.1 units above the tile's world position, computed from the
                // stored tile indices rather than this transform.
                myErrorFlag.transform.position = FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition(myMachineTileX, myMachineTileY) + (transform.up * 1.1f);
                myErrorFlag.ShowFlag( code );
            }
            else
            {
                // The first call creates the flag, then places and shows it as any later call does.
                myErrorFlag = GameObject.Instantiate( Resources.Load("UI/ErrorFlag") as GameObject ).GetComponent<ErrorFlag>();
                showErrorFlag( code );
            }
        }



        /// <summary>
        /// Stops showing the error flag. Be surgical about which circumstances you fire this!
        /// </summary>
        protected void hideErrorFlag()
        {
            if ( myErrorFlag != null )
            {
                myErrorFlag.HideFlag();
            }
        }



        /// <summary>
        /// Any FactoryMachine can maintain a StatusLight, which will update whenever the CurrentMachineStatus
        /// changes. CAUTION: You need to deviate from the normal Unity inspector hierarchy with Transform and Mesh
        /// objects - we look specifically for a StatusLight as a child of whatever prefab is being rendered, and
        /// dynamically attach the StatusLight script as a component to that.
        /// </summary>
        protected void refreshStatusLight()
        {
            if( myStatusLightMesh )
            {
                // Assumes the StatusLight component added in Awake is still attached.
                myStatusLightMesh.GetComponent<StatusLight>().ChangeToStatus( currentMachineStatus );
            }
        }



        /// <summary>
        /// Machine rotation is not supported; this only logs a warning.
        /// </summary>
        public void RotateMachineClockwise()
        {
            Debug.LogWarning("RotateMachineClockwise():: Machine Rotation is out of scope, mister!");
        }



        /// <summary>
        /// Machine rotation is not supported; this only logs a warning.
        /// </summary>
        public void RotateMachineCounterClockwise()
        {
            Debug.LogWarning("RotateMachineCounterClockwise():: Machine Rotation is out of scope, mister!");
        }



        /// <summary>
        /// Get a physically readable description of the machine, in the format of:
        ///  'GameObject Name'(X,Y)
        /// </summary>
        public override string ToString()
        {
            return "'" + this.gameObject.name + "'(" + myMachineTileX + "," + myMachineTileY + ")";
        }



        /// <summary>
        /// DEBUG: Draws the machine's bounds.
        /// </summary>
        public virtual void OnDrawGizmos()
        {
            if( drawDebugData )
            {
                Color debugColor = Color.black;
                debugColor.a = 0.25f;
                Gizmos.color = debugColor;

                // Offset by -1/16 on y and scaled to 105%, so the cube sits just outside the
                // machine's mesh bounds.
                Gizmos.DrawCube( this.transform.position + new Vector3( 0.0f, -(0.5f / 8f), 0.0f ), (new Vector3( 0.75f, 0.875f, 0.75f )*1.05f) );

                Gizmos.color = new Color( 1.0f, 0.5f, 0.0f, 1.0f ) { a = 0.5f };
                Gizmos.DrawWireCube( this.transform.position, Vector3.one );
            }
        }
    }
}

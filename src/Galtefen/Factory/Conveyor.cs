/*
 * Moves one unit of factory material at a time across a single grid tile and hands it on to the
 * next tile. It also wires itself to neighbouring conveyors and machines as it is placed or
 * removed. Each conveyor keeps a list of links to adjacent tiles, each marked INPUT, OUTPUT or
 * left unset; ConnectToConveyor, ConnectToMachine and TakeMaterial give links their types, and
 * RefreshMachineSetup fills in the missing side and spreads that choice along a chain of
 * conveyors. The link list then decides which model is shown, which way material flows, where the
 * indicator travels and where waste is dropped. PerformMachineProcessingCycle counts down a timer
 * while sliding the indicator, then offers the material to the output tile's machine or throws it
 * out as waste.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galtefen.Factory
{
    public  class Conveyor : FactoryMachine
    {
        /// <summary>
        /// Six shapes a tile can take: two straights and four corners. The value is set only by
        /// refreshConveyorOrientation.
        /// </summary>
        private enum eConveyorOrientation { NORTHSOUTH, EASTWEST, NORTHEAST, SOUTHEAST, SOUTHWEST, NORTHWEST };
        /// <summary>
        /// Read by relativeInputPosition and relativeOutputPosition to guess a travel axis when
        /// links are missing: NORTHSOUTH uses the Z axis, and every other value uses the X axis.
        /// </summary>
        private eConveyorOrientation myCurrentOrientation;

        /// <summary>
        /// One child model per shape; refreshConveyorOrientation hides all of these and then shows
        /// exactly one. All seven must be assigned, because that method calls SetActive on each of
        /// them without a null check.
        /// </summary>
        [SerializeField] private GameObject conveyorNorthSouth;
        [SerializeField] private GameObject conveyorEastWest;
        [SerializeField] private GameObject conveyorNorthEast;
        [SerializeField] private GameObject conveyorNorthWest;
        [SerializeField] private GameObject conveyorSouthEast;
        [SerializeField] private GameObject conveyorSouthWest;
        [SerializeField] private GameObject conveyorUndefined;
        /// <summary>
        /// Spawned by PerformMachineProcessingCycle when material reaches the end and there is no
        /// OUTPUT link. It must carry a Rigidbody, because a force is applied to it right after it
        /// is instantiated.
        /// </summary>
        [SerializeField] private GameObject wasteUnitPrefab;

        /// <summary>
        /// Links to neighbouring tiles, stored by tile coordinates rather than by object reference.
        /// CanConnect treats two entries as full, which allows either a straight or a corner.
        /// </summary>
        private List<ConveyorConnection> _conveyorConnections = new List<ConveyorConnection>();

        /// <summary>
        /// Null means the conveyor is empty. TakeMaterial only accepts new material while this is
        /// null, and it is cleared once the material is handed on or dumped.
        /// </summary>
        private FactoryMaterial currentMaterialOnHand;
        /// <summary>
        /// A child object found by name in Awake. It is moved along the belt to show the material
        /// in transit and is hidden whenever nothing is held.
        /// </summary>
        private Transform myMaterialIndicator;
        private MeshRenderer materialIndicatorRenderer;

        private float cycleInterval = 1.0f;           // Used for both time to complete cycle (from INPUT to OUTPUT) AND time to wait to drop off material at OUTPUT
        /// <summary>
        /// Fraction of the trip already done, where 0 is the input edge and 1 is the output edge.
        /// It is used only to place the indicator.
        /// </summary>
        private float percentCycleComplete;
        /// <summary>
        /// Counts down from cycleInterval to zero while material is held. It is reset to
        /// cycleInterval when material is taken, handed off or dumped, and it may stay at or below
        /// zero while a hand-off keeps failing.
        /// </summary>
        private float cycleCounter;

        /// <summary>
        /// Hands out the live list itself rather than a copy, so a subclass that changes it changes
        /// this conveyor's links.
        /// </summary>
        protected List<ConveyorConnection> ConveyorConnections { get => _conveyorConnections; }

        /// <summary>
        /// Looks up the indicator and its renderer by child name before any material can arrive,
        /// hides the indicator, and starts the machine in the POWERED_ON state.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            myMaterialIndicator = transform.Find( "MaterialIndicator" );
            materialIndicatorRenderer = myMaterialIndicator.GetComponentInChildren<MeshRenderer>();
            if ( !myMaterialIndicator || !materialIndicatorRenderer )
            {
                Debug.LogError( "Conveyor '" + this.ToString() + "' cannot find its material indicator and/or material indicator renderer!" );
            }
            // Stays hidden until TakeMaterial receives something, so an empty conveyor shows no
            // material.
            myMaterialIndicator.gameObject.SetActive( false );

            currentMachineStatus = FactoryConstants.eMachineStatus.POWERED_ON;
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Update()
        {
            base.Update();
        }

        #region FactoryMachine Overrides

        /// <summary>
        /// Advances one tick for the held material. While time remains, the indicator is moved
        /// toward the output edge. When time is up, the material goes to the output tile, or is
        /// dumped as waste if there is no output. Example with cycleInterval 1.0: after 0.75 s the
        /// counter is 0.25, so percentCycleComplete is (1.0 - 0.25) / 1.0 = 0.75, and the indicator
        /// sits three quarters of the way from the input edge to the output edge.
        /// </summary>
        public override void PerformMachineProcessingCycle()
        {
            if ( currentMaterialOnHand != null )
            {
                // Have material to move
                cycleCounter -= TimeManager.Instance.DeltaTime;
                // Once the counter falls below zero this value goes above 1. That is harmless,
                // because that same tick takes the hand-off branch and does not move the
                // indicator.
                percentCycleComplete = ( cycleInterval - cycleCounter ) / cycleInterval;
                if ( cycleCounter <= 0 )
                {
                    // Time to move material off
                    ConveyorConnection outputConnection = getMyOutputConnection();
                    // The receiving machine is given this conveyor's own tile as the source. A
                    // receiving conveyor uses that tile to mark its INPUT link and to detect two
                    // belts facing each other.
                    if ( outputConnection != null )
                    {
                        // We have output connection
                        FactoryConstants.eMachineResponseCode response = Factory.Instance.GetFactoryMachineAtTile( outputConnection.ConnectionX, outputConnection.ConnectionY ).TakeMaterial( currentMaterialOnHand, myMachineTileX, myMachineTileY );

                        // Any reply other than OKAY, such as MACHINE_FULL or MATERIAL_COLLISION,
                        // leaves the material held and the counter at or below zero, so the
                        // hand-off is tried again on every later tick until it succeeds.
                        if ( response == FactoryConstants.eMachineResponseCode.OKAY )
                        {
                            currentMaterialOnHand = null;
                            myMaterialIndicator.gameObject.SetActive( false );
                            cycleCounter = cycleInterval;
                        }
                        else if ( response == FactoryConstants.eMachineResponseCode.MATERIAL_COLLISION )
                        { }
                    }
                    else
                    {
                        // No output connection, dump waste
                        Vector3 dumpForce = FactoryGrid.GetWorldDirectionFromMachineDirection( getDirectionOfFlow() );

                        GameObject wasteUnit = Object.Instantiate( wasteUnitPrefab );
                        // Spawns the waste 0.1 below the tile centre and 0.4 along the flow
                        // direction. OnDrawGizmos marks the same point, so the two expressions
                        // must be kept in step.
                        wasteUnit.transform.position = this.transform.position - new Vector3( 0, 0.1f, 0 ) + ( FactoryGrid.GetWorldDirectionFromMachineDirection( getDirectionOfFlow() ) * 0.4f );
                        wasteUnit.GetComponent<Rigidbody>().AddForce( dumpForce * 50 );

                        currentMaterialOnHand = null;
                        myMaterialIndicator.gameObject.SetActive( false );
                        cycleCounter = cycleInterval;
                    }
                }
                else
                {
                    // Moves linearly from the input edge to the output edge, both taken as offsets
                    // from the tile centre. Example: with an input offset of (-0.5,0,0), an output
                    // offset of (0.5,0,0) and progress 0.25, the indicator sits at the centre plus
                    // (-0.25,0,0).
                    myMaterialIndicator.transform.position = this.transform.position + ( relativeInputPosition() + ( ( relativeOutputPosition() - relativeInputPosition() ) * percentCycleComplete ) );
                }
            }
            else
            {
                // An empty conveyor reports WAITING on every tick. Its status only becomes
                // WORKING_OKAY again when TakeMaterial accepts something.
                currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
            }

            // Runs on every tick whether or not material is held, so the light follows whatever
            // status was set above or by TakeMaterial.
            refreshStatusLight();
        }

        /// <summary>
        /// Called by the sending tile with its own coordinates. This is where an unset conveyor
        /// first learns where its input is. The reply codes are: MATERIAL_COLLISION when this
        /// conveyor's OUTPUT points back at the sender, OKAY when the conveyor was empty and takes
        /// the material, and MACHINE_FULL when it already holds something. A sender that matches
        /// none of this conveyor's links is still accepted if the conveyor is empty.
        /// </summary>
        public override FactoryConstants.eMachineResponseCode TakeMaterial( FactoryMaterial material, int sourceX, int sourceY )
        {
            lastResponseCode = FactoryConstants.eMachineResponseCode.OKAY;

            // Are we missing an input connection?
            if ( getMyInputConnection() == null )
            {
                // Every connection that matches the source tile becomes INPUT, unless it is already
                // our OUTPUT: that sender faces us, which the collision check below flags.
                // RefreshMachineSetup then turns a remaining UNDEFINED link into OUTPUT and cascades
                // through neighbouring conveyors.
                for ( int conns = 0; conns < _conveyorConnections.Count; conns++ )
                {
                    // A link that is already OUTPUT is skipped. Otherwise marking it INPUT would
                    // make two belts facing each other both point inward, instead of being
                    // reported as a collision.
                    if ( _conveyorConnections[conns].ConnectionX == sourceX && _conveyorConnections[conns].ConnectionY == sourceY && _conveyorConnections[conns].ConnectionType != FactoryConstants.eMachineConnectionType.OUTPUT )
                    {
                        _conveyorConnections[conns].ConnectionType = FactoryConstants.eMachineConnectionType.INPUT;

                        RefreshMachineSetup();
                    }
                }
            }

            // Are we facing the source tile? If so, there's a collision
            if ( HasOutputFacingTile( sourceX, sourceY ) )
            {
                lastResponseCode = FactoryConstants.eMachineResponseCode.MATERIAL_COLLISION;
                currentMachineStatus = FactoryConstants.eMachineStatus.BLOCKED;
            }
            // Take the material
            else if ( currentMaterialOnHand == null )
            {
                currentMaterialOnHand = material;
                // Each new item starts a full trip, so it takes cycleInterval seconds before it
                // can leave.
                cycleCounter = cycleInterval;
                // The indicator's colour and look come from the shared resource pool, keyed by the
                // material's type.
                materialIndicatorRenderer.material = FactoryResourcePool.Instance.GetFactoryMaterialMaterial( currentMaterialOnHand.MaterialType );
                myMaterialIndicator.gameObject.SetActive( true );

                lastResponseCode = FactoryConstants.eMachineResponseCode.OKAY;

                currentMachineStatus = FactoryConstants.eMachineStatus.WORKING_OKAY;
                // The indicator starts at the input edge. PerformMachineProcessingCycle then moves
                // it on from there.
                myMaterialIndicator.transform.localPosition = relativeInputPosition();
            }
            // Otherwise we're full, decline
            else
            {
                lastResponseCode = FactoryConstants.eMachineResponseCode.MACHINE_FULL;

                currentMachineStatus = FactoryConstants.eMachineStatus.WAITING;
            }

            // Only a collision raises the error flag. A full conveyor is treated as a normal wait
            // and clears any earlier flag.
            if ( lastResponseCode == FactoryConstants.eMachineResponseCode.MATERIAL_COLLISION )
            {
                showErrorFlag( lastResponseCode );
            }
            else
            {
                hideErrorFlag();
            }
            return lastResponseCode;
        }

        /// <summary>
        /// Joins this new conveyor to each adjacent conveyor that still has room. The neighbour's
        /// link is created first so that, when this conveyor then calls ConnectToConveyor, the
        /// neighbour's freshly chosen link type can be mirrored. Example: neighbour A already
        /// outputs west, and this conveyor B is placed to A's east. A adds an INPUT link toward B.
        /// B then sees A's input facing it and makes its own link an OUTPUT, so material flows from
        /// B into A.
        /// </summary>
        public override void PerformInitialSetup( FactoryMachine[] adjacentMachines )
        {
            Conveyor otherConveyor = null;

            for ( int i = 0; i < adjacentMachines.Length; i++ )
            {
                if ( adjacentMachines[i] != null && adjacentMachines[i].IsConveyor() )
                {
                    otherConveyor = adjacentMachines[i].GetComponent<Conveyor>();

                    // Both sides are checked first, so neither conveyor gains a third link from
                    // this pairing.
                    if ( otherConveyor.CanConnect() && this.CanConnect() )
                    {
                        if ( otherConveyor.ConnectToConveyor( this ) )
                        {
                            this.ConnectToConveyor( otherConveyor );
                        }
                        else
                        {
                            Debug.LogError( "Conveyor '" + this.ToString() + "' failed to connect to conveyor '" + otherConveyor.ToString() + "'" );
                        }

                        // Called after each pairing, so the model matches the links gathered so
                        // far even partway through the loop.
                        refreshConveyorOrientation();
                    }
                }
            }
        }

        /// <summary>
        /// Completes a half-typed conveyor. With only an INPUT, every unset link becomes OUTPUT;
        /// with only an OUTPUT, every unset link becomes INPUT. Each conveyor on a newly typed link
        /// is refreshed too, which spreads the direction down the chain. The recursion stops
        /// because this conveyor already has both an input and an output before it calls its
        /// neighbour, so a call coming back into it skips both branches. The counts at the end only
        /// log warnings and do not change any link.
        /// </summary>
        public override void RefreshMachineSetup()
        {
            if ( ( getMyInputConnection() != null ) && ( getMyOutputConnection() == null ) )
            {
                // Have input, need to find UNDEFINED and switch it (if any) to OUTPUT
                bool foundUndefined = false;
                for ( int selfConns = 0; selfConns < _conveyorConnections.Count; selfConns++ )
                {
                    if ( _conveyorConnections[selfConns].ConnectionType == FactoryConstants.eMachineConnectionType.UNDEFINED )
                    {
                        _conveyorConnections[selfConns].ConnectionType = FactoryConstants.eMachineConnectionType.OUTPUT;

                        foundUndefined = true;

                        // The tile at the far end of a link is expected to hold a machine, because
                        // links are only created toward existing neighbours.
                        FactoryMachine nextMachine = Factory.Instance.GetFactoryMachineAtTile( _conveyorConnections[selfConns].ConnectionX, _conveyorConnections[selfConns].ConnectionY );
                        if ( nextMachine.IsConveyor() )
                        {
                            Debug.Log( "Conveyor '" + this.ToString() + "''s neighbour was conveyor '" + nextMachine.ToString() + "', and now also needs to be refreshed." );
                            nextMachine.RefreshMachineSetup();
                        }
                    }
                }

                if ( !foundUndefined )
                {
                    Debug.LogWarning( "Conveyor '" + this.ToString() + "' was missing an OUTPUT, but there was no UNDEFINED connection to turn into an OUTPUT!" );
                }
            }
            else if ( ( getMyOutputConnection() != null ) && ( getMyInputConnection() == null ) )
            {
                // Have output, need to find UNDEFINED and switch it (if any) to INPUT
                bool foundUndefined = false;
                for ( int selfConns = 0; selfConns < _conveyorConnections.Count; selfConns++ )
                {
                    if ( _conveyorConnections[selfConns].ConnectionType == FactoryConstants.eMachineConnectionType.UNDEFINED )
                    {
                        _conveyorConnections[selfConns].ConnectionType = FactoryConstants.eMachineConnectionType.INPUT;

                        foundUndefined = true;

                        FactoryMachine nextMachine = Factory.Instance.GetFactoryMachineAtTile( _conveyorConnections[selfConns].ConnectionX, _conveyorConnections[selfConns].ConnectionY );

                        if ( nextMachine.IsConveyor() )
                        {
                            Debug.Log( "Conveyor '" + this.ToString() + "''s neighbour was conveyor '" + nextMachine.ToString() + "', and now also needs to be refreshed." );
                            nextMachine.RefreshMachineSetup();
                        }
                    }
                }

                if ( !foundUndefined )
                {
                    Debug.LogWarning( "Conveyor '" + this.ToString() + "' was missing an INPUT, but there was no UNDEFINED connection to turn into an INPUT!" );
                }
            }
            else if ( ( getMyOutputConnection() == null ) && ( getMyInputConnection() == null ) )
            {
                // Nothing to do here: a link only gets a type later, from a neighbour's
                // ConnectToConveyor, a machine connection or an incoming TakeMaterial.
                Debug.Log( "Conveyor '" + this.ToString() + "' had no INPUT or OUTPUT, time to check my neighours!" );
                // Have neither output nor input (yet) - do nothing, because we'll have been added to another conveyer's input or output
            }

            // Sanity check that we don't have more than one in/one out
            int numInputs = 0;
            int numOutputs = 0;
            for ( int selfConns = 0; selfConns < _conveyorConnections.Count; selfConns++ )
            {
                if ( _conveyorConnections[selfConns].ConnectionType == FactoryConstants.eMachineConnectionType.INPUT )
                {
                    numInputs++;
                }
                else if ( _conveyorConnections[selfConns].ConnectionType == FactoryConstants.eMachineConnectionType.OUTPUT )
                {
                    numOutputs++;
                }
            }

            if ( numInputs == 2 )
            {
                Debug.LogWarning( "Conveyor '" + this.ToString() + "' has two INPUT connections!" );
                // Returning here only skips the OUTPUT count warning. No state is changed after
                // this point either way.
                return;
            }

            if ( numOutputs == 2 )
            {
                Debug.LogWarning( "Conveyor '" + this.ToString() + "' has two OUTPUT connections!" );
            }
        }

        /// <summary>
        /// Removes this conveyor from its neighbours' link lists before it goes away. A neighbour
        /// that is a machine drops every link to this tile, and a neighbour that is a conveyor
        /// drops its link and redraws its shape. This conveyor's own list is left unchanged. Its
        /// error flag object is destroyed, because it is a separate object that would otherwise
        /// stay behind.
        /// </summary>
        public override void TeardownMachineSetup( FactoryMachine[] adjacentMachines )
        {
            for ( int i = 0; i < adjacentMachines.Length; i++ )
            {
                if ( adjacentMachines[i] != null && adjacentMachines[i].IsMachine() )
                {
                    adjacentMachines[i].GetComponent<MachineBase>().RemoveAllConnectionsToTile( myMachineTileX, myMachineTileY );
                }

                if ( adjacentMachines[i] != null && adjacentMachines[i].IsConveyor() )
                {
                    adjacentMachines[i].GetComponent<Conveyor>().DisconnectFromConveyor( this );
                }
            }

            if ( myErrorFlag != null )
            {
                GameObject.Destroy( myErrorFlag.gameObject );
            }
        }

        #endregion

        #region Conveyor-Specific Methods

        /// <summary>
        /// Scans the whole list and returns the last OUTPUT link it finds, or null if there is
        /// none. A second OUTPUT only causes a warning, so the later entry wins.
        /// </summary>
        private ConveyorConnection getMyOutputConnection()
        {
            ConveyorConnection outputConnection = null;
            for ( int i = 0; i < _conveyorConnections.Count; i++ )
            {
                if ( _conveyorConnections[i].ConnectionType == FactoryConstants.eMachineConnectionType.OUTPUT )
                {
                    // Is this the second output we've found?
                    if ( outputConnection != null )
                    {
                        Debug.LogWarning( "Conveyor '" + this.ToString() + "' has two outputs. That's not going to end well, is it." );
                    }

                    outputConnection = _conveyorConnections[i];
                }
            }

            return outputConnection;
        }

        /// <summary>
        /// Works the same way as getMyOutputConnection, but for INPUT links: the last one found
        /// wins, and null means no input.
        /// </summary>
        private ConveyorConnection getMyInputConnection()
        {
            ConveyorConnection inputConnection = null;
            for ( int i = 0; i < _conveyorConnections.Count; i++ )
            {
                if ( _conveyorConnections[i].ConnectionType == FactoryConstants.eMachineConnectionType.INPUT )
                {
                    // Is this the second input we've found?
                    if ( inputConnection != null )
                    {
                        Debug.LogWarning( "Conveyor '" + this.ToString() + "' has two inputs. That's not going to end well, is it." );
                    }

                    inputConnection = _conveyorConnections[i];
                }
            }

            return inputConnection;
        }

        /// <summary>
        /// Neighbours use this from ConnectToConveyor to ask whether this conveyor already pulls
        /// from their tile, so they can pick the matching OUTPUT.
        /// </summary>
        public bool HasInputFacingTile( int tileX, int tileY )
        {
            bool hasInput = false;
            for ( int i = 0; i < _conveyorConnections.Count; i++ )
            {
                if ( ( _conveyorConnections[i].ConnectionX == tileX ) && ( _conveyorConnections[i].ConnectionY == tileY ) && ( _conveyorConnections[i].ConnectionType == FactoryConstants.eMachineConnectionType.INPUT ) )
                {
                    hasInput = true;
                    break;
                }
            }

            return hasInput;
        }

        /// <summary>
        /// TakeMaterial uses this for collision detection, and neighbours use it to pick a matching
        /// INPUT.
        /// </summary>
        public bool HasOutputFacingTile( int tileX, int tileY )
        {
            bool hasOutput = false;
            for ( int i = 0; i < _conveyorConnections.Count; i++ )
            {
                if ( ( _conveyorConnections[i].ConnectionX == tileX ) && ( _conveyorConnections[i].ConnectionY == tileY ) && ( _conveyorConnections[i].ConnectionType == FactoryConstants.eMachineConnectionType.OUTPUT ) )
                {
                    hasOutput = true;
                    break;
                }
            }

            return hasOutput;
        }

        /// <summary>
        /// A conveyor holds at most two links between conveyors, one per end, which is enough for a
        /// straight or a corner.
        /// </summary>
        public bool CanConnect()
        {
            return _conveyorConnections.Count < 2;
        }

        /// <summary>
        /// Adds one link toward the other conveyor's tile and guesses its type. This conveyor's own
        /// typed link takes priority: the new link becomes the opposite end. Otherwise the new link
        /// mirrors the other conveyor's link toward this tile. If neither gives an answer, the type
        /// is not set and the link keeps the field's default value. The method returns true whether
        /// or not a link was added, so callers check CanConnect beforehand.
        /// </summary>
        public bool ConnectToConveyor( Conveyor otherConveyor )
        {
            bool validConnection = true;

            if ( CanConnect() )
            {
                ConveyorConnection newConnection = new ConveyorConnection( otherConveyor.MachineTileX, otherConveyor.MachineTileY );

                // Try to guess at a good input/output setup
                if ( getMyOutputConnection() != null )
                {
                    newConnection.ConnectionType = FactoryConstants.eMachineConnectionType.INPUT;
                }
                else if ( getMyInputConnection() != null )
                {
                    newConnection.ConnectionType = FactoryConstants.eMachineConnectionType.OUTPUT;
                }
                else if ( otherConveyor.HasInputFacingTile( this.myMachineTileX, this.myMachineTileY ) )
                {
                    newConnection.ConnectionType = FactoryConstants.eMachineConnectionType.OUTPUT;
                }
                else if ( otherConveyor.HasOutputFacingTile( this.myMachineTileX, this.myMachineTileY ) )
                {
                    newConnection.ConnectionType = FactoryConstants.eMachineConnectionType.INPUT;
                }

                _conveyorConnections.Add( newConnection );
            }

            // Runs even when no link was added, so the model always reflects the current list.
            refreshConveyorOrientation();

            return validConnection;
        }

        /// <summary>
        /// Removes every link whose coordinates match the other conveyor's tile and redraws the
        /// shape. Links to other tiles keep their types, so a conveyor left with one typed link can
        /// still be completed later by RefreshMachineSetup.
        /// </summary>
        public void DisconnectFromConveyor( Conveyor otherConveyor )
        {
            // When disconnecting, we just want to remove the connection to the conveyor we're disconnecting from. Since we can't split a machine into sections, there's nothing else to do.
            for ( int i = 0; i < _conveyorConnections.Count; i++ )
            {
                if ( ( _conveyorConnections[i].ConnectionX == otherConveyor.MachineTileX ) && ( _conveyorConnections[i].ConnectionY == otherConveyor.MachineTileY ) )
                {
                    _conveyorConnections.Remove( _conveyorConnections[i] );
                }
            }

            refreshConveyorOrientation();
        }

        /// <summary>
        /// Links a non-conveyor machine to this conveyor. The type names the machine's role: OUTPUT
        /// means the machine feeds this belt, so the conveyor records an INPUT link to it, and
        /// INPUT means the conveyor records an OUTPUT link. If the matching side already points at
        /// that same machine, nothing is added and the result is still true. If it points at a
        /// different tile, the request fails. Example: a machine at (2,3) connects as OUTPUT to a
        /// conveyor at (2,4) that has an unset link to (2,5). An INPUT link to (2,3) is added, then
        /// RefreshMachineSetup turns the (2,5) link into OUTPUT.
        /// </summary>
        public bool ConnectToMachine( FactoryMachine otherMachine, FactoryConstants.eMachineConnectionType connectionType )
        {
            bool validConnection = true;

            if ( connectionType == FactoryConstants.eMachineConnectionType.INPUT || connectionType == FactoryConstants.eMachineConnectionType.OUTPUT )
            {
                // Connecting as output requires an existing input from self
                if ( connectionType == FactoryConstants.eMachineConnectionType.OUTPUT )
                {
                    ConveyorConnection myInput = getMyInputConnection();
                    if ( myInput == null )
                    {
                        ConveyorConnection newConnection = new ConveyorConnection( otherMachine.MachineTileX, otherMachine.MachineTileY );
                        newConnection.ConnectionType = FactoryConstants.eMachineConnectionType.INPUT;
                        _conveyorConnections.Add( newConnection );
                    }
                    else if ( ( myInput.ConnectionX != otherMachine.MachineTileX ) || ( myInput.ConnectionY != otherMachine.MachineTileY ) )
                    {
                        Debug.LogError( "Conveyor '" + this.ToString() + "' cannot connect to machine '" + otherMachine.ToString() + "', because conveyor already has an input '" + myInput.ToString() + "'!" );
                        validConnection = false;
                    }
                }
                // Connecting as input requires an existing output from self
                else if ( connectionType == FactoryConstants.eMachineConnectionType.INPUT )
                {
                    ConveyorConnection myOutput = getMyOutputConnection();
                    if ( myOutput == null )
                    {
                        ConveyorConnection newConnection = new ConveyorConnection( otherMachine.MachineTileX, otherMachine.MachineTileY );
                        newConnection.ConnectionType = FactoryConstants.eMachineConnectionType.OUTPUT;
                        _conveyorConnections.Add( newConnection );
                    }
                    else if ( ( myOutput.ConnectionX != otherMachine.MachineTileX ) || ( myOutput.ConnectionY != otherMachine.MachineTileY ) )
                    {
                        Debug.LogError( "Conveyor '" + this.ToString() + "' cannot connect to machine '" + otherMachine.ToString() + "', because conveyor already has an output '" + myOutput.ToString() + "'" );
                        validConnection = false;
                    }
                }

                // The refresh runs even after a failed request, so a conveyor that already had one
                // typed side may still have its other side filled in.
                RefreshMachineSetup();
                refreshConveyorOrientation();
            }
            else
            {
                Debug.LogError( "Conveyor '" + this.ToString() + "' cannot connect to machine '" + otherMachine.ToString() + "', because it is asking to connect to connection of type '" + connectionType + "'" );

                validConnection = false;
            }

            return validConnection;
        }

        /// <summary>
        /// Mirrors DisconnectFromConveyor for a machine: it removes links by matching tile
        /// coordinates and redraws the shape, and the other links keep their types.
        /// </summary>
        public void DisconnectFromMachine( MachineBase otherMachine )
        {
            // When disconnecting, we just want to remove the connection to the machine we're disconnecting from.
            for ( int i = 0; i < _conveyorConnections.Count; i++ )
            {
                if ( ( _conveyorConnections[i].ConnectionX == otherMachine.MachineTileX ) && ( _conveyorConnections[i].ConnectionY == otherMachine.MachineTileY ) )
                {
                    _conveyorConnections.Remove( _conveyorConnections[i] );
                }
            }
            refreshConveyorOrientation();
        }

        /// <summary>
        /// Chooses the visible model from the compass directions of the link tiles. Pairs are
        /// tested first in a fixed order: NE, NS, NW, SE, EW, SW. Then come the single directions,
        /// which use the straight piece along that axis. Example: links to the north and the west
        /// show the northwest corner. A single link to the east shows the east-west straight. No
        /// links, or links to tiles in no cardinal direction, log a message and fall back to
        /// north-south. The undefined model is hidden here and is never shown by this method.
        /// </summary>
        private void refreshConveyorOrientation()
        {
            // Everything is hidden first, so each branch below only has to switch on the one model
            // it wants.
            conveyorNorthSouth.SetActive( false );
            conveyorEastWest.SetActive( false );
            conveyorNorthEast.SetActive( false );
            conveyorNorthWest.SetActive( false );
            conveyorSouthEast.SetActive( false );
            conveyorSouthWest.SetActive( false );
            conveyorUndefined.SetActive( false );

            bool foundNorth = false;
            bool foundEast = false;
            bool foundSouth = false;
            bool foundWest = false;
            FactoryConstants.eFactoryDirection directionToOtherTile = FactoryConstants.eFactoryDirection.UNDEFINED;
            for ( int i = 0; i < _conveyorConnections.Count; i++ )
            {
                directionToOtherTile = FactoryGrid.GetRelativeDirectionOfOtherTile( myMachineTileX, myMachineTileY, _conveyorConnections[i].ConnectionX, _conveyorConnections[i].ConnectionY );

                if ( directionToOtherTile == FactoryConstants.eFactoryDirection.NORTH )
                {
                    foundNorth = true;
                }
                else if ( directionToOtherTile == FactoryConstants.eFactoryDirection.EAST )
                {
                    foundEast = true;
                }
                else if ( directionToOtherTile == FactoryConstants.eFactoryDirection.SOUTH )
                {
                    foundSouth = true;
                }
                else if ( directionToOtherTile == FactoryConstants.eFactoryDirection.WEST )
                {
                    foundWest = true;
                }
            }

            // North corners first
            if ( foundNorth && foundEast )
            {
                // Northeast
                conveyorNorthEast.SetActive( true );
                myCurrentOrientation = eConveyorOrientation.NORTHEAST;
                return;
            }
            else if ( foundNorth && foundSouth )
            {
                // North-South, straight up
                conveyorNorthSouth.SetActive( true );
                myCurrentOrientation = eConveyorOrientation.NORTHSOUTH;
                return;
            }
            else if ( foundNorth && foundWest )
            {
                // Northwest
                conveyorNorthWest.SetActive( true );
                myCurrentOrientation = eConveyorOrientation.NORTHWEST;
                return;
            }
            // Then East
            else if ( foundEast && foundSouth )
            {
                // Southeast
                conveyorSouthEast.SetActive( true );
                myCurrentOrientation = eConveyorOrientation.SOUTHEAST;
                return;
            }
            else if ( foundEast && foundWest )
            {
                // East-West
                conveyorEastWest.SetActive( true );
                myCurrentOrientation = eConveyorOrientation.EASTWEST;
                return;
            }
            // Last Corner
            else if ( foundSouth && foundWest )
            {
                // Southwest
                conveyorSouthWest.SetActive( true );
                myCurrentOrientation = eConveyorOrientation.SOUTHWEST;
                return;
            }
            // Short-straights
            else if ( ( foundNorth && !foundSouth && !foundEast && !foundWest ) )
            {
                // One connection north
                conveyorNorthSouth.SetActive( true );
                myCurrentOrientation = eConveyorOrientation.NORTHSOUTH;
                return;
            }
            else if ( ( !foundNorth && foundSouth && !foundEast && !foundWest ) )
            {
                // One connection south
                conveyorNorthSouth.SetActive( true );
                myCurrentOrientation = eConveyorOrientation.NORTHSOUTH;
                return;
            }
            else if ( ( !foundNorth && !foundSouth && foundEast && !foundWest ) )
            {
                // One connection east
                conveyorEastWest.SetActive( true );
                myCurrentOrientation = eConveyorOrientation.EASTWEST;
                return;
            }
            else if ( ( !foundNorth && !foundSouth && !foundEast && foundWest ) )
            {
                // One connection west
                conveyorEastWest.SetActive( true );
                myCurrentOrientation = eConveyorOrientation.EASTWEST;
                return;
            }

            Debug.Log( "UNDEFINED ORIENTATION" );
            // No connections, default to straight-vertical
            conveyorNorthSouth.SetActive( true );
            myCurrentOrientation = eConveyorOrientation.NORTHSOUTH;
        }

        /// <summary>
        /// Works out the direction material leaves the tile. A higher tile Y means NORTH and a
        /// higher tile X means EAST. The direction points toward the output link if there is one,
        /// otherwise away from the input link, otherwise NORTH. Example: a conveyor at (4,4) with
        /// an output at (4,5) gives NORTH. With only an input at (5,4), it gives WEST. A link tile
        /// that differs on both axes leaves the result UNDEFINED.
        /// </summary>
        private FactoryConstants.eFactoryDirection getDirectionOfFlow()
        {
            FactoryConstants.eFactoryDirection directionOfFlow = FactoryConstants.eFactoryDirection.UNDEFINED;

            // Normally move towards output
            ConveyorConnection outputConnection = getMyOutputConnection();
            if ( outputConnection != null )
            {
                if ( outputConnection.ConnectionX == myMachineTileX )
                {
                    if ( outputConnection.ConnectionY > myMachineTileY )
                    {
                        directionOfFlow = FactoryConstants.eFactoryDirection.NORTH;
                    }
                    else
                    {
                        directionOfFlow = FactoryConstants.eFactoryDirection.SOUTH;
                    }
                }
                else if ( outputConnection.ConnectionY == myMachineTileY )
                {
                    if ( outputConnection.ConnectionX > myMachineTileX )
                    {
                        directionOfFlow = FactoryConstants.eFactoryDirection.EAST;
                    }
                    else
                    {
                        directionOfFlow = FactoryConstants.eFactoryDirection.WEST;
                    }
                }
            }
            else
            {
                // Otherwise have no output, maybe we have input?
                ConveyorConnection inputConnection = getMyInputConnection();
                if ( inputConnection != null )
                {
                    // Move away from the input connection
                    if ( inputConnection.ConnectionX == myMachineTileX )
                    {
                        if ( inputConnection.ConnectionY > myMachineTileY )
                        {
                            directionOfFlow = FactoryConstants.eFactoryDirection.SOUTH;
                        }
                        else
                        {
                            directionOfFlow = FactoryConstants.eFactoryDirection.NORTH;
                        }
                    }
                    else if ( inputConnection.ConnectionY == myMachineTileY )
                    {
                        if ( inputConnection.ConnectionX > myMachineTileX )
                        {
                            directionOfFlow = FactoryConstants.eFactoryDirection.WEST;
                        }
                        else
                        {
                            directionOfFlow = FactoryConstants.eFactoryDirection.EAST;
                        }
                    }
                }
                else
                {
                    // Just have a dump out north
                    directionOfFlow = FactoryConstants.eFactoryDirection.NORTH;
                }
            }

            return directionOfFlow;
        }

        /// <summary>
        /// Returns an offset from this tile's centre, not a world position. With an input link, the
        /// offset is half the vector toward the input tile's centre, which is the shared edge when
        /// the tiles are adjacent. Without one, it is half a tile toward negative Z for a
        /// north-south shape, or toward negative X for any other shape.
        /// </summary>
        private Vector3 relativeInputPosition()
        {
            Vector3 inputPosition = transform.position;
            ConveyorConnection inputConnection = getMyInputConnection();
            if ( inputConnection != null )
            {
                inputPosition = ( FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition( inputConnection.ConnectionX, inputConnection.ConnectionY ) - this.transform.position ) / 2f;
            }
            else
            {
                // Guess an input if we don't have one
                if ( myCurrentOrientation == eConveyorOrientation.NORTHSOUTH )
                {
                    inputPosition = -1f * new Vector3( 0, 0, 0.5f ) * FactoryGrid.TileSize;
                }
                else
                {
                    inputPosition = -1f * new Vector3( 0.5f, 0, 0 ) * FactoryGrid.TileSize;
                }
            }

            return inputPosition;
        }

        /// <summary>
        /// Uses the same offset convention as relativeInputPosition. With an output link, the
        /// offset is half the vector toward that tile. With only an input, it is half a tile on the
        /// side opposite the input; an input to the north gives -Z, which treats NORTH as +Z. With
        /// no links, it is half a tile toward +Z or +X, which is the opposite of the guessed input,
        /// so the indicator still crosses the whole tile.
        /// </summary>
        private Vector3 relativeOutputPosition()
        {
            Vector3 outputPosition = transform.position;
            ConveyorConnection outputConnection = getMyOutputConnection();
            if ( outputConnection != null )
            {
                outputPosition = ( FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition( outputConnection.ConnectionX, outputConnection.ConnectionY ) - this.transform.position ) / 2f;
            }
            else
            {
                // Maybe we have an input, which opts us to just turn 180 degrees.
                ConveyorConnection inputConnection = getMyInputConnection();
                if ( inputConnection != null )
                {
                    FactoryConstants.eFactoryDirection directionToInput = FactoryGrid.GetRelativeDirectionOfOtherTile( myMachineTileX, myMachineTileY, inputConnection.ConnectionX, inputConnection.ConnectionY );
                    if ( directionToInput == FactoryConstants.eFactoryDirection.NORTH )
                    {
                        outputPosition = new Vector3( 0, 0, -0.5f ) * FactoryGrid.TileSize;
                    }
                    else if ( directionToInput == FactoryConstants.eFactoryDirection.SOUTH )
                    {
                        outputPosition = new Vector3( 0, 0, 0.5f ) * FactoryGrid.TileSize;
                    }
                    else if ( directionToInput == FactoryConstants.eFactoryDirection.EAST )
                    {
                        outputPosition = new Vector3( -0.5f, 0, 0 ) * FactoryGrid.TileSize;
                    }
                    else if ( directionToInput == FactoryConstants.eFactoryDirection.WEST )
                    {
                        outputPosition = new Vector3( 0.5f, 0, 0 ) * FactoryGrid.TileSize;
                    }
                }
                else
                {
                    // Guess an output if we don't have one
                    if ( myCurrentOrientation == eConveyorOrientation.NORTHSOUTH )
                    {
                        outputPosition = new Vector3( 0, 0, 0.5f ) * FactoryGrid.TileSize;
                    }
                    else
                    {
                        outputPosition = new Vector3( 0.5f, 0, 0 ) * FactoryGrid.TileSize;
                    }
                }
            }

            return outputPosition;
        }


        #endregion

        #region Overrides

        /// <summary>
        /// Builds multi-line panel text with the name and tile, the status, the held material or
        /// "None", and the links numbered from 1. In the line i + 1 + ": ", the addition runs left
        /// to right, so the number is added before it becomes text: i = 0 prints "1: ", not "01: ".
        /// </summary>
        public override string GetInformationString()
        {
            string returnInfo = "";
            returnInfo += "Name: " + MachineType + " (" + myMachineTileX + "," + myMachineTileY + ")" + "\n";
            returnInfo += "Status: " + currentMachineStatus + "\n";
            returnInfo += "Current Material: " + ( currentMaterialOnHand != null ? currentMaterialOnHand.MaterialType.ToString() : "None" ) + "\n";
            returnInfo += "Conveyor Connections:\n";
            for ( int i = 0; i < _conveyorConnections.Count; i++ )
            {
                returnInfo += i + 1 + ": " + _conveyorConnections[i].ToFancyString() + "\n";
            }

            return returnInfo;
        }

        /// <summary>
        /// Draws debug shapes in the editor when drawDebugData is set. These are: an icon, a centre
        /// cube, a line to each linked tile, a red wire sphere where waste would spawn, a green
        /// sphere at the input edge and a red cube at the output edge. The drop point uses the same
        /// formula as the waste spawn in PerformMachineProcessingCycle, so both show the same spot.
        /// </summary>
        public override void OnDrawGizmos()
        {
            base.OnDrawGizmos();

            if ( drawDebugData )
            {
                // Icon
                Gizmos.DrawIcon( this.transform.position + this.transform.up, "conveyor.png" );

                // Cube for center of machine
                Color centerColor = Color.cyan;
                centerColor.a = 0.65f;
                Gizmos.color = centerColor;
                Gizmos.DrawCube( this.transform.position, Vector3.one * 0.2f );

                // Draw a line to each connection
                if ( _conveyorConnections != null )
                {
                    for ( int i = 0; i < _conveyorConnections.Count; i++ )
                    {
                        Gizmos.DrawLine( this.transform.position, FactoryGrid.Instance.GetMachineWorldCoordsForFactoryTilePosition( _conveyorConnections[i].ConnectionX, _conveyorConnections[i].ConnectionY ) );
                    }
                }
                else
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawSphere( this.transform.position, 0.2f );
                }

                // Draw drop position
                Color redColor = Color.red;
                redColor.a = 0.5f;
                Gizmos.color = redColor;
                Gizmos.DrawWireSphere( this.transform.position - new Vector3( 0, 0.1f, 0 ) + ( FactoryGrid.GetWorldDirectionFromMachineDirection( getDirectionOfFlow() ) * 0.4f ), 0.1f );

                // Draw a sphere for the input position
                Color inputDirectionColor = Color.green;
                inputDirectionColor.a = 0.5f;
                Gizmos.color = inputDirectionColor;
                Gizmos.DrawSphere( this.transform.position + relativeInputPosition(), 0.1f );

                // Draw a cube for the output position
                Color outputPositionColor = Color.red;
                outputPositionColor.a = 0.5f;
                Gizmos.color = outputPositionColor;
                Gizmos.DrawCube( this.transform.position + relativeOutputPosition(), Vector3.one * 0.1f );
            }
        }

        #endregion

        #region Embedded Classes

        /// <summary>
        /// One end of a conveyor, stored as the neighbouring tile's coordinates together with a
        /// role. The coordinates are fixed at construction, while the role is changed in place by
        /// the connection and refresh methods. Matching is always done by coordinates, so two links
        /// to the same tile cannot be told apart.
        /// </summary>
        protected class ConveyorConnection
        {
            private int _tileX;
            private int _tileY;

            private FactoryConstants.eMachineConnectionType _connectionType;

            public int ConnectionX { get => _tileX; }
            public int ConnectionY { get => _tileY; }
            public FactoryConstants.eMachineConnectionType ConnectionType { get => _connectionType; set => _connectionType = value; }

            public ConveyorConnection( int x, int y )
            {
                _tileX = x;
                _tileY = y;
            }

            /// <summary>
            /// Used in error messages. Example: a link to (3,2) with type INPUT gives "'to (3,2),
            /// Type='INPUT'".
            /// </summary>
            public override string ToString()
            {
                return "'to (" + _tileX + "," + _tileY + "), Type='" + _connectionType + "'";
            }

            /// <summary>
            /// The shorter form shown by GetInformationString. Example: "INPUT to (3,2)".
            /// </summary>
            public string ToFancyString()
            {
                return _connectionType + " to (" + _tileX + "," + _tileY + ")";
            }
        }

        #endregion
    }
}

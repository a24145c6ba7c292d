namespace Galtefen.Factory
{
    /// <summary>
    /// Simple class to contain various statistics regarding the Factory studies.
    /// </summary>
    public class FactoryStatistics
    {
        /// <summary>
        /// Values are set once by the constructor and exposed read-only; there is no way to change
        /// them afterwards.
        /// </summary>
        private float _timeTaken;
        private int _machinesUsed;
        private int _factoryFootprint;
        private int _wastedMaterial;



        #region Public Properties

        /// <summary>
        /// Report the amount of time taken to advance a material from start to completion in seconds
        /// </summary>
        public float TimeTaken
        {
            get { return _timeTaken; }
        }



        /// <summary>
        /// Returns the number of times the player spawned a machine
        /// </summary>
        public int MachinesUsed
        {
            get { return _machinesUsed; }
        }



        /// <summary>
        /// Number of "tiles" on the 100x100 factory grid that are occupied by machines - note! Not the total number of machines.
        /// </summary>
        public int FactoryFootprint
        {
            // Whatever the caller passes is stored as is; Factory.CalculateFootprint gives a
            // bounding-box area, not a count of occupied tiles.
            get { return _factoryFootprint; }
        }



        /// <summary>
        /// How many materials the player collected in full - this can lead to a waste count > 1.
        /// </summary>
        public int WastedMaterial
        {
            get { return _wastedMaterial; }
        }
        #endregion



        /// <summary>
        /// Constructor creates this stats object and assigns - that's all...No magic no means of updating them,
        /// that is all left up to individual systems.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="machineCount"></param>
        /// <param name="footprint"></param>
        /// <param name="waste"></param>
        public FactoryStatistics ( float time, int machineCount, int footprint, int waste )
        {
            // Arguments are stored as given, with no validation or range checks.
            _timeTaken = time;
            _machinesUsed = machineCount;
            _factoryFootprint = footprint;
            _wastedMaterial = waste;
        }
    }
}

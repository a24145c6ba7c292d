/*
 * Maps every machine type except NONE to a name string, and exposes folder prefixes and a
 * delimiter set as static values. The constructor fills the dictionary, so lookups through
 * FactoryMachinesLookup work as soon as an instance exists. Each instance builds and owns its own
 * table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galtefen.Factory
{
    public class FactoryObjectLookup
    {

        // Now includes "/" at the end! Subsequent concatenations are much easier.
        public static readonly string MachinesPath = "FactoryMachines/";
        /// <summary>
        /// Ends in a slash like MachinesPath, so a name can be appended directly, e.g.
        /// MaterialsPath + "Cocoa" gives "FactoryMaterials/Cocoa".
        /// </summary>
        public static readonly string MaterialsPath = "FactoryMaterials/";

        /// <summary>
        /// Holds a space and an opening parenthesis as a char array, the form that string.Split and
        /// IndexOfAny take.
        /// </summary>
        public static readonly char[] PrefabDelimiter = { ' ', '(' };


        private Dictionary<FactoryConstants.eFactoryMachines, string> factoryMachinesLookup;
        /// <summary>
        /// Hands out the dictionary itself, not a copy, so a caller's Add or Remove changes this
        /// instance's table.
        /// </summary>
        public Dictionary<FactoryConstants.eFactoryMachines, string> FactoryMachinesLookup { get { return factoryMachinesLookup; } }

        public FactoryObjectLookup()
        {

            factoryMachinesLookup = new Dictionary<FactoryConstants.eFactoryMachines, string>();

            // Dictionary.Add throws ArgumentException on a duplicate key, and the catch only logs
            // it. Every entry added before the failing one stays, and the entries after it are
            // skipped.
            try
            {

                // NONE gets no entry, so the indexer throws KeyNotFoundException for it, while
                // TryGetValue returns false.
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.CONVEYOR, "Conveyor");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.RAWMATERIALSOURCE, "RawMaterialSource");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.MATERIALCONSUMER, "MaterialConsumer");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.OCTOPUSMACHINE, "OctopusMachine");

                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.HOPPER, "Hopper");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.MIXER, "Mixer");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.SPLITTER, "Splitter");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.HEATER, "Heater");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.MOLDER, "Molder");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.COOLER, "Cooler");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.DEMOLDER, "DeMolder");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.PACKAGER, "Packager");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.BOXER, "Boxer");
                factoryMachinesLookup.Add(FactoryConstants.eFactoryMachines.PALLETIZER, "Palletizer");

            }
            catch (System.Exception e)
            {

                Debug.LogError("FactoryObjectLookup:: Something went wrong when building the factoryMachinesLookup (Null argument or duplicate). Double check dictionary building for these issues. Reason: " + e.Message);

            }

        }

    }

}

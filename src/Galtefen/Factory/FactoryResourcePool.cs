/*
 * Loads the status-light, error-flag and material-icon Materials, plus the FactoryMaterial and
 * FactoryMachineData assets, from Resources and hands them out by enum value. Awake claims the
 * static Instance, then initialize fills five arrays in which slot i holds the asset for the enum
 * value i. validateLoadedResources then logs each slot that is still null. The five public getters
 * read those arrays after a bounds check and fall back to a fixed slot on an out-of-range value.
 * Callers must wait until the first instance's Awake has run, because Instance is null before that
 * and the arrays are unset.
 */
using System;
using UnityEngine;

namespace Galtefen.Factory
{
    public class FactoryResourcePool : MonoBehaviour
    {

        /// <summary>
        /// Folder prefix put in front of a FactoryMaterial asset name, e.g. prefix + "Cocoa" loads
        /// "ScriptableObjects/FactoryMaterials/Cocoa" from a Resources folder.
        /// </summary>
        private static readonly string factoryMaterialResourcePathPrefix = "ScriptableObjects/FactoryMaterials/";
        /// <summary>
        /// Prefix for the FactoryMachineData assets. Four machine types load the shared "None"
        /// asset under it.
        /// </summary>
        private static readonly string factoryMaachineDataResourcePathPrefix = "ScriptableObjects/FactoryMachineData/";
        /// <summary>
        /// Set by the first instance to run Awake. A later instance never reassigns it, because it
        /// destroys itself before reaching the assignment.
        /// </summary>
        private static FactoryResourcePool _instance;

        public static FactoryResourcePool Instance { get { return _instance; } }

        /// <summary>
        /// Makes initialize a no-op after its first full run. It turns true even when validation
        /// found null slots, so a failed load is never retried.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Indexed by eLightColors: 6 slots, 0 RED_OFF to 5 GREEN_ON.
        /// </summary>
        private Material[] statusLightMaterials;
        /// <summary>
        /// Indexed by eMachineResponseCode: 9 slots, 0 UNDEFINED to 8 MACHINE_DOWN. Only
        /// MATERIAL_COLLISION gets its own asset.
        /// </summary>
        private Material[] errorFlagMaterials;
        /// <summary>
        /// Icon materials indexed by eFactoryMaterials: 27 slots, 0 JUNK to 26
        /// BOXED_NUTTY_CHOCOLATE_BARS.
        /// </summary>
        private Material[] factoryMaterialMaterials;
        /// <summary>
        /// FactoryMaterial assets, using the same 27-slot eFactoryMaterials indexing as the icon
        /// array.
        /// </summary>
        private FactoryMaterial[] factoryMaterials;
        /// <summary>
        /// Indexed by eFactoryMachines: 15 slots, 0 NONE to 14 PALLETIZER.
        /// </summary>
        private FactoryMachineData[] factoryMachineData;

        /// <summary>
        /// Runs once per instance when Unity wakes the component. A second pool in the scene
        /// removes itself before touching Instance or loading anything, so the first pool's arrays
        /// stay the ones everybody reads.
        /// </summary>
        private void Awake()
        {

            if (_instance != null)
            {

                Debug.LogWarning("FactoryResourcePool:: Duplicate instance found. Deleting second one.");
                // Destroys the whole GameObject, not just this component, so any other component
                // on that object goes with it. The return keeps the duplicate from overwriting
                // Instance or loading resources a second time.
                Destroy(this.gameObject);

                return;

            }


            // Set before loading starts. A missing asset does not stop Awake; it only leaves a
            // null slot that validation reports.
            _instance = this;

            initialize();

        }

        /// <summary>
        /// Indexes each array by casting an enum value to int. This works because every indexing
        /// enum here starts at 0 with no gaps, so its name count equals its highest value plus one.
        /// Example: eMachineResponseCode has 9 names, so the array has 9 slots and MACHINE_DOWN (8)
        /// is the last. Every slot of all five arrays is assigned below, so a null left afterwards
        /// means the path was not found or the asset was not of the cast type.
        /// </summary>
        private void initialize()
        {

            if (!initialized)
            {

                // Status Lights
                statusLightMaterials = new Material[Enum.GetNames(typeof(FactoryConstants.eLightColors)).Length];

                // Resources.Load returns null for a path it cannot find, and the as cast gives
                // null for an asset of another type. Neither throws, so a bad path shows up only
                // in validateLoadedResources.
                statusLightMaterials[(int)FactoryConstants.eLightColors.RED_OFF] = (Resources.Load("Materials/StatusLights/MachineStatusRed_Off") as Material);
                statusLightMaterials[(int)FactoryConstants.eLightColors.RED_ON] = (Resources.Load("Materials/StatusLights/MachineStatusRed_On") as Material);
                statusLightMaterials[(int)FactoryConstants.eLightColors.YELLOW_OFF] = (Resources.Load("Materials/StatusLights/MachineStatusYellow_Off") as Material);
                statusLightMaterials[(int)FactoryConstants.eLightColors.YELLOW_ON] = (Resources.Load("Materials/StatusLights/MachineStatusYellow_On") as Material);
                statusLightMaterials[(int)FactoryConstants.eLightColors.GREEN_OFF] = (Resources.Load("Materials/StatusLights/MachineStatusGreen_Off") as Material);
                statusLightMaterials[(int)FactoryConstants.eLightColors.GREEN_ON] = (Resources.Load("Materials/StatusLights/MachineStatusGreen_On") as Material);


                // Error Flags
                errorFlagMaterials = new Material[Enum.GetNames(typeof(FactoryConstants.eMachineResponseCode)).Length];


                // Every response code except MATERIAL_COLLISION loads the same Err_Undefined path,
                // so e.g. MACHINE_FULL and OKAY show the same flag.
                errorFlagMaterials[(int)FactoryConstants.eMachineResponseCode.INVALID_OPERATION] = (Resources.Load("Materials/UI/ErrorFlags/Err_Undefined") as Material);
                errorFlagMaterials[(int)FactoryConstants.eMachineResponseCode.MACHINE_FULL] = (Resources.Load("Materials/UI/ErrorFlags/Err_Undefined") as Material);
                errorFlagMaterials[(int)FactoryConstants.eMachineResponseCode.MACHINE_OFF] = (Resources.Load("Materials/UI/ErrorFlags/Err_Undefined") as Material);

                // The only code with a flag of its own: GetErrorFlagMaterial(MATERIAL_COLLISION)
                // reads slot 4 and gets Err_MaterialCollision.
                errorFlagMaterials[(int)FactoryConstants.eMachineResponseCode.MATERIAL_COLLISION] = (Resources.Load("Materials/UI/ErrorFlags/Err_MaterialCollision") as Material);

                errorFlagMaterials[(int)FactoryConstants.eMachineResponseCode.OKAY] = (Resources.Load("Materials/UI/ErrorFlags/Err_Undefined") as Material);
                // UNDEFINED's slot, 0, is also GetErrorFlagMaterial's fallback for out-of-range
                // codes.
                errorFlagMaterials[(int)FactoryConstants.eMachineResponseCode.UNDEFINED] = (Resources.Load("Materials/UI/ErrorFlags/Err_Undefined") as Material);
                errorFlagMaterials[(int)FactoryConstants.eMachineResponseCode.WRONG_MATERIAL] = (Resources.Load("Materials/UI/ErrorFlags/Err_Undefined") as Material);
                errorFlagMaterials[(int)FactoryConstants.eMachineResponseCode.INSUFFICIENT_MATERIAL] = (Resources.Load("Materials/UI/ErrorFlags/Err_Undefined") as Material);
                errorFlagMaterials[(int)FactoryConstants.eMachineResponseCode.MACHINE_DOWN] = (Resources.Load("Materials/UI/ErrorFlags/Err_Undefined") as Material);


                // Conveyor / Material Prefab Type Indicators, e.g.: 'this is JUNK', 'this is MIXED_CHOCLATE'
                factoryMaterialMaterials = new Material[Enum.GetNames(typeof(FactoryConstants.eFactoryMaterials)).Length];

                // JUNK's icon in slot 0 also serves as GetFactoryMaterialMaterial's fallback, so a
                // null here makes that fallback null too.
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.JUNK] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/Junk") as Material);

                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.GRANULATED_SUGAR] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/GranulatedSugar") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.COCOA] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/Cocoa") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.MILK_INGREDIENTS] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/MilkIngredients") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.NUTS] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/Nuts") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.RICE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/Rice") as Material);

                // Assignments follow product groups rather than enum order. Each index comes from
                // the enum value, so reordering these lines changes nothing: TOASTED_NUTS lands in
                // slot 20 and TOASTED_RICE in slot 13.
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.TOASTED_NUTS] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/ToastedNuts") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.TOASTED_RICE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/ToastedRice") as Material);

                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.MIXED_CHOCOLATE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/MixedChocolate") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.MOLTEN_REGULAR_CHOCOLATE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/MoltenRegularChocolate") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.HOT_MOLDED_REGULAR_CHOCLATE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/HotMoldedRegularChocolate") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.COOL_MOLDED_REGULAR_CHOCOLATE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/CoolMoldedRegularChocolate") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.DEMOLDED_REGULAR_CHOCOLATE_BAR] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/DeMoldedRegularChocolateBar") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.WRAPPED_REGULAR_CHOCOLATE_BAR] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/WrappedRegularChocolateBar") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.BOXED_REGULAR_CHOCOLATE_BARS] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/BoxedRegularChocolateBars") as Material);

                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.MOLTEN_CRISPY_CHOCOLATE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/MoltenCrispyChocolate") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.HOT_MOLDED_CRISPY_CHOCOLATE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/HotMoldedCrispyChocolate") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.COOL_MOLDED_CRISPY_CHOCOLATE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/CoolMoldedCrispyChocolate") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.DEMOLDED_CRISPY_CHOCOLATE_BAR] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/DeMoldedCrispyChocolateBar") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.WRAPPED_CRISPY_CHOCOLATE_BAR] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/WrappedCrispyChocolateBar") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.BOXED_CRISPY_CHOCOLATE_BARS] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/BoxedCrispyChocolateBars") as Material);

                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.MOLTEN_NUTTY_CHOCOLATE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/MoltenNuttyChocolate") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.HOT_MOLDED_NUTTY_CHOCOLATE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/HotMoldedNuttyChocolate") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.COOL_MOLDED_NUTTY_CHOCOLATE] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/CoolMoldedNuttyChocolate") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.DEMOLDED_NUTTY_CHOCOLATE_BAR] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/DeMoldedNuttyChocolateBar") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.WRAPPED_NUTTY_CHOCOLATE_BAR] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/WrappedNuttyChocolateBar") as Material);
                factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.BOXED_NUTTY_CHOCOLATE_BARS] = (Resources.Load("Materials/UI/MaterialIcons/ConveyorIndicators/BoxedNuttyChocolateBars") as Material);



                // Raw Materials
                factoryMaterials = new FactoryMaterial[Enum.GetNames(typeof(FactoryConstants.eFactoryMaterials)).Length];


                // JUNK's slot is GetFactoryMaterial's fallback for out-of-range values. If this
                // load fails, that fallback returns null as well.
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.JUNK] = Resources.Load(factoryMaterialResourcePathPrefix + "Junk") as FactoryMaterial;

                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.GRANULATED_SUGAR] = Resources.Load(factoryMaterialResourcePathPrefix + "GranulatedSugar") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.COCOA] = Resources.Load(factoryMaterialResourcePathPrefix + "Cocoa") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.MILK_INGREDIENTS] = Resources.Load(factoryMaterialResourcePathPrefix + "MilkIngredients") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.NUTS] = Resources.Load(factoryMaterialResourcePathPrefix + "Nuts") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.RICE] = Resources.Load(factoryMaterialResourcePathPrefix + "Rice") as FactoryMaterial;


                // As with the icons, the slot comes from the enum value and not from the position
                // in this list, e.g. TOASTED_NUTS goes to slot 20 even though it is written among
                // the raw materials.
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.TOASTED_NUTS] = Resources.Load(factoryMaterialResourcePathPrefix + "ToastedNuts") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.TOASTED_RICE] = Resources.Load(factoryMaterialResourcePathPrefix + "ToastedRice") as FactoryMaterial;


                // Common Intermediate Material
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.MIXED_CHOCOLATE] = Resources.Load(factoryMaterialResourcePathPrefix + "MixedChocolate") as FactoryMaterial;


                // Regular Chocolate Materials
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.MOLTEN_REGULAR_CHOCOLATE] = Resources.Load(factoryMaterialResourcePathPrefix + "MoltenRegularChocolate") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.HOT_MOLDED_REGULAR_CHOCLATE] = Resources.Load(factoryMaterialResourcePathPrefix + "HotMoldedRegularChocolate") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.COOL_MOLDED_REGULAR_CHOCOLATE] = Resources.Load(factoryMaterialResourcePathPrefix + "CoolMoldedRegularChocolate") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.DEMOLDED_REGULAR_CHOCOLATE_BAR] = Resources.Load(factoryMaterialResourcePathPrefix + "DeMoldedRegularChocolateBar") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.WRAPPED_REGULAR_CHOCOLATE_BAR] = Resources.Load(factoryMaterialResourcePathPrefix + "WrappedRegularChocolateBar") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.BOXED_REGULAR_CHOCOLATE_BARS] = Resources.Load(factoryMaterialResourcePathPrefix + "BoxedRegularChocolateBars") as FactoryMaterial;


                // Crispy Chocolate Materials
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.MOLTEN_CRISPY_CHOCOLATE] = Resources.Load(factoryMaterialResourcePathPrefix + "MoltenCrispyChocolate") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.HOT_MOLDED_CRISPY_CHOCOLATE] = Resources.Load(factoryMaterialResourcePathPrefix + "HotMoldedCrispyChocolate") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.COOL_MOLDED_CRISPY_CHOCOLATE] = Resources.Load(factoryMaterialResourcePathPrefix + "CoolMoldedCrispyChocolate") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.DEMOLDED_CRISPY_CHOCOLATE_BAR] = Resources.Load(factoryMaterialResourcePathPrefix + "DeMoldedCrispyChocolateBar") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.WRAPPED_CRISPY_CHOCOLATE_BAR] = Resources.Load(factoryMaterialResourcePathPrefix + "WrappedCrispyChocolateBar") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.BOXED_CRISPY_CHOCOLATE_BARS] = Resources.Load(factoryMaterialResourcePathPrefix + "BoxedCrispyChocolateBars") as FactoryMaterial;


                // Nutty Chocolate Materials
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.MOLTEN_NUTTY_CHOCOLATE] = Resources.Load(factoryMaterialResourcePathPrefix + "MoltenNuttyChocolate") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.HOT_MOLDED_NUTTY_CHOCOLATE] = Resources.Load(factoryMaterialResourcePathPrefix + "HotMoldedNuttyChocolate") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.COOL_MOLDED_NUTTY_CHOCOLATE] = Resources.Load(factoryMaterialResourcePathPrefix + "CoolMoldedNuttyChocolate") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.DEMOLDED_NUTTY_CHOCOLATE_BAR] = Resources.Load(factoryMaterialResourcePathPrefix + "DeMoldedNuttyChocolateBar") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.WRAPPED_NUTTY_CHOCOLATE_BAR] = Resources.Load(factoryMaterialResourcePathPrefix + "WrappedNuttyChocolateBar") as FactoryMaterial;
                factoryMaterials[(int)FactoryConstants.eFactoryMaterials.BOXED_NUTTY_CHOCOLATE_BARS] = Resources.Load(factoryMaterialResourcePathPrefix + "BoxedNuttyChocolateBars") as FactoryMaterial;

                // Machine Data
                factoryMachineData = new FactoryMachineData[Enum.GetNames(typeof(FactoryConstants.eFactoryMachines)).Length];

                // Listed alphabetically rather than in enum order. Each asset still lands at its
                // enum value, e.g. BOXER in slot 13 and CONVEYOR in slot 1.
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.BOXER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "Boxer") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.CONVEYOR] = Resources.Load(factoryMaachineDataResourcePathPrefix + "Conveyor") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.COOLER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "Cooler") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.DEMOLDER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "DeMolder") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.HEATER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "Heater") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.HOPPER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "Hopper") as FactoryMachineData;
                // MATERIALCONSUMER, NONE, OCTOPUSMACHINE and RAWMATERIALSOURCE all load from the
                // same "None" path, so those four slots are filled or left null together.
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.MATERIALCONSUMER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "None") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.MIXER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "Mixer") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.MOLDER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "Molder") as FactoryMachineData;
                // NONE's slot, 0, is GetFactoryMachineData's fallback for out-of-range machine
                // types.
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.NONE] = Resources.Load(factoryMaachineDataResourcePathPrefix + "None") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.OCTOPUSMACHINE] = Resources.Load(factoryMaachineDataResourcePathPrefix + "None") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.PACKAGER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "Packager") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.PALLETIZER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "Palletizer") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.RAWMATERIALSOURCE] = Resources.Load(factoryMaachineDataResourcePathPrefix + "None") as FactoryMachineData;
                factoryMachineData[(int)FactoryConstants.eFactoryMachines.SPLITTER] = Resources.Load(factoryMaachineDataResourcePathPrefix + "Splitter") as FactoryMachineData;

                // Must run after all five arrays are created, because it walks each one by its
                // Length and would dereference a null array if called earlier.
                validateLoadedResources();

                // Set even when validation logged nulls, so a later call to initialize will not
                // reload anything.
                initialized = true;

            }

        }

        /// <summary>
        /// Only logs: it neither throws nor fills gaps, so a null slot stays null and its getter
        /// later returns null. The logged index is the enum value. For example, "index '4'" means
        /// NUTS under factoryMaterials, OCTOPUSMACHINE under factoryMachineData and
        /// MATERIAL_COLLISION under errorFlagMaterials.
        /// </summary>
        private void validateLoadedResources()
        {

            // One error line per null slot. A wrong folder prefix therefore produces one line per
            // affected slot, e.g. 27 for factoryMaterials.
            for (int i = 0; i < statusLightMaterials.Length; i++)
            {

                if (statusLightMaterials[i] == null)
                {
                    Debug.LogError("FactoryResourcePool:: Failed to initialize statusLightMaterials. Material at index '" + i + "' is null.");
                }

            }

            for (int i = 0; i < errorFlagMaterials.Length; i++)
            {

                if (errorFlagMaterials[i] == null)
                {
                    Debug.LogError("FactoryResourcePool:: Failed to initialize errorFlagMaterials. Material at index '" + i + "' is null.");
                }

            }

            for (int i = 0; i < factoryMaterialMaterials.Length; i++)
            {

                if (factoryMaterialMaterials[i] == null)
                {
                    Debug.LogError("FactoryResourcePool:: Failed to initialize factoryMaterialMaterials. Material at index '" + i + "' is null.");
                }

            }

            for (int i = 0; i < factoryMaterials.Length; i++)
            {

                if (factoryMaterials[i] == null)
                {
                    Debug.LogError("FactoryResourcePool:: Failed to initialize factoryMaterials. FactoryMaterial at index '" + i + "' is null.");
                }

            }

            // Slots 3, 4, 2 and 0 all come from the "None" path, so they are logged together or
            // not at all.
            for (int i = 0; i < factoryMachineData.Length; i++)
            {

                if (factoryMachineData[i] == null)
                {
                    Debug.LogError("FactoryResourcePool:: Failed to initialize factoryMachineData. FactoryMachineData at index '" + i + "' is null.");
                }

            }

        }


        /// <summary>
        /// Returns the stored slot when the color's int value is in 0..5, even if that slot is
        /// null. Otherwise it logs and returns RED_OFF's slot. Example: (eLightColors)9 fails the
        /// upper bound and yields RED_OFF.
        /// </summary>
        public Material GetStatusLightMaterial(FactoryConstants.eLightColors color)
        {

            // The range test matters only for ints cast into the enum outside its declared
            // members: a negative value fails the first test and anything from 6 up fails the
            // second.
            if (((int)color >= 0) && ((int)color < statusLightMaterials.Length))
            {

                return statusLightMaterials[(int)color];

            }
            else
            {

                Debug.LogError("FactoryResourcePool.GetStatusLightMaterial():: Asked for unknown eLightColors '" + color + "'");
                return statusLightMaterials[(int)FactoryConstants.eLightColors.RED_OFF];

            }

        }

        /// <summary>
        /// Same bounds pattern, over 0..8. An out-of-range code such as (eMachineResponseCode)-1
        /// logs and returns UNDEFINED's slot, which holds the Err_Undefined material.
        /// </summary>
        public Material GetErrorFlagMaterial(FactoryConstants.eMachineResponseCode code)
        {

            if (((int)code >= 0) && ((int)code < errorFlagMaterials.Length))
            {

                return errorFlagMaterials[(int)code];

            }
            else
            {

                Debug.LogError("FactoryResourcePool.GetErrorFlagMaterial():: Asked for unknown eMachineResponseCode '" + code + "'");
                return errorFlagMaterials[(int)FactoryConstants.eMachineResponseCode.UNDEFINED];

            }

        }

        /// <summary>
        /// Bounds are 0..26. Out-of-range values log and fall back to JUNK's icon in slot 0.
        /// </summary>
        public Material GetFactoryMaterialMaterial(FactoryConstants.eFactoryMaterials material)
        {

            if (((int)material >= 0) && ((int)material < factoryMaterialMaterials.Length))
            {

                return factoryMaterialMaterials[(int)material];

            }
            else
            {

                Debug.LogError("FactoryResourcePool.GetFactoryMaterialMaterial():: Asked for unknown FactoryMaterial '" + material + "'");
                return factoryMaterialMaterials[(int)FactoryConstants.eFactoryMaterials.JUNK];

            }

        }

        /// <summary>
        /// Unlike the other getters, it also writes a Debug.Log line on every in-range call, naming
        /// the requested type and the slot's contents. The return value is the stored slot, which
        /// is null if that asset failed to load.
        /// </summary>
        public FactoryMaterial GetFactoryMaterial(FactoryConstants.eFactoryMaterials materialType)
        {

            if (((int)materialType >= 0) && ((int)materialType < factoryMaterials.Length))
            {

                Debug.Log("FRsePool.GetFactoryMAterial(" + materialType + ")->'" + factoryMaterials[(int)materialType] + "'");
                return factoryMaterials[(int)materialType];

            }
            else
            {

                Debug.LogError("FactoryResourcePool.GetFactoryMaterial():: Asked for unknown FactoryMaterial '" + materialType + "'");
                return factoryMaterials[(int)FactoryConstants.eFactoryMaterials.JUNK];

            }

        }

        /// <summary>
        /// Bounds are 0..14. Out-of-range types log and return the NONE slot, which was loaded from
        /// the same "None" path as three other machine types.
        /// </summary>
        public FactoryMachineData GetFactoryMachineData(FactoryConstants.eFactoryMachines machineType)
        {

            if (((int)machineType >= 0) && ((int)machineType < factoryMachineData.Length))
            {

                return factoryMachineData[(int)machineType];

            }
            else
            {

                Debug.LogError("FactoryResourcePool.GetFactoryMachineData():: Asked for unknown FactoryMachine type '" + machineType + "'");
                return factoryMachineData[(int)FactoryConstants.eFactoryMachines.NONE];

            }

        }

    }

}

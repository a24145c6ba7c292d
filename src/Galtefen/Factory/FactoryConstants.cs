using UnityEngine;

namespace Galtefen.Factory
{
    public class FactoryConstants
    {

        /// <summary>
        /// Scene build index used to load the main menu; it must match the position of that scene
        /// in the build settings.
        /// </summary>
        public static readonly int MAIN_MENU_SCENE_INDEX = 1;



        // WARNING! WARNING! WARNING!
        //
        // This is the enum that feeds the selector for challenge scenarios. THIS SELECTION IS SAVED IN THE USER PROFILE: DON'T RE-ORDER IT!


        public enum eChallengeScenarios
        {

            /// <summary>
            /// Stored as its integer value, so new scenarios go at the end; inserting one would
            /// shift every saved selection.
            /// </summary>
            ONE_PALLET_REGULAR_CHCOLATE_BARS,
            ONE_PALLET_NUTTY_CHOCOLATE_BARS,
            ONE_PALLET_CRISPY_CHOCOLATE_BARS
        };

        // WARNING! WARNING! WARNING!
        //
        // This is the enum that feeds the selector for factory Directions. THIS SELECTION IS SAVED IN THE FACTORY DATA: DON'T RE-ORDER IT!


        public enum eFactoryDirection
        {

            /// <summary>
            /// Being -1 keeps NORTH at 0, so the four real directions run 0 to 3 in clockwise
            /// order.
            /// </summary>
            UNDEFINED = -1,

            NORTH,
            EAST,
            SOUTH,
            WEST

        };

        // WARNING! WARNING! WARNING!
        //
        // This is the enum that feeds the selector for factory machines. THIS SELECTION IS SAVED IN THE FACTORY DATA: DON'T RE-ORDER IT!

        public enum eFactoryMachines
        {
            /// <summary>
            /// NONE is 0, so a default or unset value reads as "no machine". The resource pool also
            /// keeps a machine data slot for it.
            /// </summary>
            NONE,

            CONVEYOR,
            RAWMATERIALSOURCE,
            MATERIALCONSUMER,
            OCTOPUSMACHINE,

            HOPPER,
            MIXER,
            SPLITTER,
            HEATER,
            MOLDER,
            COOLER,
            DEMOLDER,
            PACKAGER,
            BOXER,
            PALLETIZER

        };

        // WARNING! WARNING! WARNING!
        //
        // This is the enum that feeds the selector for materials. THIS SELECTION IS SAVED IN THE MATERIAL DATA: DON'T RE-ORDER IT!

        public enum eFactoryMaterials
        {

            /// <summary>
            /// JUNK is 0, and every material getter in FactoryResourcePool falls back to index 0 on
            /// an out-of-range value, so JUNK is the fallback material.
            /// </summary>
            JUNK,
            GRANULATED_SUGAR,
            COCOA,
            MILK_INGREDIENTS,
            NUTS,
            RICE,

            /// <summary>
            /// Values are grouped by product line and used directly as array indices in
            /// FactoryResourcePool. New values go at the end, and each one needs both an indicator
            /// material and a FactoryMaterial asset, or validation logs a null slot.
            /// </summary>
            MIXED_CHOCOLATE,
            MOLTEN_REGULAR_CHOCOLATE,
            HOT_MOLDED_REGULAR_CHOCLATE,
            COOL_MOLDED_REGULAR_CHOCOLATE,
            DEMOLDED_REGULAR_CHOCOLATE_BAR,
            WRAPPED_REGULAR_CHOCOLATE_BAR,
            BOXED_REGULAR_CHOCOLATE_BARS,
            TOASTED_RICE,

            MOLTEN_CRISPY_CHOCOLATE,
            HOT_MOLDED_CRISPY_CHOCOLATE,
            COOL_MOLDED_CRISPY_CHOCOLATE,
            DEMOLDED_CRISPY_CHOCOLATE_BAR,
            WRAPPED_CRISPY_CHOCOLATE_BAR,
            BOXED_CRISPY_CHOCOLATE_BARS,
            TOASTED_NUTS,

            MOLTEN_NUTTY_CHOCOLATE,
            HOT_MOLDED_NUTTY_CHOCOLATE,
            COOL_MOLDED_NUTTY_CHOCOLATE,
            DEMOLDED_NUTTY_CHOCOLATE_BAR,
            WRAPPED_NUTTY_CHOCOLATE_BAR,
            BOXED_NUTTY_CHOCOLATE_BARS

        };

        /// <summary>
        /// The order pairs off and on per colour and is used directly as the index into the status
        /// light materials. Index 2n is colour n off and 2n+1 is colour n on, so reordering swaps
        /// the lights shown.
        /// </summary>
        public enum eLightColors
        {

            RED_OFF,
            RED_ON,

            YELLOW_OFF,
            YELLOW_ON,

            GREEN_OFF,
            GREEN_ON

        };

        public enum eMachineConnectionType
        {
            UNDEFINED,

            INPUT,
            OUTPUT,
            NEUTRAL
        };

        public enum eMachineConnectionSide
        {

            /// <summary>
            /// Numbered 0 to 3 in the order of Factory.GetAdjacentMachines, so a side's value is
            /// also its index into that array and into a machine's ports and connections.
            /// </summary>
            NORTH,
            EAST,
            SOUTH,
            WEST

        };

        /// <summary>
        /// The integer value of each code is the index of its error flag material, so adding a code
        /// needs a matching load in FactoryResourcePool.
        /// </summary>
        public enum eMachineResponseCode
        {

            UNDEFINED,

            INVALID_OPERATION,
            OKAY,
            WRONG_MATERIAL,
            MATERIAL_COLLISION,
            MACHINE_FULL,
            MACHINE_OFF,
            INSUFFICIENT_MATERIAL,
            MACHINE_DOWN,

        };

        public enum eMachineStatus
        {

            /// <summary>
            /// Being -1 keeps POWERED_OFF at 0, so a zero-initialised status means powered off, not
            /// undefined.
            /// </summary>
            UNDEFINED = -1,

            POWERED_OFF,
            POWERED_ON,

            WORKING_OKAY,
            WAITING,
            BLOCKED,
            JAMMED,
            HOLDING

        };

        public enum eTimeScaleType
        {

            PAUSED,
            REGULAR_TIME,
            FAST_TIME

        };

    }

}

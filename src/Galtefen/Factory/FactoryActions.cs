/*
 * Maps factory materials to what each processing stage turns them into, one static method per
 * stage, each returning a material fetched from FactoryResourcePool.Instance. The stages chain:
 * sugar, cocoa and milk ingredients mix into mixed chocolate, and heating that gives molten
 * regular chocolate. Molding, cooling, demolding, packaging and boxing then each move the regular,
 * crispy or nutty line one step. The crispy and nutty lines branch off by mixing molten regular
 * chocolate with rice or nuts toasted by heating. An unrecognised input gives JUNK, except that
 * mixing more than three ingredients returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galtefen.Factory {

    public static class FactoryActions {

        /// <summary>
        /// Recipes are tested in order and the first match wins; Contains ignores order and
        /// duplicates. Example: [MOLTEN_REGULAR_CHOCOLATE, TOASTED_RICE, TOASTED_NUTS] yields
        /// MOLTEN_CRISPY_CHOCOLATE, because the rice recipe is checked before the nut one.
        /// </summary>
        public static FactoryMaterial GetMixResult(List<FactoryConstants.eFactoryMaterials> ingredients) {

            FactoryMaterial result = null;
            
            // Mixing us a chocolate
            if (ingredients.Count <= 3) {

                // With the three-item limit above, this matches only when the list holds exactly
                // these three distinct ingredients.
                if (ingredients.Contains(FactoryConstants.eFactoryMaterials.GRANULATED_SUGAR) && ingredients.Contains(FactoryConstants.eFactoryMaterials.COCOA) && ingredients.Contains(FactoryConstants.eFactoryMaterials.MILK_INGREDIENTS)) {
                    Debug.Log("Found mixed chocolate!");
                    result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.MIXED_CHOCOLATE);
                }
                else if (ingredients.Contains(FactoryConstants.eFactoryMaterials.MOLTEN_REGULAR_CHOCOLATE) && ingredients.Contains(FactoryConstants.eFactoryMaterials.TOASTED_RICE)) {
                    Debug.Log("Found mixed crispy chocolate!");
                    result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.MOLTEN_CRISPY_CHOCOLATE);
                }
                else if (ingredients.Contains(FactoryConstants.eFactoryMaterials.MOLTEN_REGULAR_CHOCOLATE) && ingredients.Contains(FactoryConstants.eFactoryMaterials.TOASTED_NUTS)) {
                    Debug.Log("Found mixed crispy chocolate!");
                    result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.MOLTEN_NUTTY_CHOCOLATE);
                }
                else {
                    // Any list of up to three items that matches no recipe, an empty list
                    // included, becomes JUNK.
                    result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.JUNK);
                }


            }

            return result;

        }

        /// <summary>
        /// Heating turns mixed chocolate into molten regular chocolate and toasts raw rice or nuts;
        /// any other input, including material that is already molten or toasted, gives JUNK.
        /// </summary>
        public static FactoryMaterial GetHeatingResult(FactoryConstants.eFactoryMaterials materialToHeat) {

            FactoryMaterial result = null;

            if (materialToHeat == FactoryConstants.eFactoryMaterials.MIXED_CHOCOLATE ) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.MOLTEN_REGULAR_CHOCOLATE);
            }
            else if (materialToHeat == FactoryConstants.eFactoryMaterials.RICE) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.TOASTED_RICE);
            }
            else if (materialToHeat == FactoryConstants.eFactoryMaterials.NUTS) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.TOASTED_NUTS);
            }
            else {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.JUNK);
            }


            return result;

        }


        /// <summary>
        /// Molding accepts only the three molten chocolates, so mixing and heating must come first;
        /// each one maps to its hot-molded counterpart.
        /// </summary>
        public static FactoryMaterial GetMoldingResult(FactoryConstants.eFactoryMaterials materialToMold) {

            FactoryMaterial result = null;

            if (materialToMold == FactoryConstants.eFactoryMaterials.MOLTEN_REGULAR_CHOCOLATE) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.HOT_MOLDED_REGULAR_CHOCLATE);
            }
            else if (materialToMold == FactoryConstants.eFactoryMaterials.MOLTEN_CRISPY_CHOCOLATE) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.HOT_MOLDED_CRISPY_CHOCOLATE);
            }
            else if (materialToMold == FactoryConstants.eFactoryMaterials.MOLTEN_NUTTY_CHOCOLATE) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.HOT_MOLDED_NUTTY_CHOCOLATE);
            }
            else {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.JUNK);
            }

            // Logs the input and the chosen output type together on every call, JUNK included.
            Debug.Log("*******GETMOLDINGRESULT for " + materialToMold + " gave " + result.MaterialType);

            return result;

        }

        /// <summary>
        /// Cooling accepts only hot-molded chocolate from GetMoldingResult and yields the matching
        /// cool-molded type; for example, HOT_MOLDED_NUTTY_CHOCOLATE becomes
        /// COOL_MOLDED_NUTTY_CHOCOLATE.
        /// </summary>
        public static FactoryMaterial GetCoolingResult(FactoryConstants.eFactoryMaterials materialToCool) {

            FactoryMaterial result = null;

            if (materialToCool == FactoryConstants.eFactoryMaterials.HOT_MOLDED_REGULAR_CHOCLATE) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.COOL_MOLDED_REGULAR_CHOCOLATE);
            }
            else if (materialToCool == FactoryConstants.eFactoryMaterials.HOT_MOLDED_CRISPY_CHOCOLATE) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.COOL_MOLDED_CRISPY_CHOCOLATE);
            }
            else if (materialToCool == FactoryConstants.eFactoryMaterials.HOT_MOLDED_NUTTY_CHOCOLATE) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.COOL_MOLDED_NUTTY_CHOCOLATE);
            }
            else {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.JUNK);
            }
            

            return result;

        }

        /// <summary>
        /// Demolding works only on cooled molds, so a hot-molded input that skipped the cooling
        /// stage yields JUNK rather than a bar.
        /// </summary>
        public static FactoryMaterial GetDeMoldingResult(FactoryConstants.eFactoryMaterials materialToDeMold) {

            FactoryMaterial result = null;

            if (materialToDeMold == FactoryConstants.eFactoryMaterials.COOL_MOLDED_REGULAR_CHOCOLATE) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.DEMOLDED_REGULAR_CHOCOLATE_BAR);
            }
            else if (materialToDeMold == FactoryConstants.eFactoryMaterials.COOL_MOLDED_CRISPY_CHOCOLATE) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.DEMOLDED_CRISPY_CHOCOLATE_BAR);
            }
            else if (materialToDeMold == FactoryConstants.eFactoryMaterials.COOL_MOLDED_NUTTY_CHOCOLATE) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.DEMOLDED_NUTTY_CHOCOLATE_BAR);
            }
            else {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.JUNK);
            }


            return result;

        }

        /// <summary>
        /// Packaging wraps a demolded bar of the same line; wrapped or boxed bars fed back in
        /// become JUNK.
        /// </summary>
        public static FactoryMaterial GetPackagingResult(FactoryConstants.eFactoryMaterials materialToPackage) {

            FactoryMaterial result = null;

            if (materialToPackage == FactoryConstants.eFactoryMaterials.DEMOLDED_REGULAR_CHOCOLATE_BAR) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.WRAPPED_REGULAR_CHOCOLATE_BAR);
            }
            else if (materialToPackage == FactoryConstants.eFactoryMaterials.DEMOLDED_CRISPY_CHOCOLATE_BAR) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.WRAPPED_CRISPY_CHOCOLATE_BAR);
            }
            else if (materialToPackage == FactoryConstants.eFactoryMaterials.DEMOLDED_NUTTY_CHOCOLATE_BAR) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.WRAPPED_NUTTY_CHOCOLATE_BAR);
            }
            else {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.JUNK);
            }

            return result;

        }

        /// <summary>
        /// Boxing is the last stage: it takes a wrapped bar and gives the matching boxed bars type,
        /// and none of these methods accepts a boxed type as input.
        /// </summary>
        public static FactoryMaterial GetBoxingResult(FactoryConstants.eFactoryMaterials materialToBox) {

            FactoryMaterial result = null;

            if (materialToBox == FactoryConstants.eFactoryMaterials.WRAPPED_REGULAR_CHOCOLATE_BAR) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.BOXED_REGULAR_CHOCOLATE_BARS);
            }
            else if (materialToBox == FactoryConstants.eFactoryMaterials.WRAPPED_CRISPY_CHOCOLATE_BAR) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.BOXED_CRISPY_CHOCOLATE_BARS);
            }
            else if (materialToBox == FactoryConstants.eFactoryMaterials.WRAPPED_NUTTY_CHOCOLATE_BAR) {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.BOXED_NUTTY_CHOCOLATE_BARS);
            }
            else {
                result = FactoryResourcePool.Instance.GetFactoryMaterial(FactoryConstants.eFactoryMaterials.JUNK);
            }


            return result;

        }

    }

}

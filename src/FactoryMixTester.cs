/*
 * Runs one mix check on start: it feeds cocoa, granulated sugar and milk ingredients to
 * FactoryActions.GetMixResult and logs a green PASSED if mixed chocolate comes back, otherwise a
 * red FAILED naming the type received or NULL.
 */
using System.Collections.Generic;
using UnityEngine;
using Galtefen.Factory;

public class FactoryMixTester : MonoBehaviour {

    void Start() {
        RunTest();
    }

    // ---------------------------------------------------------------------

    private void RunTest() {

        List<FactoryConstants.eFactoryMaterials> testIngredients = new List<FactoryConstants.eFactoryMaterials>();
        FactoryMaterial result = null;

        // Test mixed chocolate
        Debug.Log("Testing Mixed Chocolate:");
        testIngredients.Clear();
        testIngredients.Add(FactoryConstants.eFactoryMaterials.COCOA);
        testIngredients.Add(FactoryConstants.eFactoryMaterials.GRANULATED_SUGAR);
        testIngredients.Add(FactoryConstants.eFactoryMaterials.MILK_INGREDIENTS);
        result = FactoryActions.GetMixResult(testIngredients);
        // Checking for null first makes a missing result log FAILED instead of throwing.
        if (result != null && result.MaterialType == FactoryConstants.eFactoryMaterials.MIXED_CHOCOLATE) { Debug.Log("<color=green>PASSED</color>"); }
        else { Debug.Log("<color=red>FAILED. Got '" + ((result == null) ? "NULL" : result.MaterialType.ToString()) + "'</color>"); }

    }

}

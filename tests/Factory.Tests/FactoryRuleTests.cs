/*
 * Tests for the factory's fixed rules, run in the sandbox scene that FactoryPlayTest's constructor
 * loads. The mapping tests call FactoryActions directly with enum values and compare only the
 * returned material's type. The machine test places a stage machine with a conveyor east of it,
 * feeds one input by hand with TakeMaterial, and polls that conveyor through Until and Info. The
 * footprint and refusal tests read Plant's counters after each build. The pool test compares
 * fallback lookups by reference and counts the engine errors they log.
 */
using System;
using System.Collections.Generic;
using Galtefen.Factory;
using UnityEngine;
using Xunit;
using static Galtefen.Factory.FactoryConstants;
using static Galtefen.Factory.FactoryConstants.eFactoryMaterials;

namespace Factory.Tests
{
    /// <summary>
    /// Rules the factory rests on: FactoryActions' stages, the footprint, build refusals and the
    /// resource pool's fallbacks.
    /// </summary>
    public class FactoryRuleTests : FactoryPlayTest
    {
        [Fact]
        public void EachStageMapsItsThreeBarsAndTurnsAnythingElseIntoJunk()
        {
            // Each row pairs a stage function with inputs and the type each must produce. The
            // first three inputs are the stage's valid inputs. The rest are types that must come
            // out as JUNK: another stage's input or output, or the stage's own output, such as
            // TOASTED_RICE for heating.
            var stages = new (Func<eFactoryMaterials, FactoryMaterial> stage, eFactoryMaterials[] from, eFactoryMaterials[] to)[]
            {
                (FactoryActions.GetHeatingResult, new[] { MIXED_CHOCOLATE, RICE, NUTS, COCOA, TOASTED_RICE }, new[] { MOLTEN_REGULAR_CHOCOLATE, TOASTED_RICE, TOASTED_NUTS, JUNK, JUNK }),
                (FactoryActions.GetMoldingResult, new[] { MOLTEN_REGULAR_CHOCOLATE, MOLTEN_CRISPY_CHOCOLATE, MOLTEN_NUTTY_CHOCOLATE, MIXED_CHOCOLATE }, new[] { HOT_MOLDED_REGULAR_CHOCLATE, HOT_MOLDED_CRISPY_CHOCOLATE, HOT_MOLDED_NUTTY_CHOCOLATE, JUNK }),
                (FactoryActions.GetCoolingResult, new[] { HOT_MOLDED_REGULAR_CHOCLATE, HOT_MOLDED_CRISPY_CHOCOLATE, HOT_MOLDED_NUTTY_CHOCOLATE, MOLTEN_REGULAR_CHOCOLATE }, new[] { COOL_MOLDED_REGULAR_CHOCOLATE, COOL_MOLDED_CRISPY_CHOCOLATE, COOL_MOLDED_NUTTY_CHOCOLATE, JUNK }),
                (FactoryActions.GetDeMoldingResult, new[] { COOL_MOLDED_REGULAR_CHOCOLATE, COOL_MOLDED_CRISPY_CHOCOLATE, COOL_MOLDED_NUTTY_CHOCOLATE, HOT_MOLDED_NUTTY_CHOCOLATE }, new[] { DEMOLDED_REGULAR_CHOCOLATE_BAR, DEMOLDED_CRISPY_CHOCOLATE_BAR, DEMOLDED_NUTTY_CHOCOLATE_BAR, JUNK }),
                (FactoryActions.GetPackagingResult, new[] { DEMOLDED_REGULAR_CHOCOLATE_BAR, DEMOLDED_CRISPY_CHOCOLATE_BAR, DEMOLDED_NUTTY_CHOCOLATE_BAR, COOL_MOLDED_CRISPY_CHOCOLATE }, new[] { WRAPPED_REGULAR_CHOCOLATE_BAR, WRAPPED_CRISPY_CHOCOLATE_BAR, WRAPPED_NUTTY_CHOCOLATE_BAR, JUNK }),
                (FactoryActions.GetBoxingResult, new[] { WRAPPED_REGULAR_CHOCOLATE_BAR, WRAPPED_CRISPY_CHOCOLATE_BAR, WRAPPED_NUTTY_CHOCOLATE_BAR, BOXED_REGULAR_CHOCOLATE_BARS }, new[] { BOXED_REGULAR_CHOCOLATE_BARS, BOXED_CRISPY_CHOCOLATE_BARS, BOXED_NUTTY_CHOCOLATE_BARS, JUNK }),
            };
            foreach (var (stage, from, to) in stages)
            {
                for (int i = 0; i < from.Length; i++)
                {
                    // The from and to arrays are read in step by index, so each pair in a row must
                    // have the same length.
                    Assert.Equal(to[i], stage(from[i]).MaterialType);
                }
            }
        }

        /// <summary>
        /// Each row gives the expected result first and the ingredients after it, and params lets
        /// rows carry two or three ingredients. The crispy and nutty rows put the molten chocolate
        /// in different positions. The JUNK rows are the mixed-chocolate recipe without milk, and
        /// molten chocolate with untoasted rice.
        /// </summary>
        [Theory]
        [InlineData(MIXED_CHOCOLATE, MILK_INGREDIENTS, GRANULATED_SUGAR, COCOA)]
        [InlineData(MOLTEN_CRISPY_CHOCOLATE, TOASTED_RICE, MOLTEN_REGULAR_CHOCOLATE)]
        [InlineData(MOLTEN_NUTTY_CHOCOLATE, MOLTEN_REGULAR_CHOCOLATE, TOASTED_NUTS)]
        [InlineData(JUNK, COCOA, GRANULATED_SUGAR)]
        [InlineData(JUNK, MOLTEN_REGULAR_CHOCOLATE, RICE)]
        public void MixingFollowsTheRecipesInAnyOrder(eFactoryMaterials result, params eFactoryMaterials[] ingredients)
        {
            Assert.Equal(result, FactoryActions.GetMixResult(new List<eFactoryMaterials>(ingredients)).MaterialType);
        }

        /// <summary>
        /// The molder's case runs through the player in ProductionTests.
        /// </summary>
        [Theory]
        [InlineData(eFactoryMachines.HEATER)]
        [InlineData(eFactoryMachines.COOLER)]
        [InlineData(eFactoryMachines.DEMOLDER)]
        [InlineData(eFactoryMachines.PACKAGER)]
        [InlineData(eFactoryMachines.BOXER)]
        public void EachStageMachinePassesAWrongInputOnAsJunkAndCountsIt(eFactoryMachines type)
        {
            // The conveyor at 51,50, east of the machine, receives its output, so that conveyor's
            // information string shows the result type.
            Place(50, 50, type, eFactoryMachines.CONVEYOR);
            MachineBase machine = At<MachineBase>(50, 50);
            machine.PowerOnMachine();
            // The test relies on boxed nutty bars being a wrong input for every listed machine
            // type. The source tile 49,50 is the machine's west neighbour.
            machine.TakeMaterial(Mat(BOXED_NUTTY_CHOCOLATE_BARS), 49, 50);
            // Until makes up to 45 polls (1.5 × 30), each after a 0.04 s wait.
            Assert.True(Until(() => Info(51, 50).Contains("Current Material: JUNK"), 1.5f));
            // The single junk result raises the waste count by exactly one.
            Assert.Equal(1, Plant.GetWasteCount());
        }

        [Fact]
        public void FootprintCountsEveryTileOfTheBoundingBox()
        {
            Place(50, 50, eFactoryMachines.CONVEYOR);
            // A single conveyor gives a 1×1 bounding box.
            Assert.Equal(1, Plant.CalculateFootprint());
            Place(51, 50, eFactoryMachines.CONVEYOR, eFactoryMachines.CONVEYOR);
            // Conveyors at 51,50 and 52,50 stretch the box to x 50..52, which is 3×1.
            Assert.Equal(3, Plant.CalculateFootprint());
            Place(52, 51, eFactoryMachines.HOPPER);
            // A hopper at 52,51 makes the box 3×2 = 6, even though only 4 tiles hold machines.
            // Tiles 50,51 and 51,51 are empty but still counted.
            Assert.Equal(6, Plant.CalculateFootprint());
            Assert.Equal(4, Plant.CountNumberOfMachines());
        }

        [Fact]
        public void BuildingIsRefusedOnAnOccupiedTileAndForAnUnlistedType()
        {
            // The first build on a free tile answers true. A second build on the same tile answers
            // false and leaves the hopper in place.
            Assert.True(Plant.BuildMachineAtLocation(50, 50, eFactoryMachines.HOPPER));
            Assert.False(Plant.BuildMachineAtLocation(50, 50, eFactoryMachines.MIXER));
            Assert.Equal(eFactoryMachines.HOPPER, At(50, 50).MachineType);
            // NONE is refused as well and leaves 51,50 empty, so only the one hopper is counted.
            Assert.False(Plant.BuildMachineAtLocation(51, 50, eFactoryMachines.NONE));
            Assert.Null(At(51, 50));
            Assert.Equal(1, Plant.CountNumberOfMachines());
        }

        [Fact]
        public void OutOfRangeResourceRequestsFallBackToTheFirstEntry()
        {
            FactoryResourcePool pool = FactoryResourcePool.Instance;
            // Each request below uses a value outside its enum's named members: 99 and -1 for
            // materials, 15 for machines, 6 for light colours and 9 for response codes. Each must
            // return the same object as JUNK, NONE, RED_OFF and UNDEFINED respectively.
            Assert.Equal(JUNK, pool.GetFactoryMaterial((eFactoryMaterials)99).MaterialType);
            Assert.Same(pool.GetFactoryMaterialMaterial(JUNK), pool.GetFactoryMaterialMaterial((eFactoryMaterials)(-1)));
            Assert.Same(pool.GetFactoryMachineData(eFactoryMachines.NONE), pool.GetFactoryMachineData((eFactoryMachines)15));
            Assert.Same(pool.GetStatusLightMaterial(eLightColors.RED_OFF), pool.GetStatusLightMaterial((eLightColors)6));
            Assert.Same(pool.GetErrorFlagMaterial(eMachineResponseCode.UNDEFINED), pool.GetErrorFlagMaterial((eMachineResponseCode)9));
            // There are five out-of-range requests, and the test expects each to log exactly one
            // engine error.
            Assert.Equal(5, Engine.ErrorCount);
        }
    }
}

/*
 * Builds a source, a conveyor and a sink through the factory's own build call in the sandbox
 * scene, then follows material from one to the next. It checks the concrete component for each
 * built type, and after 1.1 s the output effect and the conveyor's material. After another 1.5 s
 * it checks the consumer's log line in the player output, with no waste and no engine errors.
 */
using Galtefen.Factory;
using GameFactory = Galtefen.Factory.Factory;
using UnityEngine;
using Xunit;
using static Galtefen.Factory.FactoryConstants;

namespace Factory.Tests
{
    /// <summary>
    /// The source and sink machines that only Factory builds by type.
    /// </summary>
    public class OctopusTests : PlayerTest
    {
        [Fact]
        public void OctopusFeedsABeltThatAConsumerEats()
        {
            Run("scene 3", "wait 0.1");
            // Octopus south output -> conveyor -> consumer's west input.
            Assert.True(GameFactory.Instance.BuildMachineAtLocation(50, 50, eFactoryMachines.OCTOPUSMACHINE));
            Assert.True(GameFactory.Instance.BuildMachineAtLocation(50, 49, eFactoryMachines.CONVEYOR));
            Assert.True(GameFactory.Instance.BuildMachineAtLocation(51, 49, eFactoryMachines.MATERIALCONSUMER));
            // Building by type leaves the tile answering the concrete machine class.
            Assert.IsType<OctopusMachine>(GameFactory.Instance.GetFactoryMachineAtTile(50, 50));
            Assert.IsType<MaterialConsumer>(GameFactory.Instance.GetFactoryMachineAtTile(51, 49));
            Run("wait 1.1");
            Assert.NotEmpty(Object.FindObjectsOfType<OutputEffect>());
            // By 1.1 s the source has pushed COCOA onto the belt below it.
            Assert.Contains("Current Material: COCOA", GameFactory.Instance.GetFactoryMachineAtTile(50, 49).GetInformationString());
            Run("wait 1.5");
            Assert.Contains("ate the material at the end of he line", Output.ToString());
            Assert.Equal(0, GameFactory.Instance.GetWasteCount());
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}

/*
 * Checks machine status lights and the error flag by reading the name of their renderer's shared
 * material and the flag's scale as frames run. A light's material name carries both its colour and
 * its on or off phase, so blinking shows as the name changing between samples taken at set times.
 * The flag test steps single frames with Engine.RunFrame to land on exact Time.time values.
 */
using Galtefen.Factory;
using GameFactory = Galtefen.Factory.Factory;
using UnityEngine;
using Xunit;

namespace Factory.Tests
{
    /// <summary>
    /// The status light on each machine and the error flag over a machine.
    /// </summary>
    public class StatusLightTests : PlayerTest
    {
        /// <summary>
        /// Finds the machine object on the tile, then its StatusLight child, and returns that
        /// renderer's material name.
        /// </summary>
        private static string light(int x, int y)
        {
            return GameFactory.Instance.GetFactoryMachineAtTile(x, y).transform.Find("StatusLight").GetComponent<MeshRenderer>().sharedMaterial.name;
        }

        /// <summary>
        /// The pulse follows Time.time, so frames run until it reaches the given time.
        /// </summary>
        internal static void runUntil(float time)
        {
            // The 1 ms margin absorbs float drift: fifteen 1/30 s steps should reach 0.5 but may
            // sum just under it, and the loop still stops once time passes 0.499.
            while (Time.time < time - 0.001f)
            {
                Engine.RunFrame(1f / 30f);
            }
        }

        [Fact]
        public void LightsShowTheStatusColourAndBlinkWhenWaiting()
        {
            Run("scene 3", "wait 0.1");
            GameFactory.Instance.BuildMachineAtLocation(50, 50, FactoryConstants.eFactoryMachines.HOPPER);
            GameFactory.Instance.BuildMachineAtLocation(60, 60, FactoryConstants.eFactoryMachines.CONVEYOR);
            // A new machine is powered off and shows the green-off light before any status change.
            Assert.Equal("MachineStatusGreen_Off", light(50, 50));
            // A lone conveyor waits: yellow, flipping once a second.
            Run("wait 0.5");
            // Counting from the 0.1 s scene wait, samples fall at about 0.6 s (on), 1.2 s (off)
            // and 2.2 s (on), matching a one-second flip.
            Assert.Equal("MachineStatusYellow_On", light(60, 60));
            Run("wait 0.6");
            Assert.Equal("MachineStatusYellow_Off", light(60, 60));
            Run("wait 1");
            Assert.Equal("MachineStatusYellow_On", light(60, 60));

            MachineBase hopper = GameFactory.Instance.GetFactoryMachineAtTile(50, 50).GetComponent<MachineBase>();
            hopper.PowerOnMachine();
            Run("wait 0.1");
            // Powered on, the light is steady green: it is still on 1.5 s later.
            Assert.Equal("MachineStatusGreen_On", light(50, 50));
            Run("wait 1.5");
            Assert.Equal("MachineStatusGreen_On", light(50, 50));
            hopper.PowerOffMachine();
            Run("wait 0.1");
            Assert.Equal("MachineStatusGreen_Off", light(50, 50));
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void JammedLightBlinksRedFourTimesFaster()
        {
            Run("scene 3", "wait 0.1");
            // A bare lamp with a renderer tests StatusLight apart from any machine.
            GameObject lamp = new GameObject("StatusLight");
            lamp.AddComponent<MeshRenderer>();
            StatusLight status = lamp.AddComponent<StatusLight>();
            status.ChangeToStatus(FactoryConstants.eMachineStatus.JAMMED);
            // Samples 0.2 s apart alternate between red on and red off.
            Run("wait 0.2");
            Assert.Equal("MachineStatusRed_On", lamp.GetComponent<MeshRenderer>().sharedMaterial.name);
            Run("wait 0.2");
            Assert.Equal("MachineStatusRed_Off", lamp.GetComponent<MeshRenderer>().sharedMaterial.name);
            Run("wait 0.2");
            Assert.Equal("MachineStatusRed_On", lamp.GetComponent<MeshRenderer>().sharedMaterial.name);
        }

        [Fact]
        public void ErrorFlagPulsesBetweenOnceAndTwiceItsScaleAndShowsItsCode()
        {
            Run("scene 3");
            // The flag prefab is loaded from Resources and instantiated like any other object.
            ErrorFlag flag = Object.Instantiate(Resources.Load("UI/ErrorFlag") as GameObject).GetComponent<ErrorFlag>();
            GameObject mesh = flag.transform.Find("FlagMesh").gameObject;
            // As a machine does: the new flag is hidden, then shown with a code.
            flag.HideFlag();
            Assert.False(mesh.activeSelf);
            flag.ShowFlag(FactoryConstants.eMachineResponseCode.MATERIAL_COLLISION);
            Assert.True(mesh.activeSelf);
            Assert.Equal("Err_MaterialCollision", mesh.GetComponent<MeshRenderer>().sharedMaterial.name);
            // The pulse peaks at scale 2 at 0.5 s, passes 1.5 at 0.75 s and is back at 1 at 1 s;
            // the midpoint is checked to one decimal place, the ends to two.
            runUntil(0.5f);
            Assert.Equal(2f, flag.transform.localScale.x, 2);
            runUntil(0.75f);
            Assert.Equal(1.5f, flag.transform.localScale.y, 1);
            runUntil(1f);
            Assert.Equal(1f, flag.transform.localScale.z, 2);
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}

using System;
using System.Linq;
using Galtefen.Factory;
using UnityEngine;
using Object = UnityEngine.Object;
using static Galtefen.Factory.FactoryConstants;

namespace Factory.Tests
{
    /// <summary>
    /// A sandbox (scene 3) driven through the player, with short ways to reach the factory's
    /// machines and the UI objects the scene builds.
    /// </summary>
    public abstract class FactoryPlayTest : PlayerTest
    {
        protected FactoryPlayTest()
        {
            Run("scene 3", "wait 0.1");
        }

        protected static Galtefen.Factory.Factory Plant
        {
            get { return Galtefen.Factory.Factory.Instance; }
        }

        protected static FactoryMachine At(int x, int y)
        {
            return Plant.GetFactoryMachineAtTile(x, y);
        }

        protected static T At<T>(int x, int y) where T : Component
        {
            return At(x, y).GetComponent<T>();
        }

        protected static string Info(int x, int y)
        {
            return At(x, y).GetInformationString();
        }

        protected static FactoryMaterial Mat(eFactoryMaterials type)
        {
            return FactoryResourcePool.Instance.GetFactoryMaterial(type);
        }

        /// <summary>
        /// Places machines from tile x,y eastwards through the game's own build call (NONE leaves
        /// a gap).
        /// </summary>
        protected static void Place(int x, int y, params eFactoryMachines[] row)
        {
            for (int i = 0; i < row.Length; i++)
            {
                if (row[i] != eFactoryMachines.NONE)
                {
                    Plant.BuildMachineAtLocation(x + i, y, row[i]);
                }
            }
        }

        /// <summary>
        /// Brings the camera straight over tile x,y, then clicks it.
        /// </summary>
        protected void Click(int x, int y)
        {
            CameraRig.Instance.transform.position = new Vector3(x, 0f, y + 4f);
            Run("click " + x + " " + y);
        }

        /// <summary>
        /// Brings the camera straight over tile x,y with the mouse in the middle of the screen.
        /// </summary>
        protected void Hover(int x, int y)
        {
            CameraRig.Instance.transform.position = new Vector3(x, 0f, y + 4f);
            Run("mouse 960 540", "wait 0.1");
        }

        /// <summary>
        /// What a player does: steps the build selection to the type, then clicks the tile with
        /// the build tool.
        /// </summary>
        protected void Build(int x, int y, eFactoryMachines type)
        {
            Run("key Alpha1");
            while (MouseTools.Instance.GetDataForSelectedMachineToBuild() != type)
            {
                Run("press GameUIManager GetNextMachine");
            }
            Click(x, y);
        }

        /// <summary>
        /// Selects the machine at x,y with the select tool.
        /// </summary>
        protected void Select(int x, int y)
        {
            Run("key Alpha2");
            Click(x, y);
        }

        /// <summary>
        /// Selects the machine at x,y and presses its power button.
        /// </summary>
        protected void Toggle(int x, int y)
        {
            Select(x, y);
            Run("press GameUIManager ToggleSelectedMachinePower");
        }

        /// <summary>
        /// Runs frames until done() holds or the seconds pass; answers done().
        /// </summary>
        protected bool Until(Func<bool> done, float seconds)
        {
            for (int i = 0; i < seconds * 30f && !done(); i++)
            {
                Run("wait 0.04");
            }
            return done();
        }

        protected static WasteUnit[] WasteUnits()
        {
            return Object.FindObjectsOfType<WasteUnit>();
        }
    }
}

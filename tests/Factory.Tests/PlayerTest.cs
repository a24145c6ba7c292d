using System;
using System.IO;
using System.Linq;
using FactoryPlayer;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// The stand-in is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Factory.Tests
{
    /// <summary>
    /// Each test starts from a freshly reset engine and drives the game through the player, as a
    /// user would. Everything the game and the player write lands in Output.
    /// </summary>
    public abstract class PlayerTest : IDisposable
    {
        private readonly TextWriter consoleOut = Console.Out;
        protected readonly StringWriter Output = new StringWriter();
        protected readonly Player Player;

        protected PlayerTest()
        {
            Console.SetOut(Output);
            Engine.Reset();
            Player = new Player(Output);
        }

        /// <summary>
        /// Runs each typed command in turn.
        /// </summary>
        protected void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                Player.Run(line);
            }
        }

        /// <summary>
        /// A scene object below an active root, active or not (path "Root/Child/...").
        /// </summary>
        protected static GameObject Obj(string path)
        {
            string[] parts = path.Split('/', 2);
            Transform root = Object.FindObjectsOfType<Transform>().First(t => t.parent == null && t.name == parts[0]);
            return (parts.Length > 1 ? root.Find(parts[1]) : root).gameObject;
        }

        protected static string Text(string path)
        {
            return Obj(path).GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        public void Dispose()
        {
            Console.SetOut(consoleOut);
        }
    }
}

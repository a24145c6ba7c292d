using System;
using System.IO;
using FactoryPlayer;
using UnityEngine;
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

        public void Dispose()
        {
            Console.SetOut(consoleOut);
        }
    }
}

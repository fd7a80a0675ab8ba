using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A player at the start: the example's own session (its scene, engine loop and commands),
    /// with what it prints kept for the assertions. Errors the game logs fail the test.
    /// </summary>
    internal class Player
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly Session Session;
        public readonly List<string> Errors = new List<string>();

        public Player()
        {
            Application.logMessageReceived += (text, stack, type) =>
            {
                if (type == LogType.Exception || type == LogType.Error) Errors.Add(text);
            };
            Session = new Session(Output);
        }

        public void Do(params string[] commands)
        {
            foreach (var command in commands) Session.Execute(command);
        }

        public void Wait(float seconds)
        {
            Session.Run(seconds);
        }

        public string Screen
        {
            get { return Session.Describe(false)[0]; }
        }

        /// <summary>From a new start to the level map, through the policy and the first-run tutorial.</summary>
        public static Player AtLevelMap()
        {
            var player = new Player();
            player.Wait(3.2f);
            Assert.Equal("screen: PolicyFrame", player.Screen);
            player.Do("click PolicyFrame/AcceptButton");
            Assert.Equal("screen: TutorFrame", player.Screen);
            player.Do("click TutorFrame/NextButton");
            Assert.Equal("screen: LevelsFrame", player.Screen);
            return player;
        }

        public void NoErrors()
        {
            Assert.Empty(Errors);
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace Game.Tests
{
    /// <summary>
    /// Runs a test body in a fresh copy of the game, its stand-ins and the start, so that every
    /// static (the engine's objects, the game's singletons and caches) begins anew, as in a new
    /// process; the player's progress lives in a fresh prefs file, or in the folder given, so that
    /// a second run on the same folder is a restart.
    /// </summary>
    internal static class Isolated
    {
        private static readonly string[] Fresh = { "Assembly-CSharp", "Example", "Game.Tests" };

        public static void Run(Type type, string method, string prefs = null)
        {
            string dir = AppContext.BaseDirectory;
            prefs = prefs ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(prefs);
            Environment.SetEnvironmentVariable("GAME_PREFS_FILE", Path.Combine(prefs, "prefs.json"));
            Environment.SetEnvironmentVariable("GAME_CLOUD_FILE", Path.Combine(prefs, "cloud.dat"));
            var context = new GameContext(dir);
            try
            {
                Assembly tests = context.LoadFromAssemblyPath(Path.Combine(dir, "Game.Tests.dll"));
                tests.GetType(type.FullName).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                context.Unload();
            }
        }

        private class GameContext : AssemblyLoadContext
        {
            private readonly string _dir;

            public GameContext(string dir) : base(true)
            {
                _dir = dir;
            }

            protected override Assembly Load(AssemblyName name)
            {
                return Array.IndexOf(Fresh, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(_dir, name.Name + ".dll")) : null;
            }
        }
    }
}

using System;
using System.IO;

namespace Game.Tests
{
    /// <summary>
    /// What the stand-ins print to the console while a body runs: the ads shown, the analytics
    /// events and the store's answers (the game's own Debug.Log lines too).
    /// </summary>
    internal static class Printed
    {
        public static void Run(Action<StringWriter> body)
        {
            var printed = new StringWriter();
            var console = Console.Out;
            // Firebase's readiness callback prints from a pool thread.
            Console.SetOut(TextWriter.Synchronized(printed));
            try
            {
                body(printed);
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}

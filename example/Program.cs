using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Example
{
    /// <summary>
    /// The start: builds the scene, runs the engine loop and reads one command a line from
    /// standard input. When the input ends, the game quits as a player closing it would.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var session = new Session(Console.Out);
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            while (!session.IsQuit)
            {
                string line;
                if (lines.TryTake(out line))
                    session.Execute(line);
                else if (lines.IsCompleted)
                    session.Execute("quit");
                else
                    session.Frame();
            }
        }
    }
}

// The engine's part of the example: starts the game, runs its frames in real time and reads a
// person's typed commands between frames (README lists them).
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var person = new Person();
            person.Start();
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.Add("quit");
            }) { IsBackground = true }.Start();

            while (true)
            {
                person.Frame();
                Console.Write(person.TakeErrors());
                if (!lines.TryTake(out string command, 1000 / 60))
                {
                    continue;
                }
                if (command.Trim() == "quit")
                {
                    break;
                }
                try
                {
                    Console.Write(person.Run(command));
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
        }
    }
}

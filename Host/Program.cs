using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Starts the program as the engine would (boot scene, then the player loop) and takes a player's
    /// typed commands from standard input; the options are Boot.Start's (--editor plays the editor), and
    /// --kit builds the multiplayer kit's example instead.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Engine.FrameMilliseconds = 20;
            if (Array.IndexOf(args, "--kit") >= 0) KitBuilder.Start(); else Boot.Start(args);
            Engine.Run(1f);
            Console.Write(Commands.Screen());

            var lines = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            while (!Application.HasQuit)
            {
                if (lines.TryTake(out string line))
                {
                    try
                    {
                        if (!Commands.Run(line)) break;
                        Console.Write(Commands.Screen());
                    }
                    catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
                }
                // The end of the input quits as the quit command does.
                else if (lines.IsCompleted) { Commands.Run("quit"); break; }
                else Engine.Step();
            }
            return 0;
        }
    }
}

// Starts the ad server stand-in on the port given (8089 when none) until the process is ended.
using System;
using System.Threading;

int port = new AdServer().Start(args.Length > 0 ? int.Parse(args[0]) : 8089);
Console.WriteLine("adserver: listening on 127.0.0.1:" + port);
Thread.Sleep(Timeout.Infinite);

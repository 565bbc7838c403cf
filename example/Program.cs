// Connects to the Socket.IO server at args[0], sends two events and prints what comes back.
using System;
using System.Threading;
using SocketIOForUnity;

var plugin = new SocketIOPlugin();
plugin.Connect(args[0]);
plugin._reciveSocketEvn = (name, data) => Console.WriteLine(name + ": " + data);
plugin.HandleReciveWithNameEvent("hello");
plugin.HandleReciveWithNameEvent("score", data => Console.WriteLine("score: " + data));
plugin.SendData("hello", "world");
plugin.SendData("score", 42);
Thread.Sleep(2000);
plugin.Close();

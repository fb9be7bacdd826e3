// The start: builds the scene, runs frames at about 60 a second and applies one typed line a frame.
// The first argument, if any, names the PlayerPrefs file (one a phone).
using System.Diagnostics;
using UnityEngine;

if (args.Length > 0) PlayerPrefs.path = args[0];
Scene.Build();
var next = Task.Run(Console.ReadLine);
var clock = Stopwatch.StartNew();
var last = clock.Elapsed;
while (true)
{
	if (next.IsCompleted)
	{
		if (next.Result == null || next.Result.Trim() == "quit") break;
		Host.Try(next.Result);
		next = Task.Run(Console.ReadLine);
	}
	Thread.Sleep(15);
	Host.Frame((float)(clock.Elapsed - last).TotalSeconds);
	last = clock.Elapsed;
}
Engine.Quit();

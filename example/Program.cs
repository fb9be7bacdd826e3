// The start: builds the scene, runs frames at about 60 a second and applies one typed line a frame.
// The first argument, if any, names the PlayerPrefs file (one a phone).
using System.Collections.Concurrent;
using System.Diagnostics;
using UnityEngine;

if (args.Length > 0) PlayerPrefs.path = args[0];
Scene.Build();
var lines = new BlockingCollection<string>();
new Thread(() =>
{
	for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
	lines.Add("quit");
}) { IsBackground = true }.Start();
var clock = Stopwatch.StartNew();
var last = clock.Elapsed;
while (true)
{
	if (lines.TryTake(out var line))
	{
		if (line.Trim() == "quit") break;
		Host.Try(line);
	}
	Thread.Sleep(15);
	Host.Frame((float)(clock.Elapsed - last).TotalSeconds);
	last = clock.Elapsed;
}
Engine.Quit();

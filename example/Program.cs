// The start: does Unity's part for the game's scripts. It starts the prefs server stand-in, loads
// scene 0, then reads commands, one a line; each runs frames of 1/32 s:
//   click X Y | key NAME | mousedown OBJECT | look | load SCENE | wait SECONDS
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

const float frame = 1 / 32f;
void Run() { Host.Frame(frame); Thread.Sleep(31); }
float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

Scenes.PrefsUrl = PrefsServer.Start();
Host.Scenes = Scenes.Build;
Host.Load("0");
Run();
string line;
while (!Host.Quit && (line = Console.ReadLine()) != null)
{
	string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (a.Length == 0) continue;
	Console.WriteLine("> " + line);
	switch (a[0])
	{
		case "click": Host.Click(Number(a[1]), Number(a[2])); break;
		case "key": Host.Key(Enum.Parse<KeyCode>(a[1], true)); break;
		case "mousedown": Host.MouseDown(string.Join(" ", a[1..])); break;
		case "load": Application.LoadLevel(string.Join(" ", a[1..])); break;
		case "look": break;
		case "wait":
			for (float t = 0; t < Number(a[1]); t += frame) Run();
			continue;
		default: Console.WriteLine("commands: click X Y | key NAME | mousedown OBJECT | look | load SCENE | wait SECONDS"); continue;
	}
	Run();
	if (a[0] == "look") Host.Drawn.ForEach(d => Console.WriteLine("  " + d));
}

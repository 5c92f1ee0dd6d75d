// The host's part (stand-in for Unity's player): it creates what the first scene holds, a
// GameObject with the game's start class Control, and runs the engine's frame loop. Commands,
// one a line, come from standard input or from the file named as the first argument.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		new GameObject("Control").AddComponent<Control>();
		string line;
		while (!Host.Quit && (line = input.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', 2);
			string arg = w.Length > 1 ? w[1] : string.Empty;
			float[] n = Numbers(arg);
			switch (w[0])
			{
				case "wait": Run(n.Length > 0 ? (int)n[0] : 1); break;
				case "click": InputDriver.Press(n[0], n[1]); InputDriver.Release(n[0], n[1]); Settle(); break;
				case "press": InputDriver.Press(n[0], n[1]); Settle(); break;
				case "release": InputDriver.Release(n[0], n[1]); Settle(); break;
				case "drag": InputDriver.Drag(n[0], n[1], n[2], n[3]); Settle(); break;
				case "key": InputDriver.Key(arg); Settle(); break;
				case "type": InputDriver.Type(arg); Settle(); break;
				case "screen": foreach (string s in GUIRecorder.Lines) Console.WriteLine(s); break;
				case "quit": Host.Quit = true; break;
				case "": break;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}
		return 0;
	}

	static void Run(int frames)
	{
		for (int i = 0; i < frames && !Host.Quit; i++)
		{
			Host.RunFrame();
		}
	}

	// Runs frames until every queued input has been taken, then one more for the GUI to answer.
	static void Settle()
	{
		while (InputDriver.Pending > 0 && !Host.Quit)
		{
			Host.RunFrame();
		}
		Run(1);
	}

	static float[] Numbers(string arg)
	{
		string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] n = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]);
		}
		return n;
	}
}

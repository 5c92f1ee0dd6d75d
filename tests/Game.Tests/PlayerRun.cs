using System;
using System.Diagnostics;
using System.IO;

// Every run starts the game, which calls the update and game servers on 127.0.0.1; tests that start
// those servers must not overlap with the others.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Runs the Player (the host stand-in) in a fresh working folder, as a new player would, with the
// given commands, and returns what it printed.
public class PlayerRun
{
	public readonly string Folder;

	public PlayerRun()
	{
		Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Folder);
	}

	public string Play(params string[] commands)
	{
		string script = Path.Combine(Folder, "input.txt");
		File.WriteAllLines(script, commands);
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" \"" + script + "\"");
		info.WorkingDirectory = Folder;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		using (Process p = Process.Start(info))
		{
			string err = null;
			p.ErrorDataReceived += (s, e) => { if (e.Data != null) err += e.Data + "\n"; };
			p.BeginErrorReadLine();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output + err;
		}
	}
}

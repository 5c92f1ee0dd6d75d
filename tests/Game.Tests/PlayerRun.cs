using System;
using System.Collections.Generic;
using System.IO;

// Every run starts the game, which calls the update and game servers on 127.0.0.1; tests that start
// those servers must not overlap with the others.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A fresh working folder for the Player: a new player's phone storage.
public class PlayerRun
{
	internal static readonly List<string> made = new List<string>();

	public readonly string Folder;

	public PlayerRun()
	{
		Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Folder);
		made.Add(Folder);
	}
}

// The tests of a class that derives from this remove the folders they made when they are done.
public abstract class PlayerTests : IDisposable
{
	readonly int iMade = PlayerRun.made.Count;

	public void Dispose()
	{
		for (int i = iMade; i < PlayerRun.made.Count; i++)
		{
			Directory.Delete(PlayerRun.made[i], true);
		}
		PlayerRun.made.RemoveRange(iMade, PlayerRun.made.Count - iMade);
	}
}

using System;
using System.IO;

// Every run starts the game, which calls the update and game servers on 127.0.0.1; tests that start
// those servers must not overlap with the others.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A fresh working folder for the Player: a new player's phone storage.
public class PlayerRun
{
	public readonly string Folder;

	public PlayerRun()
	{
		Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Folder);
	}
}

using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep static state: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// A player's session through host/: the game started in a folder of its own, where its save file lands.
public sealed class GameRun : IDisposable {

	readonly string folder = Directory.CreateTempSubdirectory ().FullName;
	readonly string previousFolder = Directory.GetCurrentDirectory ();
	readonly TextWriter previousOut = Console.Out;
	readonly StringWriter output = new StringWriter ();

	public GameRun()
	{
		Directory.SetCurrentDirectory (folder);
		Console.SetOut (output);
		Start ();
	}

	// Boot, then the menu's first frames.
	public void Start()
	{
		Host.Start ();
		Run ("frames 30");
	}

	// Runs the commands and gives what they printed.
	public string Run(params string[] commands)
	{
		int from = output.GetStringBuilder ().Length;
		foreach (string command in commands)
		{
			Host.Run (command);
		}
		return output.ToString ().Substring (from);
	}

	public string Click(string handler, string arg = "")
	{
		return Run ("click UIManager LoadLevel." + handler + " " + arg);
	}

	public void Answer(bool yes)
	{
		Run ("click PopUpManager PopUpManager." + (yes ? "Yes" : "No"), "click PopUpManager PopUpManager.Hide");
	}

	public string PopUpTitle
	{
		get { return Get<Text> ("PopTitle").text; }
	}

	public PersistentData Data
	{
		get { return PersistentData.instance; }
	}

	public T Get<T>(string name)
	{
		return GameObject.Find (name).GetComponent<T> ();
	}

	public string State(string name)
	{
		return Get<Animator> (name).state;
	}

	public void Dispose()
	{
		Console.SetOut (previousOut);
		Directory.SetCurrentDirectory (previousFolder);
		Directory.Delete (folder, true);
	}
}

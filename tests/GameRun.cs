// Test helper: one run of the game as the start makes it, on the simulated clock.
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();

	/// <summary>Starts the game; with a Facebook user id a login signs that user in.</summary>
	public GameRun(string fbUser = null, string dataFile = null, bool start = true)
	{
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("FB_USER", fbUser);
		Environment.SetEnvironmentVariable("BACKEND_DATA", dataFile);
		Console.SetOut(output);
		if (start) Program.Start();
	}

	/// <summary>Started, scene 1 loaded with its topics and, with a user, signed in.</summary>
	public static GameRun SignedIn(string fbUser)
	{
		var run = new GameRun(fbUser);
		run.Wait(20);
		if (fbUser != null) {
			run.Do("FacebookManager.FBlogin");
			run.Wait(2);
		}
		return run;
	}

	/// <summary>The backend's data file as the build copies it.</summary>
	public static readonly string DataJson = Path.Combine(AppContext.BaseDirectory, "data.json");

	/// <summary>A changed copy of the backend's data file, in a temp file.</summary>
	public static string DataFile(Action<JsonNode> change)
	{
		JsonNode data = JsonNode.Parse(File.ReadAllText(DataJson));
		change(data);
		string file = Path.GetTempFileName();
		File.WriteAllText(file, data.ToJsonString());
		return file;
	}

	/// <summary>Runs a typed line of the start and gives what it printed.</summary>
	public string Do(string line)
	{
		int from = output.GetStringBuilder().Length;
		Commands.Run(line);
		return output.ToString().Substring(from);
	}

	public string Log => output.ToString();

	public string Screen => Commands.Screen();

	public void Wait(float seconds) => EngineHost.Run(seconds);

	public static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

	public void Dispose()
	{
		Backend.BackendServer.Stop();
		EngineHost.Reset();
		Environment.SetEnvironmentVariable("FB_USER", null);
		Environment.SetEnvironmentVariable("BACKEND_DATA", null);
		Console.SetOut(console);
	}
}

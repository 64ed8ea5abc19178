using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game in this process through the player, afresh for each test, with its own
/// PlayerPrefs file, and collects what it prints.
/// </summary>
public static class Game
{
	private static StringWriter _output;

	/// <summary>
	/// The title screen's rank request goes through this loopback port, where nothing listens unless
	/// a test starts the ranking server there.
	/// </summary>
	public static readonly int ProxyPort = FreePort();

	public static string DataPath = Player.SrcDir;

	static Game()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ProxyPort);
	}

	public static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public static void NewPrefs()
	{
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
	}

	public static void Start(params string[] args)
	{
		NewPrefs();
		Boot(args);
	}

	/// <summary>
	/// Starts with the PlayerPrefs already set. The scripts' and SDKs' statics are cleared, as in a
	/// new process.
	/// </summary>
	public static void Boot(params string[] args)
	{
		foreach (var type in new[] { typeof(GameManager), typeof(MainScript), typeof(LevelClearScript), typeof(IABAndroidManager), typeof(TapjoyPlugin), typeof(ChartBoostAndroid) })
		{
			foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!field.IsInitOnly && !field.IsLiteral) field.SetValue(null, null);
			}
		}
		Application.dataPath = DataPath;
		_output = new StringWriter();
		Console.SetOut(_output);
		Player.Start(args);
	}

	/// <summary>
	/// From the title screen through Loading to level 1's start panel.
	/// </summary>
	public static void Gameplay(params string[] args)
	{
		Start(args);
		Run("wait 0.1", "click btn_Play", "wait 1.2");
	}

	public static string Run(params string[] commands)
	{
		var from = _output.GetStringBuilder().Length;
		foreach (var command in commands) Player.Run(command);
		return _output.ToString().Substring(from);
	}

	/// <summary>
	/// Runs frames until done says so of what was printed, for what arrives in real time.
	/// </summary>
	public static string RunUntil(Func<string, bool> done)
	{
		var log = "";
		for (var tries = 0; tries < 100 && !done(log); tries++)
		{
			Thread.Sleep(50);
			log += Run("wait 0.02");
		}
		return log;
	}

	public static int Stars
	{
		get { return GameManager.ItemsManager[ItemType.Stars].Quantity; }
	}
}

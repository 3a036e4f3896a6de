using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh install would: no PlayerPrefs, and the static state of the game and
/// the stand-ins as a new process has it. Scenes are driven through the host's commands.
/// </summary>
public abstract class GameTest
{
	static readonly Dictionary<FieldInfo, object> firstValues = FirstValues();

	protected GameTest()
	{
		File.Delete("PlayerPrefs.txt");
		Restart();
		Environment.SetEnvironmentVariable("GAME_SETTINGS_URL", null);
	}

	/// <summary>Every static field of the game and the stand-ins as initialised with no PlayerPrefs.</summary>
	static Dictionary<FieldInfo, object> FirstValues()
	{
		File.Delete("PlayerPrefs.txt");
		Type[] types = new[] { typeof(GameControl), typeof(Engine) }.SelectMany(type => type.Assembly.GetTypes())
			.Where(type => !type.ContainsGenericParameters).ToArray();
		foreach (Type type in types) RuntimeHelpers.RunClassConstructor(type.TypeHandle);
		return types.SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(field => !field.IsLiteral && !field.IsInitOnly).ToDictionary(field => field, field => field.GetValue(null));
	}

	/// <summary>
	/// A new process: static fields as first initialised (collections empty again), PlayerPrefs read
	/// from the file, and the sound setting read from them as GameData's initialiser does.
	/// </summary>
	protected static void Restart()
	{
		foreach (KeyValuePair<FieldInfo, object> field in firstValues)
		{
			object value = field.Value is Array array ? array.Clone()
				: field.Value is IEnumerable && !(field.Value is string) ? Activator.CreateInstance(field.Value.GetType()) : field.Value;
			field.Key.SetValue(null, value);
		}
		typeof(PlayerPrefs).GetField("values", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		GameData.soundEnabled = (bool)typeof(GameData).GetMethod("GetSoundEnabledFromPlayerPrefs", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
	}

	/// <summary>Runs the commands; returns everything they printed. No script may throw.</summary>
	protected static string Play(params string[] commands)
	{
		string printed = string.Concat(commands.Select(Runner.Run));
		Assert.DoesNotContain("Exception", printed);
		return printed;
	}

	/// <summary>Boots through the splash scene to the main menu.</summary>
	protected static string Boot()
	{
		Runner.Boot();
		return Play("wait 2.5");
	}

	protected static GameControl Game
	{
		get { return Engine.Objects.Select(go => go.GetComponent<GameControl>()).First(game => game != null); }
	}

	/// <summary>Waits until the rising water has drowned the hero and the game-over menu shows.</summary>
	protected static string Drown()
	{
		string printed = "";
		for (int i = 0; i < 60 && Game.currentGameMode != GameControl.GameMode.GAME_OVER_MENU; i++) printed += Play("wait 0.5");
		Assert.Equal(GameControl.GameMode.GAME_OVER_MENU, Game.currentGameMode);
		return printed;
	}

	/// <summary>
	/// Once the spinning hook points upwards, puts the next platform in its path, on the centre or
	/// beside it, and throws.
	/// </summary>
	protected static string ThrowAtPlatform(bool centre)
	{
		Transform hook = Game.grappleHook;
		for (int i = 0; i < 300 && (hook.eulerAngles.z < 45f || hook.eulerAngles.z > 135f); i++) Play("wait 0.02");
		Vector3 along = hook.rotation * Vector3.right, across = hook.rotation * new Vector3(0f, 1f, 0f);
		Game.nextPlatform.transform.position = hook.position + along * 40f + across * (centre ? 0f : 5f);
		return Play("tap", "wait 1");
	}
}

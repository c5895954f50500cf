using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh game, as a new install would: an empty PlayerPrefs folder, then a start.
public abstract class GameTest
{
	static readonly List<(FieldInfo field, object value)> initial = Snapshot();

	protected GameTest()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
		Relaunch();
	}

	// A new start of the app on the saved data: every static of the game and the engine back to
	// the value it had before any game code ran, then the first scene and one second.
	protected static void Relaunch()
	{
		string dataPath = Application.persistentDataPath;
		foreach ((FieldInfo field, object value) in initial)
		{
			if (!field.IsInitOnly)
			{
				field.SetValue(null, Copy(value));
			}
			else if (field.GetValue(null) is IList list)
			{
				list.Clear();
				foreach (object item in (IList)value)
				{
					list.Add(item);
				}
			}
			else if (field.GetValue(null) is IDictionary dictionary)
			{
				dictionary.Clear();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					dictionary.Add(entry.Key, entry.Value);
				}
			}
			else if (field.GetValue(null) is ISet<string> set)
			{
				set.Clear();
				set.UnionWith((ISet<string>)value);
			}
		}
		Application.persistentDataPath = dataPath;
		Scenes.Register();
		SceneManager.LoadScene((int)Navigation.LEVEL.GAMEPLAY);
		Host.Run(1f);
	}

	static List<(FieldInfo, object)> Snapshot()
	{
		List<(FieldInfo, object)> fields = new List<(FieldInfo, object)>();
		foreach (Type type in typeof(GameManager).Assembly.GetTypes())
		{
			if (!type.IsGenericTypeDefinition)
			{
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral)
					{
						fields.Add((field, Copy(field.GetValue(null))));
					}
				}
			}
		}
		return fields;
	}

	static object Copy(object value)
	{
		if (value is Array array)
		{
			return array.Clone();
		}
		return (value is ICollection || value is ISet<string>) && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), value) : value;
	}

	// Play until an obstacle is in the scene and the button is up, then the ball meets it.
	protected static void HitObstacle()
	{
		Assert.True(Program.PlayUntil(() => Scenes.FindCollider(Scenes.OBSTACLE_LAYER) != null && !Input.GetMouseButton(0)));
		Player.Instance.gameObject.SendMessage("OnTriggerEnter", Scenes.FindCollider(Scenes.OBSTACLE_LAYER));
	}

	// Seconds of play, steered clear of the holes.
	protected static void Steer(float seconds)
	{
		int end = Time.frameCount + (int)Math.Round(seconds / 0.02f);
		Program.PlayUntil(() => Time.frameCount >= end);
	}

	// A run of a second that ends on an obstacle at the given score, and the menu after it.
	protected static void EndRun(int score)
	{
		Buttons.Play();
		Host.Run(1f);
		HitObstacle();
		ScoreManager.Instance.meter = score;
		Host.Run(2f);
	}

	protected static bool IsPopUp(Notification.TYPE type)
	{
		return Notification.Notify.Instance.popUp.activeSelf && Notification.Notify.type == type;
	}

	protected static Buttons Buttons
	{
		get { return UnityEngine.Object.FindObjectOfType<Buttons>(); }
	}

	protected static int Balance
	{
		get { return IStore.GetBalance(IStoreIDS.VIRTUAL_CURRENCY); }
	}
}

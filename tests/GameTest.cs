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

// Each test starts a fresh game, as a new install would: every static of the game and the engine
// back to the value it had before any game code ran, an empty PlayerPrefs folder, then the first
// scene and one second.
public abstract class GameTest
{
	static readonly List<(FieldInfo field, object value)> initial = Snapshot();

	protected GameTest()
	{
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
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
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

	protected static void HitObstacle()
	{
		Player.Instance.gameObject.SendMessage("OnTriggerEnter", Scenes.FindCollider(Scenes.OBSTACLE_LAYER));
	}

	// A run of a second that ends on an obstacle at the given score, and the menu after it.
	protected static void EndRun(int score)
	{
		Buttons.Play();
		Host.Run(1f);
		ScoreManager.Instance.meter = score;
		HitObstacle();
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

using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: does the host's part. It loads the first scene, runs frames and plays one run as a
// player would: Play, hold and release, steer clear of the holes, then, as the physics engine
// would, a coin and an obstacle.
public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		SceneManager.LoadScene((int)Navigation.LEVEL.GAMEPLAY);
		Host.Run(1f);
		Console.WriteLine("Store started: starter character " + IStore.IsPurchased(IStoreIDS.CHARACTER_1) + ", starter platform "
			+ IStore.IsPurchased(IStoreIDS.PLATFORM_1) + ", balance " + IStore.GetBalance(IStoreIDS.VIRTUAL_CURRENCY));

		UnityEngine.Object.FindObjectOfType<Buttons>().Play();
		Host.Run(2f);
		Console.WriteLine("Running: score " + ScoreManager.score);
		Input.SetMouseButton(0, true);
		Host.Run(0.5f);
		Input.SetMouseButton(0, false);
		Host.Run(1f);
		Console.WriteLine("Running: score " + ScoreManager.score);

		PlayUntil(() => Scenes.FindCollider(Scenes.COIN_LAYER) != null);
		int balance = IStore.GetBalance(IStoreIDS.VIRTUAL_CURRENCY);
		Player.Instance.gameObject.SendMessage("OnTriggerEnter", Scenes.FindCollider(Scenes.COIN_LAYER));
		Host.Run(1f);
		Console.WriteLine("Coin: balance " + balance + " -> " + IStore.GetBalance(IStoreIDS.VIRTUAL_CURRENCY));

		PlayUntil(() => Scenes.FindCollider(Scenes.OBSTACLE_LAYER) != null && !Input.GetMouseButton(0));
		Player.Instance.gameObject.SendMessage("OnTriggerEnter", Scenes.FindCollider(Scenes.OBSTACLE_LAYER));
		Console.WriteLine("Hit an obstacle at score " + ScoreManager.score);
		Host.Run(2f);
		Console.WriteLine("Game over: last score " + ScoreManager.GetLastScore() + ", best " + ScoreManager.highScore
			+ ", games played " + Stat.GetTotalGamePlayed() + ", balance " + IStore.GetBalance(IStoreIDS.VIRTUAL_CURRENCY));
	}

	// Play, at most two minutes, until the condition holds, steered as a player would: holding
	// while the ball has rolled past the given turn (0: the tunnel's floor, clear of its holes).
	public static bool PlayUntil(Func<bool> condition, float turn = 0)
	{
		for (int i = 0; i < 6000 && !condition(); i++)
		{
			Input.SetMouseButton(0, (Player.Instance.transform.eulerAngles.z - turn + 360) % 360 < 180);
			Host.Frame(0.02f);
		}
		Input.SetMouseButton(0, false);
		return condition();
	}
}

/*
 * Scene root that other classes reach through the static current to find the player, platforms and
 * difficulty. Awake takes Player.Instance and activates it; Update advances score and difficulty
 * every frame only while GlobalData.isInGamePlay is true.
 */
using UnityEngine;

public class GamePlay : MonoBehaviour
{
	public static GamePlay current;

	public GameObject platformManagerObj;
	public Player player;
	public PlatformManager platformManager;
	public Difficulty difficulty;
	public bool isToShowOtherObstacle;

	void Awake()
	{
		if (current == null)
			current = this;

		player = Player.Instance;
		player.gameObject.SetActive (true);
	}

	void Start()
	{
		CameraService.Instance.currentPosition = CameraService.Instance.initialPosition;
		CameraService.Instance.HideEffect();
	}

	void Update()
	{
		if (GlobalData.isInGamePlay) 
		{
			ScoreManager.Instance.UpdateScore();
			difficulty.UpdateDifficulty ();
		}
	}
}

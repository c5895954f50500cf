using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Kept across scenes: loads the pages and gives each page's panel the day or night look.
/// </summary>
public class Navigation : MonoBehaviour
{
	// In build order.
	public enum LEVEL { GAMEPLAY, INCENTIVE_WHEEL, LANGUAGE, MORE, PURCHASE, STAT }

	public static Navigation Instance;
	public bool isInLoading;
	public Sprite dayPanelSprite;
	public Sprite nightPanelSprite;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	public void LoadLevel(LEVEL level)
	{
		isInLoading = true;
		SceneManager.LoadScene((int)level);
	}

	void OnLevelWasLoaded(int level)
	{
		isInLoading = false;
	}

	public void Back()
	{
		LoadLevel(LEVEL.GAMEPLAY);
	}

	public void CheckDayNight(Image panel)
	{
		panel.sprite = GlobalData.isDay ? dayPanelSprite : nightPanelSprite;
	}

	public void CheckDayNight(SpriteRenderer panel)
	{
		panel.sprite = GlobalData.isDay ? dayPanelSprite : nightPanelSprite;
	}
}

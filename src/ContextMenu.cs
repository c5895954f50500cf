/*
 * Drives the main-menu overlay, the "more buttons" popup, the best-score celebration and the
 * day/night theme. Awake publishes the first instance as a static singleton and fills the balance
 * label; Start binds the canvas to the shared camera and applies the stored theme. HideMenu and
 * DeactivateMenu both swap the menu for the gameplay UI, the first with fades and the second at
 * once, and both clear the celebration. The theme lives in a PlayerPrefs integer where 0 is day,
 * mirrored into GlobalData.isDay: CheckDayNightMode applies it instantly, ToggleDayNightMode flips
 * it with fades and raises OnDayNightChanged, and CheckToSetDayNightModeSelectors only repaints
 * the selector images.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ContextMenu : MonoBehaviour 
{
	//***Main menu***

	public const string KEY_DAY_NIGHT_MODE = "day_night_mode";
	/// <summary>
	/// Set only by the first Awake; any later ContextMenu leaves it pointing at the first.
	/// </summary>
	public static ContextMenu Instance;
	public Canvas canvas;
	public GameObject menu;
	public GameObject menuHolder;
	public GameObject resumeRubyButton;
	public GameObject resumeVideoButton;
	public GameObject gamePlay;
	public GameObject gameOverScore;
	public Image UITutorial;
	public Image menuPanel;
	public Image playButtonImage;
	public Image UILogo;
	public Image UISound;
	public Text UIRubyBalance;
	public GameObject UIBestScoreCelebrationParent;
	public GameObject UIBestScoreBanner;
	public ParticleSystem UIBestScoreParticle;

	public GameObject UIMoreButtons;
	public GameObject UIMoreButtonsPopUp;
	public GameObject UIMoreButtonsALL;
	public Image UIMoreButtonsPanel;
	/// <summary>
	/// Goes true as the popup opens and false at the very start of hiding, before the slide-out
	/// finishes.
	/// </summary>
	public bool isMoreButtonsPopedUp = false;

	//Day Night Mode
	public static event Action OnDayNightChanged; 
	public Sprite dayModeSprite;
	public Sprite nightModeSprite;
	public Image dayMode;
	public Image nightMode;
	public Image dayModeSelected;
	public Image nightModeSelected;
	public Color enabledColor;
	public Color disabledColor;

	public Color dayCameraBG;
	public Color nightCameraBG;
	/// <summary>
	/// Static guard for ToggleDayNightMode: set when a toggle starts and cleared only by the camera
	/// fade's completion callback, so clicks during the 0.2 s fade are ignored.
	/// </summary>
	public static bool isBusyDayNightToggle = false;

	public Image UIPanel;
	public Sprite dayPanelSprite;
	public Sprite nightPanelSprite;

	void Awake()
	{
		if (Instance == null)
			Instance = this;

		// Read once here; nothing in this class refreshes the label afterwards.
		UIRubyBalance.text = IStore.GetBalance ("vc").ToString();
	}


	void Start()
	{
		// Without a shared camera the canvas keeps whatever world camera it already had.
		if (CameraService.mainCamera != null) 
		{
			canvas.worldCamera = CameraService.mainCamera;
		}

		SoundManager.Instance.CheckSound ();

		// The count comes back as a string and is parsed; the last-score panel stays hidden until
		// at least one game has been played.
		if(int.Parse(Stat.GetTotalGamePlayed()) <= 0)
			gameOverScore.SetActive (false);

		CheckDayNightMode ();

		FBActionHandler.Instance.connect.GetComponentInChildren<Text> ().text = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.connect));
	}

	/// <summary>
	/// Must be run with StartCoroutine. The panel fade is started but not awaited, while the button
	/// group moves to (10, 0) and then settles at (0, 0), 0.2 s each, about 0.4 s in all.
	/// </summary>
	public IEnumerator ShowMoreBUttonsPopUp()
	{
		FBActionHandler.Instance.fbButton.SetActive (false);

		UIMoreButtonsPopUp.SetActive (true);
		isMoreButtonsPopedUp = true;

		StartCoroutine (Actions.FadeTo (UIMoreButtonsPanel, 0.6f, 0.2f));
		yield return StartCoroutine (Actions.MoveTo (UIMoreButtonsALL, new Vector2 (10, 0), 0.2f));
		yield return StartCoroutine (Actions.MoveTo (UIMoreButtonsALL, new Vector2 (0, 0), 0.2f));
	}

	/// <summary>
	/// The flag is cleared before the animation, so the popup already counts as closed during the
	/// 0.4 s slide; the popup object is deactivated only after both moves complete.
	/// </summary>
	public IEnumerator HideMoreButtonsPopUp()
	{
		isMoreButtonsPopedUp = false;

		FBActionHandler.Instance.fbButton.SetActive (true);

		StartCoroutine (Actions.FadeTo (UIMoreButtonsPanel, 0f, 0.2f));
		yield return StartCoroutine (Actions.MoveTo (UIMoreButtonsALL, new Vector2 (10, 0), 0.2f));
		yield return StartCoroutine (Actions.MoveTo (UIMoreButtonsALL, new Vector2 (-600, 0), 0.2f));

		UIMoreButtonsPopUp.SetActive (false);
	}

	public void HideMenu()
	{
		// Menu zooms to 3x while the button, logo and panel fade over 0.2 s; only the panel fade's
		// callback swaps the menu objects for gameplay.
		TransformService.Zoom (menu.transform, PV.V_3_3_3, 0.2f);
		TransformService.Fade(playButtonImage, 0.0f, 0.2f);
		TransformService.Fade(UILogo, 0.0f, 0.2f);
		TransformService.Fade (menuPanel, 0.0f, 0.2f, (isDone) => 
		{
			menuHolder.SetActive(false);
			menu.SetActive(false);
			menuPanel.gameObject.SetActive(false);
			gamePlay.SetActive (true);
			// The tutorial stays visible 3 s after gameplay appears, then fades over 0.5 s and is
			// deactivated.
			TransformService.Delay (this, 3f, (isDone2) => 
			{
				TransformService.Fade (UITutorial, 0.0f, 0.5f, (isDone3) => 
				{
					UITutorial.gameObject.SetActive (false);
				});
			});
		});

		// The percentage panel is shown only from a high score of 100 up; at 99 it is hidden.
		if (ScoreManager.highScore >= 100) 
		{
			ScoreManager.Instance.UIBestScorePercentageParent.SetActive (true);
		}
		else 
		{
			ScoreManager.Instance.UIBestScorePercentageParent.SetActive (false);
		}

		HideBestScoreCelebration ();
	}

	public void HideBestScoreCelebration()
	{
		// Does nothing unless the celebration is showing; the banner goes at once, the particles
		// fade for 0.2 s, then the parent is hidden and the particles stopped.
		if (UIBestScoreCelebrationParent.activeSelf) 
		{
			UIBestScoreBanner.SetActive (false);
			TransformService.Fade (UIBestScoreParticle, 0f, 0.2f, 
				isDOne => 
				{
					UIBestScoreCelebrationParent.SetActive (false);
					UIBestScoreParticle.Stop ();
				});
		}
	}

	public void ShowBestScoreCelebration()	
	{
		UIBestScoreCelebrationParent.SetActive (true);
		UIBestScoreBanner.SetActive (true);
		// Stopping first makes Play restart the effect from its beginning even when it is already
		// playing.
		UIBestScoreParticle.Stop ();
		UIBestScoreParticle.Play ();
	}

	/// <summary>
	/// Same end state as HideMenu's fade callback but immediate, and it hides the tutorial straight
	/// away instead of after 3 s.
	/// </summary>
	public void DeactivateMenu()
	{
		menuHolder.SetActive(false);
		menu.SetActive(false);
		menuPanel.gameObject.SetActive(false);
		gamePlay.SetActive (true);
		UITutorial.gameObject.SetActive (false);
		UIBestScoreCelebrationParent.SetActive (false);
	}


	/// <summary>
	/// Both resume buttons are hidden first, so at most one shows; a null argument leaves both
	/// hidden.
	/// </summary>
	public void ActiveResumeButton(GameObject button)
	{
		resumeRubyButton.SetActive (false);
		resumeVideoButton.SetActive (false);
		if (button != null) 
		{
			button.SetActive (true);
		}
	}


	//***********Day Night Mode*****************

	public void CheckDayNightMode()
	{
		// A missing key reads as 0 and selects day; any non-zero value selects night.
		int dayModeCheck = PlayerPrefs.GetInt (KEY_DAY_NIGHT_MODE);

		if (dayModeCheck == 0) 
		{
			CameraService.mainCamera.backgroundColor = dayCameraBG;
			dayMode.color = enabledColor;
			nightMode.color = disabledColor;
			CameraService.Instance.bg.sprite = dayModeSprite;
			GlobalData.isDay = true;
		} 
		else 
		{
			CameraService.Instance.bg.sprite = nightModeSprite;
			dayMode.color = disabledColor;
			GlobalData.isDay = false;
			nightMode.color = enabledColor;
			CameraService.mainCamera.backgroundColor = nightCameraBG;
		}

		// Lets Navigation restyle UIPanel after the theme and GlobalData.isDay are set.
		Navigation.Instance.CheckDayNight (UIPanel);
	}

	//Called on Click of Day Night Mode
	public void ToggleDayNightMode()
	{
		// Returns while a previous toggle's camera fade is still running.
		if (isBusyDayNightToggle) 
		{
			return;
		}

		isBusyDayNightToggle = true;
		// With 0.2 s the background fades out for 0.1 s, swaps sprite, and fades back for 0.1 s,
		// while the camera colour blends over the whole 0.2 s.
		float time = 0.2f;

		int dayModeCheck = PlayerPrefs.GetInt (KEY_DAY_NIGHT_MODE);

		if (dayModeCheck == 0) 
		{
			// Keeps the colour channels and only drives alpha to 0; the callback swaps the sprite
			// and rebuilds the target from the faded colour with alpha 1, so alpha goes 0 to 1.
			Helper.instance.FadeTo (CameraService.Instance.bg, 
				CameraService.Instance.bg.color, 
				new Color(CameraService.Instance.bg.color.r,
					CameraService.Instance.bg.color.g,
					CameraService.Instance.bg.color.b, 0),
				time/2, 
				() => 
				{
					CameraService.Instance.bg.sprite = nightModeSprite;
					Helper.instance.FadeTo (CameraService.Instance.bg, CameraService.Instance.bg.color, 
						new Color(CameraService.Instance.bg.color.r, CameraService.Instance.bg.color.g, CameraService.Instance.bg.color.b, 1),
						time/2);
				});

			// This callback is the only place the busy flag is cleared.
			Helper.instance.FadeTo (CameraService.mainCamera, 
				CameraService.mainCamera.backgroundColor, 
				nightCameraBG, 
				time, 
				() => 
				{
					isBusyDayNightToggle = false;
				});

			// State and PlayerPrefs change at once, before any fade ends, so the panel sprite
			// choice and event listeners below already see the new mode.
			GlobalData.isDay = false;
			dayMode.color = disabledColor;
			nightMode.color = enabledColor;
			nightModeSelected.enabled = true;
			dayModeSelected.enabled = false;
			PlayerPrefs.SetInt (KEY_DAY_NIGHT_MODE, 1);
		} 
		else 
		{
			Helper.instance.FadeTo (CameraService.Instance.bg, 
				CameraService.Instance.bg.color, 
				new Color(CameraService.Instance.bg.color.r,
					CameraService.Instance.bg.color.g,
					CameraService.Instance.bg.color.b, 0),
				time/2, 
				() => 
				{
					CameraService.Instance.bg.sprite = dayModeSprite;
					Helper.instance.FadeTo (CameraService.Instance.bg, CameraService.Instance.bg.color, 
						new Color(CameraService.Instance.bg.color.r, CameraService.Instance.bg.color.g, CameraService.Instance.bg.color.b, 1),
						time/2);

				});

			Helper.instance.FadeTo ( CameraService.mainCamera, 
				CameraService.mainCamera.backgroundColor, 
				dayCameraBG, 
				time, 
				() => 
				{
					isBusyDayNightToggle = false;
				});

			nightMode.color = disabledColor;
			dayMode.color = enabledColor;
			nightModeSelected.enabled = false;
			dayModeSelected.enabled = true;
			GlobalData.isDay = true;
			PlayerPrefs.SetInt (ContextMenu.KEY_DAY_NIGHT_MODE, 0);
		}

		// Picks the panel sprite from the isDay value just written in either branch.
		Helper.instance.FadeTo (UIPanel, UIPanel.sprite, GlobalData.isDay ? dayPanelSprite : nightPanelSprite, time);

		// Listeners run synchronously, while the fades have only just started.
		OnDayNightChanged.Invoke ();
	}

	public void CheckToSetDayNightModeSelectors()
	{
		// Returns without change if any selector image is unassigned.
		if (dayMode == null || nightMode == null || nightModeSelected == null || dayModeSelected == null) 
		{
			return;
		}

		int dayModeCheck = PlayerPrefs.GetInt (KEY_DAY_NIGHT_MODE);

		// Here only 1 means night; every other value paints the day selection.
		if (dayModeCheck == 1) 
		{
			dayMode.color = disabledColor;
			nightMode.color = enabledColor;
			nightModeSelected.enabled = true;
			dayModeSelected.enabled = false;
		} 
		else 
		{
			nightMode.color = disabledColor;
			dayMode.color = enabledColor;
			nightModeSelected.enabled = false;
			dayModeSelected.enabled = true;
		}
	}
}

/*
 * Drives the menu pages of a freshly started game through their buttons and checks what each page
 * shows. It covers the language choice and its persistence, the device-language fallback, message
 * texts, night mode, sound, the seasonal mode, the stats page and several slide and scale
 * animations. Restart keeps PlayerPrefs but loads the first scene again. OpenLanguages, Choose and
 * Highlight reach the language page and find a button by its object name. Most steps press a
 * button, then advance play time with Host.Run so that loads and animations finish before the
 * assertions.
 */
using System;
using System.Linq;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PageTests : GameTest
{
	static string Label(string key)
	{
		// GameObject.Find returns null for an unknown name, so GetComponent then throws and the
		// test fails instead of comparing against null.
		return GameObject.Find(key).GetComponent<Text>().text;
	}

	// A later start: the kept services go, the first scene loads anew over the same PlayerPrefs.
	static void Restart()
	{
		// The services object is destroyed first so that the reload has to build it again from the
		// saved PlayerPrefs, as at a real start. The second of play lets the deferred Destroy and
		// the scene load both complete.
		UnityEngine.Object.Destroy(GameObject.Find("GameServices"));
		SceneManager.LoadScene((int)Navigation.LEVEL.GAMEPLAY);
		Host.Run(1f);
	}

	static LanguagePage OpenLanguages()
	{
		Buttons.Language();
		// Half a second lets the page load; FindObjectOfType returns null if it has not appeared
		// yet.
		Host.Run(0.5f);
		return UnityEngine.Object.FindObjectOfType<LanguagePage>();
	}

	static void Choose(LanguagePage page, string language)
	{
		// First throws when no button has that object name, so a renamed button fails the test
		// loudly.
		page.ChangeLanguage(page.buttons.First(b => b.name == language));
	}

	static Sprite Highlight(LanguagePage page, string language)
	{
		// The sprite on the button's BG child is compared by reference with the page's selected
		// and deselected sprites.
		return page.buttons.First(b => b.name == language).transform.Find("BG").GetComponent<Image>().sprite;
	}

	[Fact]
	public void LanguageButtonSwitchesTitleHighlightAndEveryLabel()
	{
		LanguagePage page = OpenLanguages();
		Choose(page, "German");

		// The page title changes at once, while the menu labels are only read after Back and half
		// a second, once the menu is built again.
		Assert.Equal("SPRACHE", page.languageTitle.text);
		Assert.Same(page.selectedLanguageButtonSprite, Highlight(page, "German"));
		Assert.Same(page.deselectedLanguageButtonSprite, Highlight(page, "English"));
		Buttons.Back();
		Host.Run(0.5f);
		Assert.Equal("TIPPEN", Label("tap"));
		Assert.Equal("EINSTELLUNGEN", Label("settings"));
	}

	[Fact]
	public void ChosenLanguageWinsOverTheDevicesAtTheNextStart()
	{
		LanguagePage page = OpenLanguages();
		Choose(page, "German");
		// The device is set to a different language before the restart, so a German label proves
		// that the saved choice decided and the device did not.
		Application.systemLanguage = SystemLanguage.French;
		Restart();

		Assert.Equal("TIPPEN", Label("tap"));
		page = OpenLanguages();
		Assert.Same(page.selectedLanguageButtonSprite, Highlight(page, "German"));
	}

	[Theory]
	[InlineData(SystemLanguage.Japanese, "タップ")]
	[InlineData(SystemLanguage.Unknown, "TAP")]
	public void FirstStartTakesTheDeviceLanguageWhenListedElseEnglish(SystemLanguage device, string tap)
	{
		// With PlayerPrefs cleared, the restart counts as a first start with no saved choice.
		// Japanese is a listed language and gives its own text, while Unknown falls back to
		// English.
		PlayerPrefs.DeleteAll();
		Application.systemLanguage = device;
		Restart();

		Assert.Equal(tap, Label("tap"));
	}

	[Fact]
	public void EveryLanguageGivesEveryMessageItsText()
	{
		// Every language must give each public field of Messages a non-empty text without a
		// carriage return. For English, the text must also equal the field's own value, unless
		// that value is empty.
		foreach (string language in Enum.GetNames(typeof(Localize.Languages)))
		{
			Localize.Instance.ChangeLanguage(language);
			foreach (FieldInfo field in typeof(Messages).GetFields())
			{
				string text = Localize.Instance.GetTextValue(field.Name), english = (string)field.GetValue(null);
				Assert.False(text == "" || text.Contains('\r'), language + " " + field.Name);
				Assert.True(language != "English" || english == "" || english == text, field.Name);
			}
		}
	}

	[Fact]
	public void MissingLanguageFileLeavesTextsEmptyWithoutThrowing()
	{
		Localize.Instance.ChangeLanguage("Klingon");
		Buttons.Stat();
		Host.Run(0.5f);
		// A language with no file leaves labels empty on both the stats page and the menu, and
		// Debug.exceptions stays empty, so nothing threw along the way.
		Assert.Equal("", Label("stats"));
		Buttons.Back();
		Host.Run(0.5f);

		Assert.Equal("", Label("tap"));
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void NightModeFadesInIsKeptAndEveryPageFollows()
	{
		ContextMenu menu = ContextMenu.Instance;
		Buttons.DayNightMode();
		// After one 0.05 s frame the background is not yet the night colour, which shows a fade
		// rather than a jump; by half a second it has arrived.
		Host.Frame(0.05f);
		Assert.NotEqual(menu.nightCameraBG, CameraService.mainCamera.backgroundColor);
		Host.Run(0.5f);

		Assert.False(GlobalData.isDay);
		Assert.Equal(menu.nightCameraBG, CameraService.mainCamera.backgroundColor);
		Assert.Same(menu.nightModeSprite, CameraService.Instance.bg.sprite);
		Assert.Equal(1f, CameraService.Instance.bg.color.a);
		Assert.Same(menu.nightPanelSprite, menu.UIPanel.sprite);
		Assert.True(menu.nightModeSelected.enabled && !menu.dayModeSelected.enabled);
		Assert.Equal(menu.enabledColor, menu.nightMode.color);
		Assert.Equal(Color.white, IncentiveService.Instance.Texts[0].color);
		Buttons.Stat();
		Host.Run(0.5f);
		Assert.Same(Navigation.Instance.nightPanelSprite, Buttons.UIPanel.sprite);

		// The restart checks that night mode was saved and is applied again at start.
		Restart();
		Assert.False(GlobalData.isDay);
		Assert.Equal(ContextMenu.Instance.nightCameraBG, CameraService.mainCamera.backgroundColor);
	}

	[Fact]
	public void DayNightIgnoresAPressWhileFadingThenTurnsBackToDay()
	{
		ContextMenu menu = ContextMenu.Instance;
		Buttons.DayNightMode();
		// The second press comes during the first fade and is ignored, so the result is night and
		// not back to day.
		Buttons.DayNightMode();
		Host.Run(0.5f);
		Assert.False(GlobalData.isDay);

		Buttons.DayNightMode();
		Host.Run(0.5f);
		Assert.True(GlobalData.isDay);
		Assert.Equal(menu.dayCameraBG, CameraService.mainCamera.backgroundColor);
		Assert.Same(menu.dayModeSprite, CameraService.Instance.bg.sprite);
		Assert.Same(menu.dayPanelSprite, menu.UIPanel.sprite);
		Assert.Equal(Color.black, IncentiveService.Instance.Texts[0].color);
	}

	[Fact]
	public void SoundOffIsSilentKeptAtTheNextStartAndTurnsBackOn()
	{
		// The played list is cleared so that only sounds from this test count. PlaySound before
		// and after the restart must both stay silent, so the list holds only the click of
		// toggling sound back on.
		AudioSource.played.Clear();
		Buttons.ToggleSound();
		Buttons.PlaySound();
		Assert.Same(SoundManager.Instance.soundOffSprite, ContextMenu.Instance.UISound.sprite);

		Restart();
		Assert.Same(SoundManager.Instance.soundOffSprite, ContextMenu.Instance.UISound.sprite);
		Assert.True(SoundManager.Instance.audioSource.mute);
		Buttons.PlaySound();
		Assert.Empty(AudioSource.played);
		Buttons.ToggleSound();
		Assert.Same(SoundManager.Instance.soundOnSprite, ContextMenu.Instance.UISound.sprite);
		Assert.Equal(new[] { "button" }, AudioSource.played);
	}

	[Fact]
	public void HalloweenPlaysInTheSeasonalLookAndTheMenuBringsBackTheChosenPlatform()
	{
		// The purchase is marked paid so that Buy1000Gold succeeds and leaves coins to spend on
		// platform3.
		SoomlaStore.MarkPaid("com.ralvetro.tunnel.gold1000");
		Buttons.Buy1000Gold();
		Buttons.PurchasePage();
		Host.Run(0.5f);
		PurchaseManager.Instance.SelectItem(GameObject.Find("platform3"));
		PurchaseManager.Instance.SelectItem(GameObject.Find("platform3"));
		Buttons.Back();
		Host.Run(0.5f);

		// The two materials are kept so that the test can watch their textures switch to the
		// seasonal ones and back on the same objects.
		Material platform = PlatformManager.instance.platformMaterial, obstacle = PlatformManager.instance.otherMaterial;
		Buttons.HalloweenMode();
		Host.Run(1f);
		Assert.True(GlobalData.isInGamePlay && GlobalData.isHalloween);
		Assert.Same(GameObject.Find("halloweenPlatForm").GetComponent<PlayerInfo>().platformTexture, platform.mainTexture);
		Assert.Equal("halloweenTex", obstacle.mainTexture.name);
		Assert.Equal("halloweenBg", CameraService.Instance.bg.sprite.name);

		HitObstacle();
		// Two seconds after the hit the menu is back, and it restores the chosen platform's
		// texture and the normal obstacle texture.
		Host.Run(2f);
		Assert.Same(GameObject.Find("platform3").GetComponent<PlayerInfo>().platformTexture, platform.mainTexture);
		Assert.Equal("normalTex", obstacle.mainTexture.name);
	}

	[Fact]
	public void StatPageShowsPlayedBestTotalAverageAndTime()
	{
		float start = Time.time;
		// Runs scored 100 and 50 give 2 played, best 100, total 150 and average 150 / 2 = 75.
		EndRun(100);
		EndRun(50);
		float played = Time.time - start - 2;
		Buttons.Stat();
		Host.Run(0.5f);

		Stat stat = Stat.Instance;
		Assert.Equal(new[] { "2", "100", "150", "75" }, new[] { stat.UIGamePlayed.text, stat.UIBestScore.text, stat.UITotalScore.text, stat.UIAverage.text });
		// The time shown may be at most 1.1 s below or 0.1 s above the elapsed time less two
		// seconds.
		Assert.InRange(TimeSpan.Parse(stat.UITimeSpent.text).TotalSeconds, played - 1.1, played + 0.1);
	}

	[Fact]
	public void MoreGamesPageOpensAndBackReturnsToTheMenu()
	{
		Buttons.MoreGames();
		Host.Run(0.5f);
		Assert.Equal("More", Application.loadedLevelName);
		Assert.False(Navigation.Instance.isInLoading);

		Buttons.Back();
		Host.Run(0.5f);
		// Back leaves the More scene and returns to the gameplay scene index with the menu
		// showing.
		Assert.Equal((int)Navigation.LEVEL.GAMEPLAY, Application.loadedLevel);
		Assert.True(ContextMenu.Instance.menu.activeSelf);
	}

	[Fact]
	public void MoreButtonsPopUpSlidesInAndOut()
	{
		ContextMenu menu = ContextMenu.Instance;
		Buttons.ShowMoreButtons();
		Host.Run(0.5f);
		// The panel slides to local zero with a 0.6 alpha backdrop and hides the Facebook button.
		// Hiding it again slides it out to x = -600 and brings the button back.
		Assert.True(menu.UIMoreButtonsPopUp.activeSelf && menu.isMoreButtonsPopedUp);
		Assert.False(FBActionHandler.Instance.fbButton.activeSelf);
		Assert.Equal(0.6f, menu.UIMoreButtonsPanel.color.a, 3);
		Assert.Equal(Vector3.zero, menu.UIMoreButtonsALL.transform.localPosition);

		Buttons.HideMoreBUttons();
		Host.Run(0.5f);
		Assert.False(menu.UIMoreButtonsPopUp.activeSelf);
		Assert.True(FBActionHandler.Instance.fbButton.activeSelf);
		Assert.Equal(-600f, menu.UIMoreButtonsALL.transform.localPosition.x);
	}

	[Fact]
	public void PressedButtonShrinksThenSpringsBack()
	{
		ButtonAnimation button = UnityEngine.Object.FindObjectOfType<ButtonAnimation>();
		button.OnPointerDown(null);
		Host.Run(0.1f);
		// A press shrinks the button to 0.95 within 0.1 s. After release it overshoots above 1
		// within 0.04 s, then settles back at 1.
		Assert.Equal(0.95f, button.transform.localScale.x, 3);

		button.OnPointerUp(null);
		Host.Run(0.04f, 0.01f);
		Assert.True(button.transform.localScale.x > 1f);
		Host.Run(0.1f);
		Assert.Equal(1f, button.transform.localScale.x, 3);
	}

	[Fact]
	public void WheelPageHangsTheWheelBeforeTheCameraUntilLeft()
	{
		Buttons.IncentiveWheel();
		Host.Run(0.5f);
		IncentiveWheelPage page = UnityEngine.Object.FindObjectOfType<IncentiveWheelPage>();
		Transform wheel = page.incentiveWheelTransform;
		Assert.Same(CameraService.Instance.transform, wheel.parent);
		// The wheel is parented to the camera, six units ahead on z, and the canvas renders
		// through the main camera.
		Assert.Equal(new Vector3(0, 0, 6), wheel.localPosition);
		Assert.Same(CameraService.mainCamera, page.canvas.worldCamera);

		Buttons.Back();
		Host.Run(0.5f);
		// Unity's overloaded == is true for a destroyed object, so this sees the wheel destroyed
		// on leaving the page, which Assert.Null would not.
		Assert.True(wheel == null);
	}
}

/*
 * Drives one popup and one progress bar kept across scenes. OpenPopUp records the TYPE in the
 * static type field, fills title and message, and shows only that type's buttons: OK for ERROR,
 * SUCCESS and WOW_SHARE, Resume for PAUSE, Yes and No for REVIVAL, and Share as well for
 * WOW_SHARE. Each button handler closes the popup first, then resumes the game, reloads gameplay
 * with or without a revival, or opens the permission popup. The static methods rely on Instance,
 * which Awake sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Notification
{
	public enum TYPE { ERROR, SUCCESS, PAUSE, REVIVAL, WOW_SHARE }

	/// <summary>
	/// The one popup and progress bar, kept across scenes. The popup's buttons depend on its TYPE.
	/// </summary>
	public class Notify : MonoBehaviour
	{
		public static Notify Instance;
		public static TYPE type;

		public GameObject popUp;
		public Text UITitle;
		public Text UIMessage;
		public GameObject okButton;
		public GameObject resumeButton;
		public GameObject yesButton;
		public GameObject noButton;
		public GameObject shareButton;
		public GameObject progressBar;

		void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
			}
		}

		public static void OpenPopUp(string title, string message, TYPE type)
		{
			Notify.type = type;
			Instance.UITitle.text = title;
			Instance.UIMessage.text = message;
			Instance.okButton.SetActive(type == TYPE.ERROR || type == TYPE.SUCCESS || type == TYPE.WOW_SHARE);
			Instance.resumeButton.SetActive(type == TYPE.PAUSE);
			Instance.yesButton.SetActive(type == TYPE.REVIVAL);
			Instance.noButton.SetActive(type == TYPE.REVIVAL);
			Instance.shareButton.SetActive(type == TYPE.WOW_SHARE);
			Instance.popUp.SetActive(true);
		}

		public static void ClosePopUp()
		{
			Instance.popUp.SetActive(false);
		}

		public static void ShowProgressBar(Action<bool> callback)
		{
			Instance.progressBar.SetActive(true);
			// The callback runs at once with true while the bar stays shown; only HideProgressBar
			// switches it off.
			callback(true);
		}

		public static void HideProgressBar()
		{
			Instance.progressBar.SetActive(false);
		}

		public void Ok()
		{
			ClosePopUp();
		}

		public void Resume()
		{
			ClosePopUp();
			GlobalData.isInPause = false;
			GameManager.Instance.DoResume();
		}

		public void Yes()
		{
			ClosePopUp();
			GameManager.isToRevive = true;
			Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
		}

		public void No()
		{
			ClosePopUp();
			Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
		}

		public void Share()
		{
			ClosePopUp();
			Permission.Instance.OpenPermissionPopup();
		}
	}
}

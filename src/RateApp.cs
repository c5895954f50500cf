/*
 * Shows a native yes/no alert whose title, message and button texts come from Localize; choosing
 * yes calls Rate, which opens CONSTANT.RATE_URL, and choosing no only closes the alert.
 */
using TheNextFlow.UnityPlugins;
using UnityEngine;

/// <summary>
/// Asks for a review once the player has played rateAppAtGamePlay games.
/// </summary>
public class RateApp
{
	public static int rateAppAtGamePlay = 5;

	public static void CheckForReviewApp()
	{
		MobileNativePopups.OpenAlertDialog(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.rate)),
			Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.if_you_like_this_game)),
			Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.yes)),
			Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.no)),
			() => { Rate(); },
			() => { });
	}

	public static void Rate()
	{
		Application.OpenURL(CONSTANT.RATE_URL);
	}
}

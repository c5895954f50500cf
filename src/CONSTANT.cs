/*
 * Groups fixed strings used elsewhere: social page and app links, an image address, the store
 * rating page, a leaderboard ID, a menu tag and key names. Because they are const, their values
 * are compiled into the code that uses them, so a change needs that code rebuilt.
 */
using UnityEngine;

public class CONSTANT {
	public const string FB_APP_LINK = "https://fb.me/YOUR_APP_LINK_ID";
	public const string FB_IMAGE = "https://www.studio.example/common/fb/tunnel.png";
	public const string FB_PAGE_LINK = "https://www.facebook.com/RalveTro/";
    public const string FB_PAGE_LINK_W_APP = "fb://page/YOUR_PAGE_ID";
    public const string KEY_HS = "key_hs";
    public const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	public const string RATE_URL = "https://play.google.com/store/apps/details?id=com.ralvetro.tunnel";
    public const string TAG_MENU_UI = "UIMenu";
    public const string KEY_FIRST_AD_SERVED = "FirstAdServed";
    public const string giftID = "YOUR_GIFT_ID";
}

/*
 * Drives the free-gold offer buttons and the random-character unlock buttons on a menu. Start
 * hides every offer panel. CheckToShowOffer then picks the first-time offer, or else the daily
 * one, and an available reward video replaces either. DoCelebration later pays gold according to
 * CURRENT_OFFER and shows a success panel. A first-time flag and the last daily claim, stored as
 * an underscore-joined timestamp, persist in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;
using com.ralvetro.services.AdManager;

public class IncentiveService : MonoBehaviour {

	public const string FB_LIKED = "FB_LIKED";
	public const string FB_INVITED = "FB_INVITED";
	public const string FB_SHARED = "FB_SHARED";
	public const string FB_FIRST_TIME_LOGIN = "FB_FIRST_TIME_LOGIN";

	/// <summary>
	/// DoCelebration pays out for the first four values; FACEBOOK_SHARE and FACEBOOK_INVITE match
	/// no case and only replay the star particles.
	/// </summary>
	public enum OFFERS { FIRST_TIME, DAILY, WATCH_AD, FACEBOOK_LIKE, FACEBOOK_SHARE, FACEBOOK_INVITE }
	public static IncentiveService Instance;

	private const int MAX_HOURS_TO_SHOW_DAILY_OFFER = 6;
	private const string DAILY_OFFER_TIME = "DAILY_OFFER_TIME";
	private const string FIRST_TIME_OFFER = "IS_BONUS_FIRST_TIME";
	public GameObject watchAdButton;
	public GameObject freeOfferButton;
	public GameObject success;
	public GameObject success80;
	public GameObject characterOfferButton;
	public GameObject characterUnlockCelebrationButton;
	public Image itemImage;
	public ParticleSystem starParticle;
	public ParticleSystem starParticleForCharacter;
	/// <summary>
	/// Set by UnlockCharacter and cleared by DoCelebration, so CheckToUnlockCharacter cannot reshow
	/// the offer button during a celebration.
	/// </summary>
	bool isUnlocking;
	public Text[] Texts;
	public OFFERS CURRENT_OFFER;
	public Text goldCount;
	public GameObject goldCountGO;

	/// <summary>
	/// With 3, the first-time offer becomes eligible once Stat reports three or more games played.
	/// </summary>
	static int MAX_FIRST_TIME_OFFER_COUNTER = 3;

	void OnEnable() {
		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		ContextMenu.OnDayNightChanged += SetTextColor;
	}

	void OnDisable() {
		StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
		ContextMenu.OnDayNightChanged -= SetTextColor;
	}

	private void onCurrencyBalanceChanged(VirtualCurrency vc, int a, int b) {
		goldCount.text = StoreInventory.GetItemBalance ("vc").ToString ();
	}

	private void Awake() {
		if(Instance==null){
			Instance = this;
		}
	}

	private void Start() {
		ActiveOfferButton(null);
		CheckToShowOffer();
		CheckToUnlockCharacter ();
		goldCount.text = StoreInventory.GetItemBalance ("vc").ToString ();
		SetTextColor ();
	}

	public void SetTextColor() {
		Color color = GlobalData.isDay ? Color.black : Color.white;


		foreach (Text Text in Texts) {
			
			Text.color = color;
		}
	}

	public void Give20RubyForFirstTimeFBLogin() {
		// GetInt gives 0 for a missing key, so the first call grants 25 and every later call does
		// nothing.
		if(PlayerPrefs.GetInt(FB_FIRST_TIME_LOGIN)==0) {
			CurrencyManager.instance.GiveVirtualCurrency(25);
			PlayerPrefs.SetInt(FB_FIRST_TIME_LOGIN, 1);
		}
	}

	public void CheckToUnlockCharacter() {
		if (IStore.GetBalance("vc") >= 100 && PurchaseManager.Instance.IsCharactersAvailable() && !isUnlocking) {
			ActiveUnlockCharacterButton (characterOfferButton);
		}
	}

	/// <summary>
	/// Order matters. The first-time check wins over the daily one, and the video block runs last.
	/// It replaces whichever button was shown, sets the first-time flag and restarts the daily
	/// timer. Example: with 4 games played, the flag unset and a video ready, this ends with
	/// WATCH_AD and the first-time offer used up.
	/// </summary>
	public void CheckToShowOffer() {
		if (IsToShowFirstTimeFreeOffer()) {
			CURRENT_OFFER = OFFERS.FIRST_TIME;
			ActiveOfferButton(freeOfferButton);
		} else if (IsToShowDailyOffer()) {
			CURRENT_OFFER = OFFERS.DAILY;
			ActiveOfferButton(freeOfferButton);
		}

		if (IsToShowVideoAdOffer()) {
			SetFlagToFirstTimeOffer();
			SaveCurrentTime(DAILY_OFFER_TIME);
			CURRENT_OFFER = OFFERS.WATCH_AD;
			ActiveOfferButton(watchAdButton);
		}
	}

	/// <summary>
	/// Calling Stop before Play restarts the particles from their beginning; the ruby label is then
	/// reread from the store.
	/// </summary>
	public void UnlockCharacter() {
		isUnlocking = true;
		GameObject character = PurchaseManager.Instance.UnlockRandomCharacter ();
		itemImage.sprite = character.GetComponent<PlayerInfo> ().characterImage.sprite;
		starParticleForCharacter.Stop();
		starParticleForCharacter.Play();
		ActiveUnlockCharacterButton (characterUnlockCelebrationButton);
		ContextMenu.Instance.UIRubyBalance.text = IStore.GetBalance("vc").ToString ();
		SoundManager.Instance.PlaySound (SoundManager.Instance.celebrate);
	}

	public void DoCelebration() {
		isUnlocking = false;

		// FIRST_TIME gives 80 with the success80 panel; DAILY gives 25 and restarts the 6-hour
		// timer; WATCH_AD and FACEBOOK_LIKE give 25 and write no flag here.
		switch (CURRENT_OFFER) {
		case OFFERS.FIRST_TIME:
			CurrencyManager.instance.GiveVirtualCurrency(80);
			SetFlagToFirstTimeOffer();
			ActiveOfferButton(success80);
			break;
		case OFFERS.DAILY:
			CurrencyManager.instance.GiveVirtualCurrency(25);
			SaveCurrentTime(DAILY_OFFER_TIME);
			ActiveOfferButton(success);
			break;
		case OFFERS.WATCH_AD:
			CurrencyManager.instance.GiveVirtualCurrency(25);
			ActiveOfferButton(success);
			break;
		case OFFERS.FACEBOOK_LIKE:
			CurrencyManager.instance.GiveVirtualCurrency(25);
			ActiveOfferButton(success);
			break;
		}
		starParticle.Stop();
		starParticle.Play();
	}

	bool IsAlreadyDoneInFB(string key) {
		return PlayerPrefs.GetInt(key) == 1 ? true : false;
	}

	bool IsToShowFirstTimeFreeOffer() {
		// The count arrives as a string, so a non-numeric value makes int.Parse throw.
		if(int.Parse(Stat.GetTotalGamePlayed()) >= MAX_FIRST_TIME_OFFER_COUNTER) {
			return PlayerPrefs.GetInt(FIRST_TIME_OFFER) == 0 ? true : false;
		} else {
			return false;
		}
	}

	bool IsToShowDailyOffer() {
		string date = PlayerPrefs.GetString(DAILY_OFFER_TIME);

		// With no stored time, the first check records now and returns false, so the daily offer
		// first appears 6 hours later; a time stored 6.5 hours ago returns true.
		if(date == string.Empty) {
			SaveCurrentTime(DAILY_OFFER_TIME);
		} else {
			System.DateTime timeVar = GetTime(date);
			System.DateTime now = System.DateTime.Now;
			double diff = (now-timeVar).TotalHours;
			if(diff>=MAX_HOURS_TO_SHOW_DAILY_OFFER) {
				return true;
			}
		}
		return false;
	}

	bool IsToShowVideoAdOffer() {
		return AdManager.IsAvailableRewardVideo() && !IStore.IsPurchased(".removead") ? true : false;
	}

	void DisableButton(GameObject button) {
		// Both Find calls need a child named "Image"; disabling the Button component stops clicks
		// while the object stays visible.
		button.transform.Find("Image").gameObject.GetComponent<Image>().color = Colors.Alpha(button.transform.Find("Image").gameObject.GetComponent<Image>().color, 100);
		button.GetComponent<Button>().enabled = false;
	}

	System.DateTime GetTime(string timeString) {
		// Expects six integer parts in SaveCurrentTime's order (year, month, day, hour, minute,
		// second); fewer parts throw.
		string[] time = timeString.Split('_');
		return new System.DateTime(int.Parse(time[0]), int.Parse(time[1]), int.Parse(time[2]), int.Parse(time[3]), int.Parse(time[4]), int.Parse(time[5]));
	}

	void SetFlagToFB(string key) {
		PlayerPrefs.SetInt(key, 1);
	}

	void SetFlagToFirstTimeOffer() {
		PlayerPrefs.SetInt(FIRST_TIME_OFFER, 1);
	}

	void SaveCurrentTime(string key) {
		System.DateTime now = System.DateTime.Now;
		string time = now.Year + "_" + now.Month + "_" + now.Day + "_" + now.Hour + "_" + now.Minute + "_" + now.Second;
		PlayerPrefs.SetString(key, time);
	}
		
	/// <summary>
	/// Hides all four offer objects, then shows the given one; null leaves them all hidden.
	/// </summary>
	public void ActiveOfferButton(GameObject button) {
		watchAdButton.SetActive (false);
		freeOfferButton.SetActive (false);
		success.SetActive (false);
		success80.SetActive (false);
		if (button != null) {
			button.SetActive (true);
		}
	}

	public void ActiveUnlockCharacterButton(GameObject button) {
		characterOfferButton.SetActive (false);
		characterUnlockCelebrationButton.SetActive (false);
		if (button != null) {
			button.SetActive (true);
		}
	}
}

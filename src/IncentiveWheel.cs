using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class IncentiveWheel : MonoBehaviour {

	public static IncentiveWheel Instance;
	public GameObject spinButton;
	public GameObject spinAgainButton;
	public GameObject insufficientMessage;
	public ParticleSystem ps;
	public Rigidbody2D rb;
	public Image UIResultPanel;
	public Text UIResultValue;
	public Text UIBalance;
	public GameObject UIResult;
	public Animator notEnoughCurrencyEffect;
	bool isToCheckWheel;
	bool isStartedRotating;
	float timeToCheckWheel;
	GameObject lastCollidedPart;
	public Color selectedColor;
	int currentBalance, updatedBalance;
	bool isToUpdateBalance;
	bool isOpenPopUP;

	void Awake() {
		if(Instance==null) {
			Instance = this;
		}
	}

	void Start() {
		currentBalance = IStore.GetBalance("vc");
		UIBalance.text = currentBalance.ToString();
	}

	public void RotateAgain() {
		if(IStore.GetBalance("vc") >= 100) {
			CloseResultPanel(isClosed=>{
				RotateWheel();
			});
		} else {
			NotEnoughCurrency();
		}
	}

	public void RotateWheel() {
		if(!isStartedRotating && IStore.GetBalance("vc") >= 100) {
			#if !UNITY_EDITOR
			com.ralvetro.services.Analytics.AnalyticsService.Report("Fortune_Wheel_Played");
			#endif
			SoundManager.Instance.PlaySound(SoundManager.Instance.wheelRotation);
			timeToCheckWheel = 0;
			isStartedRotating = true;
			isToCheckWheel = false;
			rb.AddTorque (-Random.Range(45, 55), ForceMode2D.Impulse);
			CurrencyManager.instance.TakeVirtualCurrency(100);
			TransformService.Move(spinButton.transform, new Vector3(0,-1000,0), 0.3f, null);
		} else if (!isStartedRotating) {
			NotEnoughCurrency();
		}
	}

	void NotEnoughCurrency() {
		SoundManager.Instance.PlaySound(SoundManager.Instance.notEnoughRuby);
		notEnoughCurrencyEffect.SetTrigger("isTrigger");
		StartCoroutine(ShowInsufficientMessage());
	}

	IEnumerator ShowInsufficientMessage() {
		StartCoroutine(Actions.MoveTo(spinButton, new Vector2(-25.0f, spinButton.transform.localPosition.y), 0.2f));
		StartCoroutine(Actions.MoveTo(spinAgainButton, new Vector2(-25.0f, spinAgainButton.transform.localPosition.y), 0.2f));
		yield return PV.P2;
		StartCoroutine(Actions.MoveTo(spinAgainButton, new Vector2(900.0f, spinAgainButton.transform.localPosition.y), 0.2f));
		StartCoroutine(Actions.MoveTo(spinButton, new Vector2(700.0f, spinButton.transform.localPosition.y), 0.2f));
		StartCoroutine(Actions.MoveTo(insufficientMessage, new Vector2(25.0f, insufficientMessage.transform.localPosition.y), 0.2f));
		yield return PV.P2;
		StartCoroutine(Actions.MoveTo(insufficientMessage, new Vector2(0.0f, insufficientMessage.transform.localPosition.y), 0.2f));
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(Actions.MoveTo(spinAgainButton, new Vector2(-25.0f, spinAgainButton.transform.localPosition.y), 0.2f));
		StartCoroutine(Actions.MoveTo(spinButton, new Vector2(-25.0f, spinButton.transform.localPosition.y), 0.2f));
		StartCoroutine(Actions.MoveTo(insufficientMessage, new Vector2(-700.0f, insufficientMessage.transform.localPosition.y), 0.2f));
		yield return PV.P2;
		StartCoroutine(Actions.MoveTo(spinAgainButton, new Vector2(0.0f, spinAgainButton.transform.localPosition.y), 0.2f));
		StartCoroutine(Actions.MoveTo(spinButton, new Vector2(0.0f, spinButton.transform.localPosition.y), 0.2f));
	}

	public void UpdateBalance() {
		UIBalance.text = IStore.GetBalance("vc").ToString();
	}
	
	void Update() {
		if(isStartedRotating) {
			timeToCheckWheel += Time.deltaTime;

			if(timeToCheckWheel >= 1.0f && Mathf.Abs(rb.angularVelocity) <= 2) {
				isToCheckWheel = true;
			}
		}
		gameObject.transform.localRotation = Quaternion.Slerp(gameObject.transform.localRotation, Quaternion.Euler(Vector3.zero), Time.deltaTime / 0.3f);
	}

	void OnTriggerStay2D(Collider2D colliderInfo) {
		if(colliderInfo.gameObject.layer == 13 && isStartedRotating && lastCollidedPart != colliderInfo.gameObject) {
			lastCollidedPart = colliderInfo.gameObject;
			TransformService.Rotate(transform, Quaternion.Euler(new Vector3(0,0,10)), 0.1f, null);
			SoundManager.Instance.PlaySound(SoundManager.Instance.wheelRotationHook);
		}
		if(isToCheckWheel) {
			isStartedRotating = false;
			isToCheckWheel = false;
			IncentiveWheelPart wheelPart = colliderInfo.gameObject.GetComponent<IncentiveWheelPart>();
			if(wheelPart != null) {
				StartCoroutine(ChangeColors(wheelPart));
			}
		}
	}

	IEnumerator ChangeColors(IncentiveWheelPart part) {
		SoundManager.Instance.PlaySound(SoundManager.Instance.wheelStopRotation);
		StartCoroutine(Actions.ChangeColor(part.sprite.gameObject, selectedColor, 0.2f));
		yield return PV.P2;
		StartCoroutine(Actions.ChangeColor(part.sprite.gameObject, part.color, 0.2f));
		yield return PV.P2;
		StartCoroutine(Actions.ChangeColor(part.sprite.gameObject, selectedColor, 0.2f));
		yield return PV.P2;
		StartCoroutine(Actions.ChangeColor(part.sprite.gameObject, part.color, 0.2f));
		yield return PV.P2;
		StartCoroutine(Actions.ChangeColor(part.sprite.gameObject, selectedColor, 0.2f));
		yield return PV.P2;
		StartCoroutine(Actions.ChangeColor(part.sprite.gameObject, part.color, 0.2f));
		yield return PV.P2;
		isToUpdateBalance = true;
		OpenResultPanel((int)part.value);
	}

	void OpenResultPanel(int value) {
		ps.Stop();
		ps.Play();
		isOpenPopUP = true;
		CurrencyManager.instance.GiveVirtualCurrency(value);
		SoundManager.Instance.PlaySound(SoundManager.Instance.wheelRotationFinish);
		UIResultPanel.gameObject.SetActive(true);
		TransformService.Fade(UIResultPanel, 0.9f, 0.3f, null);
		TransformService.Zoom(UIResult.transform, PV.V_1_1_1, 0.3f, null);
		UIResultValue.text = value.ToString();
	}

	void CloseResultPanel(System.Action<bool> isClosed) {
		isOpenPopUP = false;
		TransformService.Fade(ps, 0f, 0.2f, delegate(bool isDone) {
			ps.Stop();
		});
		TransformService.Fade(UIResultPanel, 0.0f, 0.3f, null);
		TransformService.Zoom(UIResult.transform, Vector3.zero, 0.3f,delegate(bool isDone) {
			UIResultPanel.gameObject.SetActive(false);
			isClosed(true);
		});
		UpdateBalance();
	}
}

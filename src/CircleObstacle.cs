/*
 * Plays the obstacle animation once, when the player first comes near. Enabling or disabling the
 * object resets the near flag and the rotation, so a reused object can trigger again.
 */
using UnityEngine;

public class CircleObstacle : MonoBehaviour {

	private bool isToShow;
	public Animator anim;
	private bool isNear;
	public int animatorId;
	
	void Start () {
		animatorId = Animator.StringToHash("CircleObstacle");
	}

	void OnEnable ()
	{
		isNear = false;
		this.transform.localRotation = Quaternion.Euler (Vector3.zero);
	}

	void OnDisable()
	{
		isNear = false;
		this.transform.localRotation = Quaternion.Euler (Vector3.zero);
	}

	void Update ()
	{
		if (GamePlay.current.player.IsPlayerNear(transform.position) && !isNear) {
			isToShow = true;
			isNear = true;
		}
		if (isToShow) {
			isToShow = false;
			anim.Play(animatorId);
		}
	}
}

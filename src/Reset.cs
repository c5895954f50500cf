/*
 * Flags set on the object delete all PlayerPrefs after 0.2 s and grant 7500 vc after 0.3 s, both
 * through Invoke by method name.
 */
using UnityEngine;
using Soomla.Store;

public class Reset : MonoBehaviour {
	public bool reset;
	public bool freeRuby;

	void Start () {

		if (reset)
			Invoke ("ResetData", 0.2f);
		if (freeRuby)
			Invoke ("FreeRuby", 0.3f);

	}
	
	void ResetData() {
		PlayerPrefs.DeleteAll ();
	}
	void FreeRuby() {
		StoreInventory.GiveItem ("vc", 7500);
	}
}

/*
 * Once at Start, sets the attached Text to the entry keyed by this GameObject's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocalization : MonoBehaviour {
	
	void Start () {
		if(Localize.Instance!=null) {
			gameObject.GetComponent<Text>().text = Localize.Instance.GetTextValue(gameObject.name);
		}
	}

}

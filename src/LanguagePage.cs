/*
 * Runs the language-selection screen. Each button's GameObject name is the language key passed to
 * Localize. The selected button's "BG" child gets the highlight sprite and every other button gets
 * the plain one.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LanguagePage : MonoBehaviour {

	public GameObject parent;
	public Text languageTitle;
	public Sprite selectedLanguageButtonSprite;
	public Sprite deselectedLanguageButtonSprite;
	public GameObject[] buttons;

	// Use this for initialization
	void Start () {
		// Matches by name against the static Localize.currentLanguage; because of
		// ExecuteInEditMode this also runs in the editor.
		SelectAndDeselect(Localize.currentLanguage);
	}

	public void ChangeLanguage(GameObject g) {
		// The language is switched before the title is read, so the title shows the new file's
		// "language" entry, or empty text if that entry is missing.
		Localize.Instance.ChangeLanguage(g.name);
		languageTitle.text = Localize.Instance.GetTextValue("language");
		SelectAndDeselect(g);
	}

	void SelectAndDeselect(GameObject selectedButton) {
		foreach(GameObject g in buttons) {
			if(selectedButton == g) {
				Image image = g.transform.Find("BG").gameObject.GetComponent<Image>();
				image.sprite = selectedLanguageButtonSprite;
			} else {
				Image image = g.transform.Find("BG").gameObject.GetComponent<Image>();
				image.sprite= deselectedLanguageButtonSprite;
			}
		}
	}

	void SelectAndDeselect(string selectedButtonName) {
		foreach(GameObject g in buttons) {
			if(selectedButtonName == g.name) {
				Image image = g.transform.Find("BG").gameObject.GetComponent<Image>();
				image.sprite = selectedLanguageButtonSprite;
			} else {
				Image image = g.transform.Find("BG").gameObject.GetComponent<Image>();
				image.sprite= deselectedLanguageButtonSprite;
			}
		}
	}
}

/*
 * Loads the chosen language's text from the Resources/Languages folder and keeps it as a
 * key-to-text map. Only the first instance initializes. The choice persists in PlayerPrefs, and a
 * first run falls back to the system language when it is listed, otherwise to English.
 * SaveDefaultLanguage can export Messages' fields as a CSV.
 */
using UnityEngine;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System;
using System.IO;

public class Localize : MonoBehaviour {

	public static Localize Instance;

	const string LANGUAGE_KEY = "LOCALIZE_KEY";
	bool isSaved=false;
	List<string> availableLanguages = new List<string>();
	List<string[]> keyValuePair = new List<string[]>();
	Dictionary<string,string> currentLanguageKeyPair = new Dictionary<string, string>();

	public enum Languages{
		English,
		Chinese,
		Portuguese,
		Indonesian,
		Korean,
		Italian,
		Dutch,
		German,
		Urdu,
		Japanese,
		Spanish,
		Swedish,
		Russian,
		Hebrew,
		Turkish,
		Vietnamese,
		Arabic,
		Romanian,
		Polish,
		Greek,
		French,
	}

	public static string currentLanguage=Localize.Languages.English.ToString();

	void Awake(){
		Init();
	}

	void Init(){
		// Later instances skip everything; InitAvailableLanguages must run before
		// GetAvailableLanguage consults the list.
		if(Instance ==null){
			InitAvailableLanguages();
			Instance = this;
			if(isSaved==false){
				isSaved=true;
				// GetString returns empty for a missing key, which triggers the fallback; a system
				// language outside the list yields English.
				currentLanguage = PlayerPrefs.GetString(LANGUAGE_KEY)==string.Empty?GetAvailableLanguage():PlayerPrefs.GetString(LANGUAGE_KEY);
				ChangeLanguage(currentLanguage);
			}
		}
	}

	string GetAvailableLanguage() {
		return availableLanguages.Contains(Application.systemLanguage.ToString())?Application.systemLanguage.ToString():Languages.English.ToString();
	}

	void InitAvailableLanguages() {
		availableLanguages.Add(Languages.English.ToString());
		availableLanguages.Add(Languages.Chinese.ToString());
		availableLanguages.Add(Languages.Portuguese.ToString());
		availableLanguages.Add(Languages.Indonesian.ToString());
		availableLanguages.Add(Languages.Korean.ToString());
		availableLanguages.Add(Languages.Italian.ToString());
		availableLanguages.Add(Languages.Dutch.ToString());
		availableLanguages.Add(Languages.German.ToString());
		availableLanguages.Add(Languages.Urdu.ToString());
		availableLanguages.Add(Languages.Japanese.ToString());
		availableLanguages.Add(Languages.Spanish.ToString());
		availableLanguages.Add(Languages.Swedish.ToString());
		availableLanguages.Add(Languages.Russian.ToString());
		availableLanguages.Add(Languages.Hebrew.ToString());
		availableLanguages.Add(Languages.Turkish.ToString());
		availableLanguages.Add(Languages.Vietnamese.ToString());
		availableLanguages.Add(Languages.Arabic.ToString());
		availableLanguages.Add(Languages.Romanian.ToString());
		availableLanguages.Add(Languages.Polish.ToString());
		availableLanguages.Add(Languages.Greek.ToString());
		availableLanguages.Add(Languages.French.ToString());
	}

	void SaveDefaultLanguage() {
		// Reflects over Messages' public fields and writes one "name,value" line each to the
		// persistentDataPath CSV, while ChangeLanguage reads from Resources instead.
		for(int i = 0; i < typeof(Messages).GetFields().Length; i++) {
			FieldInfo thisFieldInfo = typeof(Messages).GetFields()[i];
			keyValuePair.Add (new string[]{ thisFieldInfo.Name, thisFieldInfo.GetValue(null).ToString()});
		}
		string[][] output = new string[keyValuePair.Count][];
		for (int i = 0; i < output.Length; i++) {
			output [i] = keyValuePair [i];
		}
		int length = output.GetLength(0);
		string delimiter = ",";
		
		StringBuilder sb = new StringBuilder();
		
		for (int index = 0; index < length; index++)
			sb.AppendLine(string.Join(delimiter, output[index]));
		
		string path = GetPath();
		StreamWriter writer = File.CreateText(path);
		writer.WriteLine(string.Format("{0}",sb));
		writer.Close();
		
		ChangeLanguage(currentLanguage);
	}

	/// <summary>
	/// Lines are split on Environment.NewLine with blanks dropped. Each line is split at its first
	/// comma only, so "a,b,c" maps key a to "b,c". Lines without a comma are caught and skipped; a
	/// duplicate key makes Add throw.
	/// </summary>
	public void ChangeLanguage(string languageKey) {
		currentLanguageKeyPair.Clear();
		currentLanguage = languageKey;
		PlayerPrefs.SetString(LANGUAGE_KEY, currentLanguage);
		string[] split = new string[GetAllText().Split(new string[]{Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries).Length];
		for(int i = 0; i < split.Length; i++) {
			split[i] = GetAllText().Split(new string[]{Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries)[i];
		}
		for(int i = 0; i < split.Length; i++) {
			string word = split[i];
			string[] valueSplit = word.Split(new char[]{','},2);
			try{
				currentLanguageKeyPair.Add(valueSplit[0], valueSplit[1]);
			}catch(IndexOutOfRangeException e){
				Console.Write(e);
			}
		}
	}

	/// <summary>
	/// Logs the key; a missing key throws KeyNotFoundException, unlike GetTextValue, which returns
	/// empty.
	/// </summary>
	public string GetTextWithVariableKey(string key) {
		Debug.Log(key);
		return currentLanguageKeyPair[key];
	}

	public string GetTextValue(string key) {
		return currentLanguageKeyPair.ContainsKey(key)?currentLanguageKeyPair[key]:string.Empty;
	}

	public static string GetVariablesName(string variable) {
		return GetMemberName<string>(()=>variable);
	}

	/// <summary>
	/// For () =&gt; obj.Field this returns "Field"; a body that is not a member access makes the
	/// cast throw.
	/// </summary>
	public static string GetMemberName<T>(Expression<Func<T>> memberExpression)
	{
		MemberExpression expressionBody = (MemberExpression)memberExpression.Body;
		return expressionBody.Member.Name;
	}

	string GetAllText() {
		try{
			// A missing resource makes .text fail on null, so the catch returns empty and
			// ChangeLanguage builds an empty map.
			return ((TextAsset)Resources.Load("Languages/" + currentLanguage)).text;
		}catch{

			return string.Empty;
		}

	}

	string GetPath(){
		return Path.Combine(Application.persistentDataPath, currentLanguage + ".csv");
	}
}

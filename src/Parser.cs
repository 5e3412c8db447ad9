/*
 * Picks the localization language from the project config. Start copies the build's requested
 * language codes and the project's available codes into lists. SetLanguages then drops requested
 * codes the project lacks and sets Localization.language from what remains. If either config
 * object is null, only a warning is logged and this script leaves the language untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Parser : MonoBehaviour {
	/// <summary>
	/// Matched to sys_languages by index. GB and AU also map to English, so an English system gets
	/// the first of EN, GB and AU that the build lists; for example, a build of GB and DE gives GB.
	/// </summary>
	string[] languages = new string[] {
		"EN",
		"CN",
		"DE",
		"ES",
		"FR",
		"IT",
		"JP",
		"KR",
		"PL",
		"PT",
		"RU",
		"GB",
		"AU",
		"TR",
		"IN",
		"DK"
	};
	SystemLanguage[] sys_languages = new SystemLanguage[] { SystemLanguage.English, 
		SystemLanguage.Chinese, 
		SystemLanguage.German, 
		SystemLanguage.Spanish, 
		SystemLanguage.French, 
		SystemLanguage.Italian, 
		SystemLanguage.Japanese, 
		SystemLanguage.Korean, 
		SystemLanguage.Polish, 
		SystemLanguage.Portuguese, 
		SystemLanguage.Russian,
		SystemLanguage.English,
		SystemLanguage.English,
		SystemLanguage.Turkish,
		SystemLanguage.Indonesian,
		SystemLanguage.Danish
	};
	
	
	List<string> avaliable_languages;
	[HideInInspector]
	public List<string> build_languages;
	[HideInInspector]
	public string payment;
	void Start () {
		AMConfigsParser.AMProjectInfo project_info = AMConfigsParser.AMParseJsonConfig.GetAMProjectInfo ();
		AMConfigsParser.AMBuildParams build_params = AMConfigsParser.AMParseJsonConfig.GetAMBuildParams ();
		if (project_info != null && build_params != null) {
			build_languages = new List<string> ();
			for (int i = 0; i < build_params.language.Length; i++) {
				build_languages.Add (build_params.language [i]);
			}
			avaliable_languages = new List<string> ();
			for (int i = 0; i < project_info.availableLanguages.Length; i++) {
				avaliable_languages.Add (project_info.availableLanguages [i]);
			}
			// With an empty build list no selection runs, so this script leaves the language
			// untouched.
			if (build_languages.Count > 0) {
				SetLanguages();
			}
		}
		else {
			Debug.LogWarning ("MAD TEMPLATE WARNING: Parser could not found config files or AMConfigParser script. Localization isn't set!");
		}
	}

	private void SetLanguages()
	{
		List<string> unavailable = new List<string> ();
		// Unavailable codes are collected first and removed afterwards, because removing inside
		// this index loop would skip the element after each removal.
		for (int i = 0; i < build_languages.Count; i++) {
			if(!avaliable_languages.Contains(build_languages[i]))
			{
				Debug.LogError("MAD TEMPLATE WARNING: Language " + build_languages[i] + " is not avaliable for this project");
				unavailable.Add(build_languages[i]);
			}
		}
		foreach (string lang in unavailable)
		{
			build_languages.Remove (lang);
		}
		if (build_languages.Count == 0) {
			Debug.LogWarning("MAD TEMPLATE WARNING: No avaliable languages found!");
			return;
		}
		// With several build languages the system language picks one of them, falling back to
		// "EN".
		if (build_languages.Count > 1) {
			Localization.language = "EN";
			for (int i = 0; i < languages.Length; i++) {
				if (Application.systemLanguage == sys_languages [i] && build_languages.Contains(languages [i])) {
					Localization.language = languages [i];
					break;
				}
			}
		} else {
			// The single remaining code is the language, whether or not languages lists it.
			Localization.language = build_languages[0];
		}
	}
}

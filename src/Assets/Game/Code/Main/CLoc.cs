/*
 * Looks up localized strings by key in a table parsed from INI bytes, and tracks the current
 * language as an index into the user config's language list, starting from the platform's
 * language.
 */
using System.Collections.Generic;
using UnityEngine;


public class CLoc
{
    Dictionary<string, string> texts;
    int langIndex = 0;

    public CLoc() {
        // If the platform language is not in the list, langIndex stays 0; if it appears twice, the
        // last match wins.
        setLanguage(Plugins.getService().getLanguage());
    }


    public string getText(string key)
    {
        string res;
        // A missing key, a null key or a table not yet filled by parseTexts all land in the catch
        // and give "?".
        try {
            res = texts[key];
        } catch {
            Fwk.error("loc text id = '" + key + "' not found");
            res = "?";
        }
		return res;
    }


	public void parseTexts(byte[] data) {
        texts = Ini.parse(data);
	}

    public string getLanguage() {
        return ((CUserConfig)Config.getUserConfig()).languages[langIndex];
    }


    public void nextLanguage() {
        // Wraps around: with three languages, index 2 goes to 3 and is reset to 0.
        langIndex++;
        if (langIndex >= ((CUserConfig)Config.getUserConfig()).languages.Length) {
            langIndex = 0;
        }
    }


    public void setLanguage(string newLang) {
        for (int i = 0; i < ((CUserConfig)Config.getUserConfig()).languages.Length; i ++) {
            if (newLang == ((CUserConfig)Config.getUserConfig()).languages[i]) {
                langIndex = i;
            }
        }
    }

}

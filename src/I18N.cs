/*
 * Loads a semicolon-separated translation table from the i18n text resource into one Hashtable per
 * language, picks the table matching the system language as current, and answers lookups through
 * the static Get. Awake sets the shared instance and fills every table, so Get and any reader of
 * current depend on that Awake having run first.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class I18N : MonoBehaviour {
	/// <summary>
	/// Shared instance set in Awake; a later Awake on another instance replaces it.
	/// </summary>
	public static I18N _;

	public bool en;
	public bool de;
	public bool fr;
	public bool sp;
	public bool it;
	public bool nl;
	public bool po;
	public bool ko;
	public bool jp;
	public bool cs;
	public bool ct;
	public bool ru;
	public bool tu;

	public Hashtable English;
	public Hashtable German;
	public Hashtable French;
	public Hashtable Spanish;
	public Hashtable Italian;
	public Hashtable Dutch;
	public Hashtable Portuguese;
	public Hashtable Korean;
	public Hashtable Japanese;
	public Hashtable ChineseSimplified;
	public Hashtable ChineseTraditional;
	public Hashtable Russian;
	public Hashtable Turkish;
	
	/// <summary>
	/// Holds a reference to one of the language tables above, so other code can test which language
	/// is active with ==.
	/// </summary>
	public Hashtable current;

	private SystemLanguage locale;

	void Awake() {
		_ = this;
		English = new Hashtable();
		German = new Hashtable();
		French = new Hashtable();
		Spanish = new Hashtable();
		Italian = new Hashtable();
		Dutch = new Hashtable();
		Portuguese = new Hashtable();
		Korean = new Hashtable();
		Japanese = new Hashtable();
		ChineseSimplified = new Hashtable();
		ChineseTraditional = new Hashtable();
		Russian = new Hashtable();
		Turkish = new Hashtable();

		// Only the listed languages are matched; Dutch is never chosen here, and any other system
		// language falls back to English.
		locale = Application.systemLanguage;
		print(locale);
		if(IsLocaleIn(SystemLanguage.German)) {
			current = German;
		} else if(IsLocaleIn(SystemLanguage.French)) {
			current = French;
		} else if(IsLocaleIn(SystemLanguage.Spanish)) {
			current = Spanish;
		} else if(IsLocaleIn(SystemLanguage.Italian)) {
			current = Italian;
		} else if(IsLocaleIn(SystemLanguage.Portuguese)) {
			current = Portuguese;
		} else if(IsLocaleIn(SystemLanguage.Korean)) {
			current = Korean;
		} else if(IsLocaleIn(SystemLanguage.Japanese)) {
			current = Japanese;
		} else if(IsLocaleIn(SystemLanguage.Chinese, SystemLanguage.ChineseSimplified)) {
			current = ChineseSimplified;
		} else if(IsLocaleIn(SystemLanguage.ChineseTraditional)) {
			current = ChineseTraditional;
		} else if(IsLocaleIn(SystemLanguage.Russian)) {
			current = Russian;
		} else if(IsLocaleIn(SystemLanguage.Turkish)) {
			current = Turkish;
		} else {
			current = English;
		}

		// Throws a null reference on the next line if no TextAsset named i18n exists under a
		// Resources folder.
		TextAsset data = Resources.Load("i18n") as TextAsset;
		StringReader sr = new StringReader(data.text);
		// The first line is a header row and is discarded; the second read fetches the first data
		// line.
		string line = sr.ReadLine();
		line = sr.ReadLine();
		while(line != null) {
			// Column 0 is the key and columns 1 to 13 follow the table order English through
			// Turkish; a line with fewer than 14 fields, including an empty line, throws an index
			// error, and a semicolon inside a text shifts every later column.
			string[] values = line.Split(';');
			// Hashtable.Add throws on a key already present, so each key may appear only once in
			// the file.
			English.Add(values[0], values[1]);
			German.Add(values[0], values[2]);
			French.Add(values[0], values[3]);
			Spanish.Add(values[0], values[4]);
			Italian.Add(values[0], values[5]);
			Dutch.Add(values[0], values[6]);
			Portuguese.Add(values[0], values[7]);
			Korean.Add(values[0], values[8]);
			Japanese.Add(values[0], values[9]);
			ChineseSimplified.Add(values[0], values[10]);
			ChineseTraditional.Add(values[0], values[11]);
			Russian.Add(values[0], values[12]);
			Turkish.Add(values[0], values[13]);
			line = sr.ReadLine();
		}
	}

	public static string Get(string key) {
		// Unknown keys are logged and give an empty string rather than null or the key itself.
		if(_.current.Contains(key)) {
			return _.current[key] as string;
		} else {
			Debug.Log("unknown I18N key: " + key);
			return string.Empty;
		}
	}

	bool IsLocaleIn(params SystemLanguage[] languages) {
		foreach(SystemLanguage _locale in languages) {
			if(locale == _locale) {
				return true;
			}
		}
		return false;
	}
}

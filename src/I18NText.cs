/*
 * Sets a TextMesh or TypogenicText on this object to the translated text for i18nKey once at
 * start, optionally wrapped to a width, then applies the font size configured for whichever I18N
 * table is current. It reads the I18N instance, so that must already have loaded its tables, and a
 * TextMesh wins when both components are present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class I18NText : MonoBehaviour {
	public string i18nKey;
	public bool wrap = false;
	/// <summary>
	/// Width in world units as measured from renderer bounds; zero turns wrapping off even when
	/// wrap is set.
	/// </summary>
	public float wrapWidth = 0;

	public int enFontSize = 84;
	public int deFontSize = 84;
	public int frFontSize = 84;
	public int spFontSize = 84;
	public int itFontSize = 84;
	public int nlFontSize = 84;
	public int poFontSize = 84;
	public int koFontSize = 84;
	public int jpFontSize = 84;
	public int csFontSize = 84;
	public int ctFontSize = 84;
	public int ruFontSize = 84;
	public int tuFontSize = 84;

	private TextMesh textMesh;
	private TypogenicText typogenicText;

	void Start() {
		textMesh = GetComponent<TextMesh>();
		typogenicText = GetComponent<TypogenicText>();
		
		string format = "%s";
		// Translations store line breaks as the two characters backslash and n, which become real
		// newlines here.
		string value = I18N.Get(i18nKey).Replace("\\n", Environment.NewLine);
		if(wrap) {
			value = wrapLine(value, wrapWidth);
		}
		if(textMesh) {
			textMesh.text = format.Replace("%s", value);
		} else if(typogenicText) {
			typogenicText.Text = format.Replace("%s", value);
		}

		if(I18N._.current == I18N._.German) {
			if(textMesh) {
				textMesh.fontSize = deFontSize;
			} else if(typogenicText) {
				// TypogenicText takes a size rather than a point size, so the setting is divided
				// by 12.444; the default 84 gives about 6.75.
				typogenicText.Size = deFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.French) {
			if(textMesh) {
				textMesh.fontSize = frFontSize;
			} else if(typogenicText) {
				typogenicText.Size = frFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.Spanish) {
			if(textMesh) {
				textMesh.fontSize = spFontSize;
			} else if(typogenicText) {
				typogenicText.Size = spFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.Italian) {
			if(textMesh) {
				textMesh.fontSize = itFontSize;
			} else if(typogenicText) {
				typogenicText.Size = itFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.Dutch) {
			if(textMesh) {
				textMesh.fontSize = nlFontSize;
			} else if(typogenicText) {
				typogenicText.Size = nlFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.Portuguese) {
			if(textMesh) {
				textMesh.fontSize = poFontSize;
			} else if(typogenicText) {
				typogenicText.Size = poFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.Korean) {
			if(textMesh) {
				textMesh.fontSize = koFontSize;
			} else if(typogenicText) {
				typogenicText.Size = koFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.Japanese) {
			if(textMesh) {
				textMesh.fontSize = jpFontSize;
			} else if(typogenicText) {
				typogenicText.Size = jpFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.ChineseSimplified) {
			if(textMesh) {
				textMesh.fontSize = csFontSize;
			} else if(typogenicText) {
				typogenicText.Size = csFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.ChineseTraditional) {
			if(textMesh) {
				textMesh.fontSize = ctFontSize;
			} else if(typogenicText) {
				typogenicText.Size = ctFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.Russian) {
			if(textMesh) {
				textMesh.fontSize = ruFontSize;
			} else if(typogenicText) {
				typogenicText.Size = ruFontSize / 12.444f;
			}
		} else if(I18N._.current == I18N._.Turkish) {
			if(textMesh) {
				textMesh.fontSize = tuFontSize;
			} else if(typogenicText) {
				typogenicText.Size = tuFontSize / 12.444f;
			}
		} else {
			if(textMesh) {
				textMesh.fontSize = enFontSize;
			} else if(typogenicText) {
				typogenicText.Size = enFontSize / 12.444f;
			}
		}
	}

	/// <summary>
	/// Measures each distinct character by putting it alone into the TextMesh and reading the
	/// Renderer width, caching it in lookup, then rebuilds the text word by word, turning a word's
	/// leading space into a line break once the line width plus that word reaches w. With w 10,
	/// letters 3 wide and a space 2 wide, "ab cd" keeps "ab" at 6, then " cd" at 8 makes 14, giving
	/// "ab\ncd". It needs a TextMesh and Renderer on the object.
	/// </summary>
	string wrapLine(string s, float w) {
		if(w == 0 || s.Length <= 0) {
			return s;
		}

		Dictionary<char, float> lookup = new Dictionary<char, float>();

		char c;
		char[] chars = s.ToCharArray();
		float cw = 0;
		float tw = 0;
		float twwl = 0;
		string word = string.Empty;
		string wrappedLine = string.Empty;

		string saveText = textMesh.text;
		
		for(int i = 0; i < chars.Length; i++) {
			c = chars[i];

			if(lookup.ContainsKey(c)) {
				cw = lookup[c];
			} else {
				textMesh.text = string.Empty + c;
				cw = GetComponent<Renderer>().bounds.size.x;
				lookup.Add(c, cw);
			}

			// A space or the final character closes the word; a final non-space character is added
			// first, while a trailing space is dropped.
			if(c == ' ' || i == chars.Length - 1) {
				if(c != ' ') {
					word += c.ToString();
					tw += cw;
				}

				if(twwl + tw < w) {
					twwl += tw;
					wrappedLine += word;
				} else {
					twwl = tw;
					wrappedLine += word.Replace(" ", "\n");
				}

				word = string.Empty;
				tw = 0;
			}

			// Runs after a flush too, so the closing space starts the next word and is what a line
			// break replaces.
			word += c.ToString();
			tw += cw;
		}

		// Restores the text shown before measuring, which the loop overwrote.
		textMesh.text = saveText;
		
		return wrappedLine;
	}
}

/*
 * On Awake, rewrites Languages/englishPreset.txt under the data folder so each distinct key
 * appears once with @ as its value, dropping any existing translations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ReplaceEnglishPreset : MonoBehaviour
{
	private void Awake()
	{
		string path = Path.Combine(Application.dataPath, Path.Combine("Languages", "englishPreset.txt"));
		StreamReader streamReader = new StreamReader(path);
		string text = streamReader.ReadToEnd();
		streamReader.Close();
		string[] array = text.Split(new char[]
		{
			"\n"[0]
		});
		foreach (string text2 in array)
		{
			// Only the first character of "~~~" is used, so the key is the text before the first
			// tilde, trimmed, which also drops a trailing carriage return.
			string[] array3 = text2.Split(new char[]
			{
				"~~~"[0]
			});
			if (!this._translationDict.ContainsKey(array3[0].Trim()))
			{
				Debug.Log(array3[0]);
				this._translationDict.Add(array3[0].Trim(), "@");
			}
		}
		FileStream fileStream = File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
		fileStream.SetLength(0L);
		StreamWriter streamWriter = new StreamWriter(fileStream);
		int num = 0;
		foreach (string str in this._translationDict.Keys)
		{
			// The last entry gets no newline, so the file does not end with an empty line.
			if (num < this._translationDict.Count - 1)
			{
				streamWriter.Write(str + "~~~@\n");
			}
			else
			{
				streamWriter.Write(str + "~~~@");
			}
			num++;
		}
		streamWriter.Close();
		fileStream.Close();
	}

	private Dictionary<string, string> _translationDict = new Dictionary<string, string>();
}

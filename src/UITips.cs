/*
 * Runs a tip carousel. Awake reads the preset file for the current game language from the
 * Languages folder under Application.dataPath and builds a key-to-text table. It replaces each tip
 * Text whose content is a key, shows the first tip, and deactivates its own GameObject so the
 * panel starts hidden. SetActiveTipIndex shows only the image and text at one index and updates
 * the "( n / total )" counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class UITips : MonoBehaviour {
	public List<Image> _tipImages = new List<Image>();
	public List<Text> _tipTexts = new List<Text>();
	public int _currentTipCache;

	public Text _tipNumberDisplay;
	void Awake(){

		string directoryPath = Path.Combine(Application.dataPath, Path.Combine("Languages", GameObject.FindGameObjectWithTag("SteamManager").GetComponent<SteamManager>()._currentGameLanguage + "Preset" + ".txt") );
		StreamReader reader = new StreamReader(directoryPath);
		string readFileResult = reader.ReadToEnd();
		reader.Close();
		Dictionary<string,string> startingValues = new Dictionary<string,string>();
		string[] split1 = readFileResult.Split("\n"[0]);
		foreach(string str1 in split1){
			// This splits on each single '~'. "Tip1~~~A~~~B" yields seven parts, and index 3 is
			// "A". Lines with fewer than four parts are skipped, and a duplicate key keeps its
			// first value.
			string[] split2 = str1.Split("~~~"[0]);
			if(split2.Length > 3 && !startingValues.ContainsKey(split2[0].Trim())){
				startingValues.Add(split2[0].Trim(), split2[3].Trim());
			}
		}

		foreach(Text curText in _tipTexts){
			// The key is compared against the Text content without trimming.
			if(startingValues.ContainsKey(curText.text)){
				curText.text = startingValues[curText.text];
			}
		}

		SetActiveTipIndex(0);
		transform.gameObject.SetActive(false);
	}

	/// <summary>
	/// Indexes _tipImages and _tipTexts with the same value, so the index must be within both
	/// lists. Every other tip is hidden first.
	/// </summary>
	public void SetActiveTipIndex(int index){
		_currentTipCache = index;
		foreach(Text cur in _tipTexts){
			cur.enabled = false;
		}
		foreach(Image cur in _tipImages){
			cur.enabled = false;
		}
		_tipImages[_currentTipCache].enabled = true;
		_tipTexts[_currentTipCache].enabled = true;
		if(_tipNumberDisplay != null){
			// For example, index 0 with 5 texts shows "( 1 / 5 )".
			_tipNumberDisplay.text = "( " + (_currentTipCache + 1).ToString() + " / " + _tipTexts.Count.ToString() + " )";
		}
	}
}

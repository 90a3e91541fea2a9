/*
 * Builds the UI's translation table and its generated hover and error panels from per-language
 * text files, then drives every TextElementLoader through three setup phases spread over later
 * frames. Awake reads the language from the SteamManager-tagged object and loads the Preset,
 * HoverGenerate and ErrorGenerate files in that order, so a later file overrides an earlier one's
 * key. Each generated panel is instantiated under this canvas and recorded both by key and in a
 * hover or error list. Start walks the whole hierarchy, including those panels, then Invoke-chains
 * part two and part three, each waiting for a newer frame. _completeSetup turns true only after
 * part three.
 */
using System;
using System.Collections.Generic; 
using System.IO; 
using UnityEngine.UI; 
using UnityEngine;

public class CanvasLoader : MonoBehaviour {

	public GameObject _conveyorImage;
	public GameObject _mineTrackImage;
	public GameObject _loadStationImage;
	public GameObject _unloadStationImage; 
	/// <summary>
	/// Set only at the end of SetUpTextPartThree, after both generated lists have been hidden.
	/// </summary>
	public bool _completeSetup;

	public GameObject _uiHoverGeneratePrefab;
	public GameObject _uiErrorGeneratePrefab;
	bool _didAwakeCode;

	public string _currentGameLanguage = "English";
	/// <summary>
	/// Maps an English key to its translated text. For a key repeated in the preset, the first line
	/// wins; the generate files overwrite any existing entry.
	/// </summary>
	public Dictionary<string, string> _translationDict = new Dictionary<string, string>();
	/// <summary>
	/// Keyed by transform instance ID and filled with Add, so registering the same transform twice
	/// throws.
	/// </summary>
	public Dictionary<int, TextElementLoader> _textLoaderDict = new Dictionary<int, TextElementLoader>();
	/// <summary>
	/// A repeated key points at the newest panel, while older panels for that key stay in the hover
	/// or error list.
	/// </summary>
	public Dictionary<string, GameObject> _englishKeyToUIElement = new Dictionary<string, GameObject>();
	public List<GameObject> _hoverGenerates = new List<GameObject>();
	public List<GameObject> _errorGenerates = new List<GameObject>();

	public float _maxSizeBottomRight = 84.23932F;

	void Awake () {
		AwakeCode ();
	}

	public void AwakeCode () {

		// The flag is set before loading starts, so a failure inside the try is not retried by a
		// later call.
		if (!_didAwakeCode) {
			_didAwakeCode = true;

			// Any exception inside, such as a missing language file or no SteamManager-tagged
			// object, ends loading silently. Entries and panels made before it remain.
			try {


				_currentGameLanguage = GameObject.FindGameObjectWithTag("SteamManager").GetComponent<SteamManager>()._currentGameLanguage;
					
				// With preset!
				string filePath = System.IO.Path.Combine (Application.dataPath,System.IO.Path.Combine("Languages", _currentGameLanguage + "Preset.txt"));
				StreamReader reader = new StreamReader (filePath);
				string totalFile = reader.ReadToEnd ();
				reader.Close ();
				// Indexing a string literal with [0] yields a single char, so lines split on
				// newline and fields split on each single tilde. A line "KEY~~~Text" gives ["KEY",
				// "", "", "Text"], which is why the text sits at index 3 and a line needs more
				// than three parts.
				string[] lineBreaks = totalFile.Split ("\n" [0]);
				foreach (string currentLine in lineBreaks) {
					string[] tabBreaks = currentLine.Split ("~~~" [0]);

					if (tabBreaks.Length > 3 && !_translationDict.ContainsKey(tabBreaks[0].Trim())) {
						// Backticks in preset text become line breaks; the generate files do not
						// convert them.
						_translationDict.Add (tabBreaks [0].Trim (), tabBreaks [3].Replace("`", "\n").Trim ());
					} 
				}
			

				// Get Hover Generates
				GameObject currentlyLoadedGenerate = null;
				filePath = System.IO.Path.Combine (Application.dataPath,System.IO.Path.Combine("Languages", _currentGameLanguage + "HoverGenerate.txt"));
				reader = new StreamReader (filePath);
				totalFile = reader.ReadToEnd ();
				reader.Close ();
				lineBreaks = totalFile.Split ("\n" [0]);
				foreach (string currentLine in lineBreaks) {
					string[] tabBreaks = currentLine.Split ("~~~" [0]);
					// A blank line has no text field.
					if (tabBreaks.Length < 4) {
						continue;
					}

					// A key already loaded, from the preset or an earlier line, takes this line's
					// text and hint.
					_translationDict [tabBreaks [0].Trim ()] = tabBreaks [3].Trim ();


					currentlyLoadedGenerate = Instantiate (_uiHoverGeneratePrefab, this.transform) as GameObject;
					// A new child is last, at childCount - 1, so moving it to childCount - 2 keeps
					// the previously last child drawn on top. With five children after
					// Instantiate, the panel moves from index 4 to 3.
					currentlyLoadedGenerate.transform.SetSiblingIndex (this.transform.childCount - 2);
					_englishKeyToUIElement[tabBreaks[0].Trim()] = currentlyLoadedGenerate;
					currentlyLoadedGenerate.GetComponent<TextElementLoader> ()._myTextElement.text = tabBreaks [3].Trim ();
					currentlyLoadedGenerate.GetComponent<TextElementLoader> ()._myLoadIdentity = tabBreaks [0].Trim ();
					_hoverGenerates.Add (currentlyLoadedGenerate);
				}

				// Now with ERRORS!
				filePath = System.IO.Path.Combine (Application.dataPath,System.IO.Path.Combine("Languages", _currentGameLanguage + "ErrorGenerate.txt"));
				reader = new StreamReader (filePath);
				totalFile = reader.ReadToEnd ();
				reader.Close ();
				lineBreaks = totalFile.Split ("\n" [0]);
				foreach (string currentLine in lineBreaks) {
					string[] tabBreaks = currentLine.Split ("~~~" [0]);
					if (tabBreaks.Length < 4) {
						continue;
					}

					// Exactly four parts means key and text only; more parts carry icon names and
					// use the taller layout below.
					if (tabBreaks.Length < 5) {
						_translationDict [tabBreaks [0].Trim ()] = tabBreaks [3].Trim ();

						currentlyLoadedGenerate = Instantiate (_uiErrorGeneratePrefab, this.transform) as GameObject;
						currentlyLoadedGenerate.transform.SetSiblingIndex (this.transform.childCount - 2);
						_englishKeyToUIElement[tabBreaks[0].Trim()] = currentlyLoadedGenerate;
						currentlyLoadedGenerate.GetComponent<TextElementLoader> ()._myTextElement.text = tabBreaks [3].Trim ();
						currentlyLoadedGenerate.GetComponent<TextElementLoader> ()._myLoadIdentity = tabBreaks [0].Trim ();
						_errorGenerates.Add (currentlyLoadedGenerate);
					} else {

						// Lines with icons get a trailing line break in both the table and the
						// shown text, and 2.1 times the prefab's line spacing.
						_translationDict [tabBreaks [0].Trim ()] = tabBreaks [3].Trim () + "\n";

						currentlyLoadedGenerate = Instantiate (_uiErrorGeneratePrefab, this.transform) as GameObject;
						currentlyLoadedGenerate.transform.SetSiblingIndex (this.transform.childCount - 2);
						_englishKeyToUIElement[tabBreaks[0].Trim()] = currentlyLoadedGenerate;
						currentlyLoadedGenerate.GetComponent<TextElementLoader> ()._myTextElement.lineSpacing = currentlyLoadedGenerate.GetComponent<TextElementLoader> ()._myTextElement.lineSpacing * 2.1F;
						currentlyLoadedGenerate.GetComponent<TextElementLoader> ()._myLoadIdentity = tabBreaks [0].Trim ();
						currentlyLoadedGenerate.GetComponent<TextElementLoader> ()._myTextElement.text = tabBreaks [3].Trim () + "\n";
						_errorGenerates.Add (currentlyLoadedGenerate);

						// Create and sort images!
						Vector3 tempVector = currentlyLoadedGenerate.GetComponent<TextElementLoader> ()._myTextElement.rectTransform.localPosition;
						// The icon row starts 72 units left of and 35 below the text element's
						// local position.
						tempVector = new Vector3 (tempVector.x-72, tempVector.y-35, 0);
						// Icon names sit at parts 6, 9, 12 and so on, because each "~~~" adds two
						// empty parts. The x step accumulates: (i-6)*13 adds 0, 39 and then 78, so
						// the icons land at offsets 0, 39 and 117 from the start.
						for (int i = 6; i < tabBreaks.Length; i = i + 3) {
							GameObject imageToUse = GetImageFromString (tabBreaks [i].Trim ());
							// The position advances before the null check, so an unknown name
							// still leaves its gap in the row.
							tempVector = new Vector3 (tempVector.x + (((i - 6)) * 13), tempVector.y, tempVector.z);
							// An unknown icon name gives null here, and no icon is placed.
							if (imageToUse == null) {
								continue;
							}
							GameObject currentlyLoadedImage = Instantiate (imageToUse, currentlyLoadedGenerate.transform) as GameObject;
							currentlyLoadedImage.transform.localPosition = tempVector;
						}
					
					}
				}


			} catch (Exception) {
			}
	
		}

	}

	// For error icons only
	public GameObject GetImageFromString (string imageName) {
		// Maps the four icon names used in ErrorGenerate lines to their assigned prefabs; any
		// other name gives null.
		switch (imageName) {
		case "_conveyorImage": return _conveyorImage;
		case "_mineTrackImage": return _mineTrackImage;
		case "_loadStationImage": return _loadStationImage;
		case "_unloadStationImage": return _unloadStationImage;
		default: return null;
		}
	}

	/// <summary>
	/// Frame in which the latest phase ran; parts two and three proceed only once Time.frameCount
	/// has moved past it.
	/// </summary>
	int _startFrame;

	// Use this for initialization
	void Start () {
		_startFrame = Time.frameCount;
		// Start follows this object's Awake, so the panels made in AwakeCode are walked too.
		SetUpTextPartOne (this.transform);
		// Forces a canvas layout pass so that part one's changes are applied before the delayed
		// part two.
		Canvas.ForceUpdateCanvases ();
		Invoke ("SetUpTextPartTwo", 0.01F);
	}

	void SetUpTextPartOne (Transform aT) {
		// Children are handled before their parent, depth first, over the whole subtree including
		// inactive children.
		foreach(Transform child in aT)
		{
			SetUpTextPartOne (child);
		}

		TextElementLoader localLoader = aT.GetComponent<TextElementLoader> ();
		if (localLoader != null) {
			_textLoaderDict.Add (aT.GetInstanceID (), localLoader);
			localLoader.SetUpTextPartOne ();
		}

		TextElementLoaderNoAdjust localLoaderTwo = aT.GetComponent<TextElementLoaderNoAdjust> ();
		if (localLoaderTwo != null) {
			localLoaderTwo.SetUpText ();
		}
	}

	void SetUpTextPartTwo () {
		// If the invoke lands in the same frame as the previous phase, it reschedules itself every
		// 0.01 s until a later frame.
		if (Time.frameCount > _startFrame) {
			foreach (TextElementLoader currentLoader in _textLoaderDict.Values) {
				currentLoader.SetUpTextPartTwo ();
			}
			// Error panels are hidden after part two, while hover panels stay active until part
			// three has run.
			foreach (GameObject currentGenerate in _errorGenerates) {
				currentGenerate.gameObject.SetActive (false);
			}
			Canvas.ForceUpdateCanvases ();
			_startFrame = Time.frameCount;
			Invoke ("SetUpTextPartThree", 0.01F);
		} else {
			Invoke ("SetUpTextPartTwo", 0.01F);
		}
	}

	void SetUpTextPartThree () {
		if (Time.frameCount > _startFrame) {
			foreach (TextElementLoader currentLoader in _textLoaderDict.Values) {
				currentLoader.SetUpTextPartThree ();
			}
			foreach (GameObject currentGenerate in _hoverGenerates) {
				currentGenerate.gameObject.SetActive (false);
			}

			_completeSetup = true;
		} else {
			Invoke ("SetUpTextPartThree", 0.01F);
		}
	}


	/// <summary>
	/// Single-pass variant that calls each loader's SetUpText. It adds to the same dictionary with
	/// Add, so running it over transforms already registered by SetUpTextPartOne would throw on
	/// duplicate IDs.
	/// </summary>
	void SetUpText (Transform aT) {
		foreach(Transform child in aT)
		{
			SetUpText (child);
		}

		TextElementLoader localLoader = aT.GetComponent<TextElementLoader> ();
		if (localLoader != null) {
			_textLoaderDict.Add (aT.GetInstanceID (), localLoader);
			localLoader.SetUpText ();
		}

		TextElementLoaderNoAdjust localLoaderTwo = aT.GetComponent<TextElementLoaderNoAdjust> ();
		if (localLoaderTwo != null) {
			localLoaderTwo.SetUpText ();
		}
	}

  
}

/*
 * Builds the level-select list from the achievement save file once the root translator reports it
 * is ready. StartCode decodes MiniSaveInfo.sav into per-level flags and per-save records. It then
 * walks the child scenario selects in hierarchy order, applying unlock thresholds, completion and
 * medallion icons, and restoring the last selected scenario. When a level's stored flags lag
 * behind its saves, the corrected text is written back as Base64.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class UILevelScenarioSelectSetup : MonoBehaviour {
//Variables set internally:
	public Image _cachedSelection;
	
//Code:
	void Start () {
		this.WaitForTranslation ();
	}
	
	void WaitForTranslation(){
		if (this.transform.root.GetComponent<CanvasTranslatorSelectionScreen> ()._trulyAwake) {
			StartCode ();
		} else {
			// Polls every 0.01 s until the translator has finished, so descriptions are translated
			// before the buttons are set up.
			this.Invoke ("WaitForTranslation", 0.01f);
		}
	}

	void StartCode(){
		SaveGameManager saveManager = Camera.main.transform.GetComponent<SaveGameManager>();

		//This is for achieving goals.
		string miniGameSavePath = Path.Combine(Path.Combine(Application.dataPath, "Saves"), "MiniSaveInfo.sav");

		saveManager.LevelInfoMenuCreateDefault ();

		//Read text from file
		FileStream filestreamOpen = File.Open(miniGameSavePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
		StreamReader sr = new StreamReader(filestreamOpen);
		string levelAchivementDavedText = sr.ReadToEnd();
		sr.Close();
		byte[] data = SaveGameManager.FromBase64Records(levelAchivementDavedText);
		levelAchivementDavedText = System.Text.Encoding.UTF8.GetString(data);

		Dictionary<string, List<bool>> levelNameToAchievementSaveLoadInfo = new Dictionary<string,List<bool>>();
		Dictionary<string, List<List<string>>> levelNametoAchievementSaveTexts = new Dictionary<string, List<List<string>>>();

		//Read individual lines
		string[] lines = levelAchivementDavedText.Split (new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		string updatedFile = string.Empty;
		bool update = false;
		foreach (string line in lines) {
			string[] parts = line.Split (new char[]{'~'}, System.StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length > 1) {
				bool anyComplete = false;
				bool anyMedallion = false;
				int location = 4;
				List<List<string>> nameCompletedMedalionDate = new List<List<string>>();
				// Each line is a level name and three flags, followed by groups of five fields per
				// save. Example: 'Mars~True~False~False~A~True~False~d1~d2' has nine parts and one
				// group at index 4. Because anyComplete becomes true, the level's flags become
				// [True, True, False] and the line is rewritten with its third field set to True.
				for(; location < parts.Length; location += 5){
					List<string> l1 = new List<string>();
					nameCompletedMedalionDate.Add(l1);
					l1.Add (parts[location]);//Save game name.
					l1.Add (parts[location+1]);//completed
					if(bool.Parse (parts[location+1])){
						anyComplete = true;
					}
					l1.Add (parts[location+2]);//gotMedallion.
					if(bool.Parse (parts[location+2])){
						anyMedallion = true;
					}
					l1.Add (parts[location+3]);//Date of achievement completion
					l1.Add (parts[location+4]);//Gold Date of achievement completion
				}
				// Trimming happens after the groups are copied, so only the level name, the three
				// flags and the rewritten line use trimmed text.
				for(int i = 0; i < parts.Length; i++){
					parts[i] = parts[i].Trim();
				}
				// Index 1 counts toward levels beaten and index 2 toward medallions. Index 0
				// decides below whether the level receives its saves or is disabled.
				List<bool> completedMedalion = new List<bool>();
				completedMedalion.Add(bool.Parse (parts [1]));
				completedMedalion.Add(bool.Parse (parts [2]) || anyComplete);
				completedMedalion.Add(bool.Parse (parts [3]) || anyMedallion);
				// Each level name may appear on only one line, since Dictionary.Add throws on a
				// repeated key.
				levelNameToAchievementSaveLoadInfo.Add(parts[0], completedMedalion);
				levelNametoAchievementSaveTexts.Add(parts[0], nameCompletedMedalionDate);

				if((anyComplete &&(! bool.Parse (parts [2]))) || (anyMedallion && (! bool.Parse (parts [3])))){
					update = true;
					updatedFile += parts[0] + "~" + parts[1] + "~" + (bool.Parse (parts [2]) || anyComplete).ToString() + "~" + (bool.Parse (parts [3]) || anyMedallion).ToString();
					location = 4;
					for(; location < parts.Length; location++){
						updatedFile += "~" + parts[location];
					}
					updatedFile += "\n";
				}
				else{
					updatedFile += line + "\n";
				}
			}
		}

		// currentID counts only children that carry a UILevelSelectScenarioSelect. It is compared
		// with the stored lastSelectedScenarioIndex, which PlayerPrefs returns as 0 when nothing
		// has been stored.
		int currentID = 0;
		foreach (Transform childScenarioSelect in this.transform) {
			UILevelSelectScenarioSelect currentSelect = childScenarioSelect.GetComponent<UILevelSelectScenarioSelect>();
			if(currentSelect != null){
				// Called explicitly so the description is translated even if that child's Awake
				// has not yet run.
				currentSelect.AwakeCode ();

				// Meeting a threshold sets index 0 true for this level only, and only if the level
				// has a line in the file. Falling short disables the button.
				if(currentSelect._requiresNLevelsBeatenToUnlock > 0){
					int beatenCount = 0;
					foreach(List<bool> completion in levelNameToAchievementSaveLoadInfo.Values){
						if(completion[1]){
							++beatenCount;
						}
					}
					Debug.Log ("beatenCount: " + beatenCount);


					if(beatenCount < currentSelect._requiresNLevelsBeatenToUnlock){
						Debug.Log ("childScenarioSelect.DisableMyButton ();");
						currentSelect.DisableMyButton ();
					}
					else{
						if(levelNameToAchievementSaveLoadInfo.ContainsKey(currentSelect._levelName)){
							levelNameToAchievementSaveLoadInfo[currentSelect._levelName][0] = true;
						}
					}
				}

				if(currentSelect._requiresNMedallionsToUnlock > 0){
					int medalionCount = 0;
					foreach(List<bool> completion in levelNameToAchievementSaveLoadInfo.Values){
						if(completion[2]){
							++medalionCount;
						}
					}
					if(medalionCount < currentSelect._requiresNMedallionsToUnlock){
						currentSelect.DisableMyButton ();
					}
					else{
						if(levelNameToAchievementSaveLoadInfo.ContainsKey(currentSelect._levelName)){
							levelNameToAchievementSaveLoadInfo[currentSelect._levelName][0] = true;
						}
					}
				}


				// A level with no line in the file, or whose index 0 is still false, is disabled.
				if(levelNameToAchievementSaveLoadInfo.ContainsKey(currentSelect._levelName)){
					if(levelNameToAchievementSaveLoadInfo[currentSelect._levelName][0]){
						currentSelect.AddSaveInfos(levelNametoAchievementSaveTexts[currentSelect._levelName]);
						if(levelNameToAchievementSaveLoadInfo[currentSelect._levelName][1]){
							currentSelect.EnableCompleted();
						}
						if(levelNameToAchievementSaveLoadInfo[currentSelect._levelName][2]){
							currentSelect.EnableMedalion();
						}
						if(currentID == PlayerPrefs.GetInt("lastSelectedScenarioIndex")){
							currentSelect.SelectMyButtonInstantPlanetJump();
						}
					}
					else{
						currentSelect.DisableMyButton();
					}
				}
				else{
					currentSelect.DisableMyButton ();
				}
				++currentID;
			}
		}
		if (update) {
			filestreamOpen = File.Open (miniGameSavePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
			// Truncates before writing so that a shorter text leaves no old bytes behind.
			filestreamOpen.SetLength (0);
			StreamWriter sw1 = new StreamWriter (filestreamOpen);
			byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes (updatedFile);
			sw1.Write (System.Convert.ToBase64String (plainTextBytes));
			sw1.Close ();
			filestreamOpen.Close ();
		}
	}
}

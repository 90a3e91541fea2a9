/*
 * Writes the scene's save objects to a per-level file, and keeps a separate index file,
 * Saves/MiniSaveInfo.sav under Application.dataPath, that lists levels and the saves made for
 * them. Each index line reads level~flag~flag~flag followed, for each save, by name~completed
 * goals~extractor badge~months~start-level flag. Each line is UTF-8 encoded, Base64 encoded on its
 * own and appended, and FromBase64Records turns the file back into text. SaveScene runs the six
 * object dictionaries through SaveMe and then updates the index through LevelInfoMenuSave, while
 * LevelInfoDeleteSave removes an index entry and its save file. Update turns inspector flags into
 * one-shot calls.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

public class SaveGameManager : MonoBehaviour {

	/// <summary>
	/// The six dictionaries are written in order 0 to 5, so the dictionary an object sits in
	/// decides its position in the save file.
	/// </summary>
	public Dictionary<int,SaveGameObject> _saveDict0 = new Dictionary<int,SaveGameObject>(); 

	public Dictionary<int,SaveGameObject> _saveDict1 = new Dictionary<int,SaveGameObject>(); 

	public Dictionary<int,SaveGameObject> _saveDict2 = new Dictionary<int,SaveGameObject>(); 

	public Dictionary<int,SaveGameObject> _saveDict3 = new Dictionary<int,SaveGameObject>(); 

	public Dictionary<int,SaveGameObject> _saveDict4 = new Dictionary<int,SaveGameObject>(); 

	public Dictionary<int,SaveGameObject> _saveDict5 = new Dictionary<int,SaveGameObject>(); 

	/// <summary>
	/// Emptied before and after every SaveScene, so nothing in it outlives one save.
	/// </summary>
	public Dictionary<int,SaveGameObject> _tempTransformDict = new Dictionary<int, SaveGameObject>(); 

	/// <summary>
	/// When set, the months value stored in the index is 0 instead of the counted months.
	/// </summary>
	public bool _forceTime0Developer;

	public string _levelName;

	public string _saveName;


	public SceneLoader _loader;

	public bool _shouldSave;
	public bool _shouldLoadScene;

	/// <summary>
	/// Setting this in the inspector overwrites the index with the default level list on the next
	/// Update.
	/// </summary>
	public bool _developerWriteDefaultMiniSave; //Use for devving only!

	/// <summary>
	/// MiniSaveInfoParityCheck removes each name it finds in the index, leaving only the names the
	/// index lacks.
	/// </summary>
	public List<string> _expectedLevelNames = new List<string>();
	public List<string> _newLevelNamesAndInfo = new List<string>();

	public void JustStartedGameMiniSaveInfoUpdate()
	{
		string fullPath = Path.Combine(Path.Combine ( Application.dataPath , "Saves" ) , "MiniSaveInfo.sav");
		if(File.Exists(fullPath) == false)
		{
			DeveloperWriteDefaultMiniSaveInfo();
		}
		RepopulateMiniSaveInfo();
	}

	private void RepopulateMiniSaveInfo()
	{
	}

	private void ParityCheckMiniSaveInfo()
	{
	}

	/// <summary>
	/// On startup a missing index is replaced by the full default level list, not by the one-line
	/// default that LevelInfoMenuCreateDefault writes.
	/// </summary>
	void Start () {
		string fullPath = Path.Combine(Path.Combine ( Application.dataPath , "Saves" ) , "MiniSaveInfo.sav");
		if(File.Exists(fullPath) == false)
		{
			DeveloperWriteDefaultMiniSaveInfo();
		}
	}

	public void SaveScene()
	{
		// Level and save names come from the loader, so a save goes to whichever level and name
		// the loader last held.
		_levelName = _loader._loadLevelName;
		_saveName = _loader._loadFileString;
		// The save name is trimmed for the file name, as the index compares it. Example: level
		// "Level_Craters" and save " A1 " give Saves/Level_Craters/Level_CratersA1.sav.
		string fullPath =Path.Combine(Path.Combine ( Path.Combine (Application.dataPath ,"Saves") , _levelName ),_levelName  + _saveName.Trim() + ".sav");

		
		//starter levels are saved in the folder of the level without the starter prefix
		if(_loader._startLevel)
		{
			// Remove(0,7) strips the first seven characters, the length of "STARTER", so a starter
			// level shares its base level's folder while the file name keeps the full level name.
			string levelWithoutStarter = _levelName.Remove(0,7);
			
			fullPath = Path.Combine(Path.Combine ( Path.Combine (Application.dataPath ,"Saves") , levelWithoutStarter ),_levelName  + _saveName.Trim() + ".sav");
			
			
		}
		
		// OpenOrCreate keeps old content, so the length is cut to zero; otherwise a shorter save
		// would leave stale bytes from the previous one at its end.
		FileStream fileStream = File.Open( fullPath,FileMode.OpenOrCreate, FileAccess.ReadWrite );
		fileStream.SetLength(0);
		
		_tempTransformDict.Clear(); //just to be safe


		StreamWriter streamWriter = new StreamWriter( fileStream );
		

		// The separator is the UTF-8 text WAIT plus a newline, Base64 encoded; it is written
		// between the six groups but not after the last, giving five separators.
		byte[] outbuf = System.Text.Encoding.UTF8.GetBytes("WAIT" + '\n');
		string saveInfo = Convert.ToBase64String(outbuf);

		foreach(SaveGameObject sgo in _saveDict0.Values)
		{
			sgo.SaveMe(streamWriter,this);
		}
		streamWriter.Write(saveInfo); 

		foreach(SaveGameObject sgo in _saveDict1.Values)
		{
			sgo.SaveMe(streamWriter,this);
		}
		streamWriter.Write(saveInfo); 
		
		foreach(SaveGameObject sgo in _saveDict2.Values)
		{
			sgo.SaveMe(streamWriter,this);
		}
		streamWriter.Write(saveInfo); 
		
		foreach(SaveGameObject sgo in _saveDict3.Values)
		{
			sgo.SaveMe(streamWriter,this);
		}
		streamWriter.Write(saveInfo); 

		foreach(SaveGameObject sgo in _saveDict4.Values)
		{
			sgo.SaveMe(streamWriter,this);
		}
		streamWriter.Write(saveInfo); 
		
		foreach(SaveGameObject sgo in _saveDict5.Values)
		{
			sgo.SaveMe(streamWriter,this);
		}

		// Closing the writer flushes its buffer into the stream, which is closed afterwards.
		streamWriter.Close();

		_tempTransformDict.Clear(); //just to be safe

		fileStream.Close();
		// The index is updated only for a non-empty save name, with the starter prefix removed
		// from the level name when the name contains STARTER.
		if(_saveName != string.Empty)
		{
			if(_levelName.Contains("STARTER"))
			{
				string levelWithoutStarter = _levelName.Remove(0,7);
				LevelInfoMenuSave(levelWithoutStarter, _saveName);
			}
			else
			{
				LevelInfoMenuSave(_levelName, _saveName);
			}
		}
	}

	/// <summary>
	/// The writers encode each record on its own and write the pieces back to back, each with its
	/// own padding; every four characters decode on their own, so the text is read four at a time.
	/// </summary>
	public static byte[] FromBase64Records(string text)
	{
		// Text whose length is not a multiple of four loses its last one to three characters;
		// empty text yields an empty array.
		List<byte> bytes = new List<byte>();
		for(int i = 0; i + 4 <= text.Length; i += 4)
		{
			// Example: "Level_Craters~True~False~False" plus a newline is 31 bytes, encoded as 44
			// characters whose last group carries "==" padding and decodes to the single final
			// byte.
			bytes.AddRange(Convert.FromBase64String(text.Substring(i, 4)));
		}
		return bytes.ToArray();
	}

	public void LoadScene()
	{
		// Uses _levelName and _saveName as last set by SaveScene or in the inspector.
		_loader.BegindLoadScene(_levelName,_saveName);
	}

	void Update () {
		// Each flag is cleared before its call, so each request runs once; in a single frame the
		// save runs before the load.
		if(_shouldSave)
		{
			_shouldSave = false;
			SaveScene();
		}
		if(_shouldLoadScene)
		{
			_shouldLoadScene = false;
			LoadScene();
		}

		if(_developerWriteDefaultMiniSave)
		{
			_developerWriteDefaultMiniSave = false;
			DeveloperWriteDefaultMiniSaveInfo();
		}
	}

	//delete a record in the info save for mini menu, so we never get double saves saved, and delete the save file itself
	public  void LevelInfoDeleteSave(string levelName, string saveName)
	{
		string fullPath = Path.Combine(Path.Combine ( Application.dataPath , "Saves" ) , "MiniSaveInfo.sav");

		// Makes sure the index exists before it is read.
		LevelInfoMenuCreateDefault ();

		FileStream fileStream = File.Open(fullPath,FileMode.OpenOrCreate, FileAccess.ReadWrite ); 
		StreamReader streamReader = new StreamReader( fileStream );
		string totalString = streamReader.ReadToEnd();
		streamReader.Close();

		byte[] decbuff = FromBase64Records(totalString);
		totalString = System.Text.Encoding.UTF8.GetString(decbuff);

		// Empty pieces are dropped, including the one after the final newline.
		string[] lines = totalString.Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);

		int writeLineNum= 0;
		string writeLineString = string.Empty;
		int i = 0;
		foreach(string line in lines)
		{
			string[] temp = line.Split (new char[]{'~'}, StringSplitOptions.RemoveEmptyEntries); 

			for(int z = 0; z < temp.Length; z++)
			{
				temp[z] = temp[z].Trim();
			}

			// The index is keyed by the level name without the starter prefix.
			if(temp[0] == levelName.Replace("STARTER", ""))
			{
				int saveLinePos = 0;
				writeLineNum = i;
				// Save entries start at field 4, after the level name and three flags, so a
				// position of 0 means the save was not found.
				if(temp.Length > 4)
				{
					for(int p = 4; p < temp.Length; p++)
					{
						if(temp[p] == saveName.Trim())
						{
							saveLinePos = p;
							break;
						}
					}
				}
				if(saveLinePos != 0)
				{
					//write only parts of the line, remove the name of the save, and its completion times
					writeLineString = temp[0];
					for(int x = 1; x < temp.Length;x++)
					{
						// Example: "Level_Craters~True~False~False~A1~3~True~12~False" with save
						// "A1" gives position 4, fields 4 to 8 are skipped and the line becomes
						// "Level_Craters~True~False~False".
						if(x != saveLinePos && x != saveLinePos+1 && x != saveLinePos+2 && x != saveLinePos+3 && x != saveLinePos+4)
						{
							writeLineString = writeLineString + '~' + temp[x];
						}
						
					}
				}
				// Only the first line for the level is considered.
				break;
			}
			i++;
		}
		// A level without a line, or a save not in its level's line, leaves every line as it was.
		if(writeLineString != string.Empty)
		{
			lines[writeLineNum] = writeLineString;
		}


		totalString = string.Empty;

		// Every line is rewritten, each encoded on its own, with no length filter, unlike
		// LevelInfoMenuSave.
		fileStream = File.Open(fullPath,FileMode.OpenOrCreate, FileAccess.ReadWrite ); 
		fileStream.SetLength(0);

		StreamWriter streamWriter = new StreamWriter( fileStream );

		foreach(string line in lines)
		{
			byte[] outbuff = System.Text.Encoding.UTF8.GetBytes(line + '\n');
			streamWriter.Write(Convert.ToBase64String(outbuff));
		}
		streamWriter.Close();
		
		fileStream.Close();


		//the main file
		if(levelName.Contains("STARTER"))
		{
			// The save file is found with the same path rule as SaveScene, chosen here by the
			// STARTER text in the name.
			string levelWithoutStarter = levelName.Remove(0,7);
			string tempFullPath = Path.Combine(Path.Combine ( Path.Combine (Application.dataPath ,"Saves") , levelWithoutStarter ),levelName  + saveName.Trim() + ".sav");
			
			File.Delete(tempFullPath);
		}
		else
		{
			string tempFullPath = Path.Combine(Path.Combine ( Path.Combine (Application.dataPath ,"Saves") , levelName ),levelName  + saveName.Trim() + ".sav");
			
			File.Delete(tempFullPath);
		}

	}

	public  void LevelInfoMenuCreateDefault()
	{
		string fullPath = Path.Combine(Path.Combine(Application.dataPath,"Saves"), "MiniSaveInfo.sav"); 
		// Only an absent index is created, holding the single line "A~True~False~False"; an
		// existing file is left as it is.
		if(File.Exists(fullPath) == false)
		{
			FileStream fileStream = File.Open( fullPath, FileMode.OpenOrCreate, FileAccess.ReadWrite );

			StreamWriter streamWriter = new StreamWriter( fileStream );

			byte[] outbuf = System.Text.Encoding.UTF8.GetBytes("A" + '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
			streamWriter.Write(Convert.ToBase64String(outbuf));
			

			streamWriter.Close();

			fileStream.Close();
		}
	}

	private void LevelInfoMenuLoad()
	{
		string fullPath = Path.Combine(Path.Combine(Application.dataPath,"Saves"), "MiniSaveInfo.sav"); 
		
		LevelInfoMenuCreateDefault ();
	}

	/// <summary>
	/// Finds the level's line and either appends a five-field entry for a new save name or
	/// overwrites the four fields after an existing one, with values read from components on the
	/// main camera.
	/// </summary>
	private void LevelInfoMenuSave(string levelName,string saveName)
	{
		
		string fullPath = Path.Combine(Path.Combine(Application.dataPath,"Saves"), "MiniSaveInfo.sav"); 
	
		LevelInfoMenuCreateDefault ();
		
		FileStream fileStream = File.Open(fullPath,FileMode.OpenOrCreate, FileAccess.ReadWrite ); 
		StreamReader streamReader = new StreamReader( fileStream );
		string totalString = streamReader.ReadToEnd();
		streamReader.Close();
		
		byte[] decbuff = FromBase64Records(totalString);
		totalString = System.Text.Encoding.UTF8.GetString(decbuff);

		string[] lines = totalString.Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
		
		int writeLineNum= 0;
		string writeLineString = string.Empty;
		int i = 0;

		foreach(string line in lines)
		{
			string[] temp = line.Split (new char[]{'~'}, StringSplitOptions.RemoveEmptyEntries); 

			for(int z = 0; z < temp.Length; z++)
			{
				temp[z] = temp[z].Trim();
			}

			// Unlike deletion, the level name is compared as given, so callers pass it with the
			// starter prefix already removed.
			if(temp[0] == levelName)
			{
				int saveLinePos = 0;
				writeLineNum = i;
				if(temp.Length > 4)
				{
					for(int p = 4; p < temp.Length; p++)
					{
						if(temp[p] == saveName.Trim())
						{
							saveLinePos = p;
							break;
						}
					}
				}
				if(saveLinePos == 0)//if the save name isnt found
				{
					//append the save name and its completion info to the line
					MarketSaturation marketSaturation = Camera.main.transform.GetComponent<MarketSaturation>();
					PowerConsumerManager powerConsumerManager = Camera.main.transform.GetComponent<PowerConsumerManager>();
					if(_forceTime0Developer)
					{
						// Field order is name, completed goals, extractor badge, months (0 here),
						// start-level flag; these are the five fields LevelInfoDeleteSave removes.
						writeLineString = line + '~' + saveName + '~' + marketSaturation._completedGoals.ToString() + '~' + marketSaturation._gotExtractorBadge.ToString() + '~' + (0).ToString() + '~' + _loader._startLevel.ToString();
					}
					else
					{
						writeLineString = line + '~' + saveName + '~' + marketSaturation._completedGoals.ToString() + '~' + marketSaturation._gotExtractorBadge.ToString() + '~' + powerConsumerManager._monthsCounted.ToString() + '~' + _loader._startLevel.ToString();
					}
					

				}
				else
				{
					//update the completion info of the existing save

					MarketSaturation marketSaturation = Camera.main.transform.GetComponent<MarketSaturation>();
					PowerConsumerManager powerConsumerManager = Camera.main.transform.GetComponent<PowerConsumerManager>();
					if(_forceTime0Developer)
					{
						// The four fields after the name are replaced; the name itself keeps its
						// stored spelling.
						temp[saveLinePos + 1] = marketSaturation._completedGoals.ToString();
						temp[saveLinePos + 2] = marketSaturation._gotExtractorBadge.ToString();
						temp[saveLinePos + 3] = (0).ToString();
						temp[saveLinePos + 4] = _loader._startLevel.ToString();
					}
					else
					{
						temp[saveLinePos + 1] = marketSaturation._completedGoals.ToString();
						temp[saveLinePos + 2] = marketSaturation._gotExtractorBadge.ToString();
						temp[saveLinePos + 3] = powerConsumerManager._monthsCounted.ToString();
						temp[saveLinePos + 4] = _loader._startLevel.ToString();
					}

					writeLineString = temp[0];
					for(int x = 1; x < temp.Length;x++)
					{
						writeLineString = writeLineString + '~' + temp[x];
					}
				}
				break;
			}
			i++;
		}
		// A level without a line leaves every line as it was.
		if(writeLineString != string.Empty)
		{
			lines[writeLineNum] = writeLineString;
		}
	
		totalString = string.Empty;
		
		fileStream = File.Open(fullPath,FileMode.OpenOrCreate, FileAccess.ReadWrite ); 
		
		fileStream.SetLength(0);
		
				
		StreamWriter streamWriter = new StreamWriter( fileStream );
		
		for(int l = 0; l < lines.Length; l++)
		{
			lines[l] = lines[l].Trim();
			// A line is written only if, after trimming, it has at least 18 characters;
			// "A~True~False~False" has exactly 18 and is kept.
			if(lines[l] != "\n" && lines[l] != string.Empty && lines[l].Length >= 18)
			{
				byte[] outbuff = System.Text.Encoding.UTF8.GetBytes(lines[l] + '\n');
				streamWriter.Write(Convert.ToBase64String(outbuff));
			}

		}
		streamWriter.Close();
		
		fileStream.Close();
	}

	//writes the default mini save info with all levels
	private void DeveloperWriteDefaultMiniSaveInfo()
	{
		// Truncates and rewrites the whole index, dropping every recorded save.
		string fullPath = Path.Combine(Path.Combine(Application.dataPath,"Saves"), "MiniSaveInfo.sav"); 

		FileStream fileStream = File.Open( fullPath, FileMode.OpenOrCreate, FileAccess.ReadWrite ); 

		fileStream.SetLength(0L);
		StreamWriter streamWriter = new StreamWriter( fileStream );

		byte[] outbuff = System.Text.Encoding.UTF8.GetBytes("B" + '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));

		//level addidions
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_BigCliffs"+ '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));

		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_Craters"+ '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));

		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_CoastLine"+ '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));
		
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_BigIslands"+ '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));
		
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_OpenSpace"+ '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));
		
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_BigLake"+ '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));
		
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_IslandHopper"+ '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));
		
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_CompactCanyon"+ '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));
		
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_BigCliffs_ResourceClusters"+ '~' + true.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));
		
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_Lakes"+ '~' + false.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));
		
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_CenterMesa"+ '~' + false.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));
		
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_OpenSpaceRocketsOnly"+ '~' + false.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));
		
		outbuff = System.Text.Encoding.UTF8.GetBytes("Level_BigLake_CenterResources"+ '~' + false.ToString() + '~' + false.ToString() + '~' + false.ToString() + '\n');
		streamWriter.Write(Convert.ToBase64String(outbuff));

		streamWriter.Close();
		
		fileStream.Close();
	}
	
	
	
	//compares the expected level names with whats in the file and removes the ones found from the list
	private void MiniSaveInfoParityCheck()
	{
		string fullPath = Path.Combine(Path.Combine(Application.dataPath,"Saves"), "MiniSaveInfo.sav"); 
		
		
		LevelInfoMenuCreateDefault (); //if we have no file create as such
		
		FileStream fileStream = File.Open(fullPath,FileMode.OpenOrCreate, FileAccess.ReadWrite );
		
		StreamReader streamReader = new StreamReader( fileStream );
		string totalString = streamReader.ReadToEnd();
		streamReader.Close();
		
		byte[] decbuff = FromBase64Records(totalString);
		totalString = System.Text.Encoding.UTF8.GetString(decbuff);
		
		string[] lines = totalString.Split(new char[]{'\n'}, StringSplitOptions.RemoveEmptyEntries);
		int i = 0;

		string totalFileWrite = string.Empty;

		foreach(string line in lines)
		{
			string[] temp = line.Split (new char[]{'~'}, StringSplitOptions.RemoveEmptyEntries);

			// The first field isn't trimmed here, unlike the other readers, so a name with
			// surrounding spaces will not match.
			if(_expectedLevelNames.Contains(temp[0]))
			{
				totalFileWrite = totalFileWrite + line + '\n';
				// List.Remove takes one occurrence, so a second line for a level is kept only if
				// its name appears twice in the list.
				_expectedLevelNames.Remove(temp[0]);
				i++;
			}
		}
	}
}

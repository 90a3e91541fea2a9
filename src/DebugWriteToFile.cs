/*
 * Mirrors Unity log messages into DebugLogPlayer.txt under the data path while enabled, but only
 * when the main camera exists and its TrainManager is enabled.
 */
using System.IO;
using UnityEngine;


public class DebugWriteToFile : MonoBehaviour {

	string _currentLog = string.Empty;



	void OnEnable() {
		Application.logMessageReceived += LogMessage;
	}

	void OnDisable() {
		Application.logMessageReceived -= LogMessage;
	}


	public void LogMessage(string message, string stackTrace, LogType type) {
		if (Camera.main != null) {
			if (Camera.main.transform.GetComponent<TrainManager>().enabled) {
				string filePath = Path.Combine(Application.dataPath, "DebugLogPlayer.txt");
				FileStream fileStream = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
				// Truncating and then writing the full _currentLog keeps the file equal to every
				// message gathered since load.
				fileStream.SetLength(0);


				StreamWriter write = new StreamWriter(fileStream);
				_currentLog = _currentLog + "----\n";
				_currentLog = _currentLog + "message: " + message + "\n";



				write.Write(_currentLog);
				write.Close();
				fileStream.Close();
			}
		}
	}
}

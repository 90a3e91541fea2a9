using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

namespace SaveGamePro
{
	/// <summary>
	/// Save game stream holds the buffer of one identifier.
	/// <para>For reading, the buffer is filled from where the settings say; for writing, Store puts the buffer there.</para>
	/// </summary>
	public class SaveGameStream
	{
		/// <summary>
		/// What the stream is opened for.
		/// </summary>
		public enum Operation
		{
			Read,
			Write
		}

		/// <summary>
		/// The buffers saved in the Memory location, by file path. They are lost when the game stops.
		/// </summary>
		protected internal static Dictionary<string, byte[]> m_Memory = new Dictionary<string, byte[]> ();

		/// <summary>
		/// The buffer.
		/// </summary>
		protected MemoryStream m_Stream;

		/// <summary>
		/// The settings that say where the buffer is kept.
		/// </summary>
		protected SaveGameSettings m_Settings;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveGamePro.SaveGameStream"/> class.
		/// </summary>
		/// <param name="settings">Settings.</param>
		/// <param name="stream">The buffer.</param>
		protected SaveGameStream (SaveGameSettings settings, MemoryStream stream)
		{
			m_Settings = settings;
			m_Stream = stream;
		}

		/// <summary>
		/// Gets the stream of the buffer.
		/// </summary>
		/// <value>The stream.</value>
		public Stream stream {
			get {
				return m_Stream;
			}
		}

		/// <summary>
		/// Creates the stream. For Read the saved data is loaded into the buffer, and a missing
		/// save throws; for Write the buffer starts empty.
		/// </summary>
		/// <returns>The stream.</returns>
		/// <param name="settings">Settings.</param>
		/// <param name="operation">Operation.</param>
		public static SaveGameStream CreateStream (SaveGameSettings settings, Operation operation)
		{
			if (operation == Operation.Write) {
				return new SaveGameStream (settings, new MemoryStream ());
			}

			byte[] data;
			switch (settings.saveLocation) {
			case SaveGameLocation.File:
			default:
				data = File.ReadAllBytes (settings.file.filePath);
				break;

			case SaveGameLocation.PlayerPrefs:
				data = Convert.FromBase64String (PlayerPrefs.GetString (settings.file.filePath));
				break;

			case SaveGameLocation.Memory:
				data = m_Memory [settings.file.filePath];
				break;
			}
			return new SaveGameStream (settings, new MemoryStream (data, false));
		}

		/// <summary>
		/// Stores the buffer where the settings say. The buffer may already be closed by the writer.
		/// </summary>
		public void Store ()
		{
			byte[] data = m_Stream.ToArray ();
			switch (m_Settings.saveLocation) {
			case SaveGameLocation.File:
			default:
				string directory = Path.GetDirectoryName (m_Settings.file.filePath);
				if (!string.IsNullOrEmpty (directory)) {
					Directory.CreateDirectory (directory);
				}
				File.WriteAllBytes (m_Settings.file.filePath, data);
				break;

			case SaveGameLocation.PlayerPrefs:
				PlayerPrefs.SetString (m_Settings.file.filePath, Convert.ToBase64String (data));
				PlayerPrefs.Save ();
				break;

			case SaveGameLocation.Memory:
				m_Memory [m_Settings.file.filePath] = data;
				break;
			}
		}
	}
}

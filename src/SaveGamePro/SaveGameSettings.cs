using System.IO;
using UnityEngine;

namespace SaveGamePro
{
	/// <summary>
	/// Save game settings tell the streams where the data of one identifier is kept.
	/// <para>Use Clone to get settings for an identifier without changing the original.</para>
	/// </summary>
	public class SaveGameSettings
	{
		/// <summary>
		/// The identifier. Under the File location it is a path relative to Application.persistentDataPath.
		/// </summary>
		protected string m_Identifier;

		/// <summary>
		/// The location where the data is saved.
		/// </summary>
		protected SaveGameLocation m_SaveLocation;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveGamePro.SaveGameSettings"/> class with the default location, File.
		/// </summary>
		public SaveGameSettings ()
			: this (SaveGameLocation.File)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveGamePro.SaveGameSettings"/> class for the identifier, in the default location.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		public SaveGameSettings (string identifier)
			: this (SaveGameLocation.File)
		{
			m_Identifier = identifier;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveGamePro.SaveGameSettings"/> class for the location.
		/// </summary>
		/// <param name="saveLocation">Save location.</param>
		public SaveGameSettings (SaveGameLocation saveLocation)
		{
			m_SaveLocation = saveLocation;
		}

		/// <summary>
		/// Gets the save location.
		/// </summary>
		/// <value>The save location.</value>
		public SaveGameLocation saveLocation {
			get {
				return m_SaveLocation;
			}
		}

		/// <summary>
		/// Gets the file of the identifier: a path under Application.persistentDataPath, or the
		/// identifier itself as the PlayerPrefs key.
		/// </summary>
		/// <value>The file.</value>
		public SaveGameFile file {
			get {
				if (m_SaveLocation == SaveGameLocation.PlayerPrefs) {
					return new SaveGameFile (m_Identifier, false);
				}
				// An identifier that ends with a separator names a directory.
				bool isDirectory = m_Identifier.EndsWith ("/") || m_Identifier.EndsWith ("\\");
				return new SaveGameFile (Path.Combine (Application.persistentDataPath, m_Identifier), isDirectory);
			}
		}

		/// <summary>
		/// Clone the settings for the specified identifier.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		public SaveGameSettings Clone (string identifier)
		{
			SaveGameSettings settings = new SaveGameSettings (m_SaveLocation);
			settings.m_Identifier = identifier;
			return settings;
		}
	}
}

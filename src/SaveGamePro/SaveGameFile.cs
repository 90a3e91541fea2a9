namespace SaveGamePro
{
	/// <summary>
	/// Where the settings keep one identifier: the file path, or the key under PlayerPrefs.
	/// </summary>
	public class SaveGameFile
	{
		/// <summary>
		/// The file path.
		/// </summary>
		protected string m_FilePath;

		/// <summary>
		/// Whether the path names a directory.
		/// </summary>
		protected bool m_IsDirectory;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveGamePro.SaveGameFile"/> class.
		/// </summary>
		/// <param name="filePath">File path.</param>
		/// <param name="isDirectory">If set to <c>true</c> the path names a directory.</param>
		public SaveGameFile (string filePath, bool isDirectory)
		{
			m_FilePath = filePath;
			m_IsDirectory = isDirectory;
		}

		/// <summary>
		/// Gets the file path.
		/// </summary>
		/// <value>The file path.</value>
		public string filePath {
			get {
				return m_FilePath;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the path names a directory.
		/// </summary>
		/// <value><c>true</c> if the path names a directory; otherwise, <c>false</c>.</value>
		public bool isDirectory {
			get {
				return m_IsDirectory;
			}
		}
	}
}

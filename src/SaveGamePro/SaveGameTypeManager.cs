using System.Collections.Generic;
using System;

namespace SaveGamePro
{
	/// <summary>
	/// Save game type manager keeps one converter per type.
	/// <para>The converters are the <see cref="SaveGamePro.SaveGameType"/> subclasses of this assembly, found when first needed.</para>
	/// </summary>
	public static class SaveGameTypeManager
	{
		/// <summary>
		/// The converters by the type they write and read.
		/// </summary>
		private static Dictionary<Type, SaveGameType> m_Types;

		/// <summary>
		/// Finds the converters and creates one of each.
		/// </summary>
		public static void Initialize ()
		{
			Dictionary<Type, SaveGameType> types = new Dictionary<Type, SaveGameType> ();
			foreach (Type t in typeof (SaveGameType).Assembly.GetTypes ()) {
				if (t.IsSubclassOf (typeof (SaveGameType)) && !t.IsAbstract) {
					SaveGameType saveGameType = (SaveGameType)Activator.CreateInstance (t);
					types [saveGameType.type] = saveGameType;
				}
			}
			m_Types = types;
		}

		/// <summary>
		/// Gets the converter of the type, or null when there is none. Every enum uses the converter of System.Enum.
		/// </summary>
		/// <returns>The converter.</returns>
		/// <param name="type">Type.</param>
		public static SaveGameType GetSaveGameTypeWithType (Type type)
		{
			if (m_Types == null) {
				Initialize ();
			}
			if (type.IsEnum) {
				type = typeof (Enum);
			}
			SaveGameType saveGameType;
			m_Types.TryGetValue (type, out saveGameType);
			return saveGameType;
		}

		/// <summary>
		/// Whether the type has a converter.
		/// </summary>
		/// <returns><c>true</c>, if the type has a converter, <c>false</c> otherwise.</returns>
		/// <param name="type">Type.</param>
		public static bool TypeExists (Type type)
		{
			return GetSaveGameTypeWithType (type) != null;
		}
	}
}

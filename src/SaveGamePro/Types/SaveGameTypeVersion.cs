/*
 * Stores a System.Version as four ints (major, minor, build, revision) and rebuilds it with the
 * constructor that matches its defined parts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SaveGamePro.Types
{
	public class SaveGameTypeVersion : SaveGameType
	{
		public SaveGameTypeVersion ()
			: base (typeof (System.Version))
		{
		}
		
		public override object Read (SaveGameReader saveGameReader)
		{
			int major = saveGameReader.Read<int>();
			int minor = saveGameReader.Read<int>();
			int build = saveGameReader.Read<int>();
			int revision = saveGameReader.Read<int>();
			// System.Version reports an unset Build or Revision as -1, so version 1.2 is saved as
			// 1, 2, -1, -1 and comes back through the two-argument constructor.
			if (build < 0) {
				return new System.Version(major, minor);
			}
			if (revision < 0) {
				return new System.Version(major, minor, build);
			}
			return new System.Version(major, minor, build, revision);
		}
		
		public override void Write (object data, SaveGameWriter saveGameWriter)
		{
			System.Version vec = (System.Version)data;
			saveGameWriter.Write(vec.Major);
			saveGameWriter.Write(vec.Minor);
			saveGameWriter.Write(vec.Build);
			saveGameWriter.Write(vec.Revision);
		}
	}
}

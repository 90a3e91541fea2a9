/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace SaveGamePro
{
	public class SaveGameWeb
	{
		public SaveGameWeb ()
		{
		}

	}
}

using System;
using UnityEngine;

namespace SaveGamePro
{
	/// <summary>
	/// Save game type is the converter of one type: how its values are written and read back.
	/// <para>Subclasses are found by the <see cref="SaveGamePro.SaveGameTypeManager"/>; they need a constructor without parameters.</para>
	/// </summary>
	public abstract class SaveGameType
	{
		/// <summary>
		/// The type this converter writes and reads.
		/// </summary>
		protected Type m_Type;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveGamePro.SaveGameType"/> class.
		/// </summary>
		/// <param name="type">The type this converter writes and reads.</param>
		public SaveGameType (Type type)
		{
			m_Type = type;
		}

		/// <summary>
		/// Gets the type this converter writes and reads.
		/// </summary>
		/// <value>The type.</value>
		public Type type {
			get {
				return m_Type;
			}
		}

		/// <summary>
		/// Reads a new value.
		/// </summary>
		/// <param name="saveGameReader">Save game reader.</param>
		public abstract object Read (SaveGameReader saveGameReader);

		/// <summary>
		/// Reads into an existing object. Only converters that override this can fill an object in place.
		/// </summary>
		/// <param name="saveGameReader">Save game reader.</param>
		/// <param name="outputObj">The object to fill.</param>
		public virtual void Read (SaveGameReader saveGameReader, object outputObj)
		{
			throw new NotSupportedException ("SaveGamePro: " + m_Type.Name + " can not be read into an existing object.");
		}

		/// <summary>
		/// Writes the value.
		/// </summary>
		/// <param name="data">The value.</param>
		/// <param name="saveGameWriter">Save game writer.</param>
		public abstract void Write (object data, SaveGameWriter saveGameWriter);

		/// <summary>
		/// Gets the component T of a new game object, adding it when the game object has none.
		/// </summary>
		/// <typeparam name="T">The component type.</typeparam>
		public static T GetOrCreate<T> () where T : Component
		{
			GameObject gameObject = new GameObject (typeof (T).Name);
			T component = gameObject.GetComponent<T> ();
			if (component == null) {
				component = gameObject.AddComponent<T> ();
			}
			return component;
		}
	}
}

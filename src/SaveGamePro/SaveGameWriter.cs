using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

namespace SaveGamePro
{
	/// <summary>
	/// Save game writter is where you save data.
	/// <para>Use the Write method to save a value to memory.</para>
	/// <para>When everything you need is written in memory you need to store your data to a file using the Dispose method.</para>
	/// </summary>
	public class SaveGameWriter : IDisposable
	{
		/// <summary>
		/// Stream to write on the buffer.
		/// </summary>
		protected Stream m_Stream;

		/// <summary>
		/// The save game stream. This is a handler for the buffer. When Dispose is called the buffer is stored in the hard drive.
		/// </summary>
		protected SaveGameStream m_SaveGameStream;

		/// <summary>
		/// The writer. This writer use the m_Stream to write.
		/// </summary>
		protected BinaryWriter m_Writer;

		/// <summary>
		/// The settings. This stores all the data and settings. The stream use the settings to know where and optionaly how to store the data.
		/// </summary>
		protected SaveGameSettings m_Settings;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveGamePro.SaveGameWriter"/> class.
		/// </summary>
		/// <param name="settings">Settings.</param>
		public SaveGameWriter (SaveGameSettings settings)
		{
			m_Settings = settings;
			// The buffer stream comes from the settings; every write below goes into it until
			// Dispose stores it.
			m_SaveGameStream = SaveGameStream.CreateStream (settings, SaveGameStream.Operation.Write);
			m_Stream = m_SaveGameStream.stream;
			m_Writer = new BinaryWriter (m_Stream);
			// The save event fires as soon as the writer is built, before any value is written.
			SaveGame.FireSave ();
		}

		/// <summary>
		/// Gets the stream. This stream has the buffer where the data is being written to.
		/// </summary>
		/// <value>The stream.</value>
		public Stream stream {
			get {
				return m_Stream;
			}
		}

		/// <summary>
		/// Gets the save game stream. This stream is responsible for writting the buffer into a file.
		/// </summary>
		/// <value>The save game stream.</value>
		public SaveGameStream saveGameStream {
			get {
				return m_SaveGameStream;
			}
		}

		/// <summary>
		/// Gets the writer.
		/// </summary>
		/// <value>The writer.</value>
		public BinaryWriter writer {
			get {
				return m_Writer;
			}
		}

		/// <summary>
		/// Gets the settings.
		/// </summary>
		/// <value>The settings.</value>
		public SaveGameSettings settings {
			get {
				return m_Settings;
			}
		}

		/// <summary>
		/// Create a new buffer and write to it.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		public static SaveGameWriter Create (string identifier)
		{
			return new SaveGameWriter(new SaveGameSettings(identifier));
		}

		/// <summary>
		/// Create a new buffer using settings and writes to it.
		/// </summary>
		/// <param name="settings">Settings.</param>
		public static SaveGameWriter Create (SaveGameSettings settings)
		{
			return new SaveGameWriter(settings);
		}

		/// <summary>
		/// Writes the specified obj which is a reference.
		/// </summary>
		/// <param name="obj">Object or value to be written.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Write<T> (T obj)
		{
			// The converter is chosen by the static type T, not by the runtime type of obj, so a
			// derived object passed as its base type is written as the base type.
			SaveGameType t = SaveGameTypeManager.GetSaveGameTypeWithType(typeof(T));
			t.Write (obj, this);
		}

		/// <summary>
		/// Writes a array of references.
		/// </summary>
		/// <param name="obj">Object or value to be written.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Write<T> (T[] obj)
		{
			// Length comes first so a reader knows how many elements follow; an empty array writes
			// only a zero. A null array throws here.
			m_Writer.Write (obj.Length);
			for (int i = 0; i < obj.Length; i++) {
				Write (obj [i]);
			}
		}

		/// <summary>
		/// Writes a matrix of references.
		/// </summary>
		/// <param name="obj">Object or value to be written.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Write<T> (T[,] obj)
		{
			// Both sizes are written before the data so the reader can rebuild the shape. A 2 by 3
			// matrix writes 2, 3, then six elements in row-major order.
			var dim1 = obj.GetLength(0);
			var dim2 = obj.GetLength(1);
			m_Writer.Write (dim1);
			m_Writer.Write (dim2);

			for (int i = 0; i < dim1; i++) {
				for (int j = 0; j < dim2; j++) {
					Write (obj [i, j]);
				}
			}
		}

		/// <summary>
		/// Writes a three dimension matrix of references.
		/// </summary>
		/// <param name="obj">Object or value to be written.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Write<T> (T[,,] obj)
		{
			// Three sizes come first, then the elements with k changing fastest. A 2x2x2 array
			// writes 2, 2, 2, then eight elements.
			var dim1 = obj.GetLength(0);
			var dim2 = obj.GetLength(1);
			var dim3 = obj.GetLength(2);
			m_Writer.Write (dim1);
			m_Writer.Write (dim2);
			m_Writer.Write (dim3);
			
			for (int i = 0; i < dim1; i++) {
				for (int j = 0; j < dim2; j++) {
					for (int k = 0; k < dim3; k++) {
						Write (obj [i, j, k]);
					}
				}
			}
		}

		/// <summary>
		/// Writes a List of references.
		/// </summary>
		/// <param name="obj">Object or value to be written.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Write<T> (List<T> obj)
		{
			// The count is written before the items; a null list throws.
			m_Writer.Write (obj.Count);
			for (int i = 0; i < obj.Count; i++) {
				Write (obj [i]);
			}
		}

		/// <summary>
		/// Writes a Dictionary of references.
		/// </summary>
		/// <param name="obj">Object or value to be written.</param>
		/// <typeparam name="TKey">The 1st type parameter.</typeparam>
		/// <typeparam name="TValue">The 2nd type parameter.</typeparam>
		public void Write<TKey, TValue> (Dictionary<TKey, TValue> obj)
		{
			// Each key is immediately followed by its value. The count comes first, and the order
			// follows the dictionary's enumeration.
			m_Writer.Write (obj.Count);
			foreach (KeyValuePair<TKey,TValue> kvp in obj) {
				Write (kvp.Key);
				Write (kvp.Value);
			}
		}

		/// <summary>
		/// Writes a HashSet of references.
		/// </summary>
		/// <param name="obj">Object or value to be written.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Write<T> (HashSet<T> obj)
		{
			// Items are written in enumeration order, so that order is not guaranteed to match
			// insertion order.
			m_Writer.Write (obj.Count);
			foreach (T item in obj) {
				Write (item);
			}
		}

		/// <summary>
		/// Writes a Queue of references.
		/// </summary>
		/// <param name="obj">Object or value to be written.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Write<T> (Queue<T> obj)
		{
			m_Writer.Write (obj.Count);
			// Items are written front to back, in dequeue order.
			foreach (T item in obj) {
				Write (item);
			}
		}

		/// <summary>
		/// Writes a Stack of references.
		/// </summary>
		/// <param name="obj">Object or value to be written.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Write<T> (Stack<T> obj)
		{
			m_Writer.Write (obj.Count);
			// Stack enumeration starts at the top, so items are written in pop order; pushing them
			// back in that order reverses the stack.
			foreach (T item in obj) {
				Write (item);
			}
		}

		/// <summary>
		/// Closing the writer flushes any pending bytes before Store saves the buffer, so this
		/// order must be kept. No values can be written after Dispose.
		/// </summary>
		public void Dispose ()
		{
			m_Writer.Close ();
			m_SaveGameStream.Store ();
		}
	}
}

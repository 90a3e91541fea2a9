using System.Collections.Generic;
using System.IO;
using System;

namespace SaveGamePro
{
	/// <summary>
	/// Save game reader is where you load data.
	/// <para>It reads the values back in the order and layout that <see cref="SaveGamePro.SaveGameWriter"/> wrote them.</para>
	/// </summary>
	public class SaveGameReader : IDisposable
	{
		/// <summary>
		/// Stream to read from the buffer.
		/// </summary>
		protected Stream m_Stream;

		/// <summary>
		/// The save game stream. It loads the buffer from where the settings say.
		/// </summary>
		protected SaveGameStream m_SaveGameStream;

		/// <summary>
		/// The reader. This reader use the m_Stream to read.
		/// </summary>
		protected BinaryReader m_Reader;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveGamePro.SaveGameReader"/> class.
		/// </summary>
		/// <param name="settings">Settings.</param>
		public SaveGameReader (SaveGameSettings settings)
		{
			m_SaveGameStream = SaveGameStream.CreateStream (settings, SaveGameStream.Operation.Read);
			m_Stream = m_SaveGameStream.stream;
			m_Reader = new BinaryReader (m_Stream);
			// The load event fires once the saved data is loaded, before any value is read.
			SaveGame.FireLoad ();
		}

		/// <summary>
		/// Gets the reader.
		/// </summary>
		/// <value>The reader.</value>
		public BinaryReader reader {
			get {
				return m_Reader;
			}
		}

		/// <summary>
		/// Reads a value.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T Read<T> ()
		{
			// An enum is read as an int and unboxed as the enum type.
			SaveGameType t = SaveGameTypeManager.GetSaveGameTypeWithType (typeof (T));
			return (T)t.Read (this);
		}

		/// <summary>
		/// Reads into an existing object.
		/// </summary>
		/// <param name="outputObj">The object to fill.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Read<T> (T outputObj)
		{
			SaveGameType t = SaveGameTypeManager.GetSaveGameTypeWithType (typeof (T));
			t.Read (this, outputObj);
		}

		/// <summary>
		/// Reads an array.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T[] ReadArray<T> ()
		{
			return Read1DArray<T> ();
		}

		/// <summary>
		/// Reads an array.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T[] Read1DArray<T> ()
		{
			T[] result = new T[m_Reader.ReadInt32 ()];
			for (int i = 0; i < result.Length; i++) {
				result [i] = Read<T> ();
			}
			return result;
		}

		/// <summary>
		/// Reads an array into the elements of an existing one, which must be at least as long.
		/// </summary>
		/// <param name="outputObj">The array whose elements are filled.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Read1DArray<T> (T[] outputObj)
		{
			int length = m_Reader.ReadInt32 ();
			for (int i = 0; i < length; i++) {
				Read<T> (outputObj [i]);
			}
		}

		/// <summary>
		/// Reads a matrix.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T[,] Read2DArray<T> ()
		{
			var dim1 = m_Reader.ReadInt32 ();
			var dim2 = m_Reader.ReadInt32 ();
			T[,] result = new T[dim1, dim2];

			for (int i = 0; i < dim1; i++) {
				for (int j = 0; j < dim2; j++) {
					result [i, j] = Read<T> ();
				}
			}
			return result;
		}

		/// <summary>
		/// Reads a matrix into the elements of an existing one.
		/// </summary>
		/// <param name="outputObj">The matrix whose elements are filled.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Read2DArray<T> (T[,] outputObj)
		{
			var dim1 = m_Reader.ReadInt32 ();
			var dim2 = m_Reader.ReadInt32 ();

			for (int i = 0; i < dim1; i++) {
				for (int j = 0; j < dim2; j++) {
					Read<T> (outputObj [i, j]);
				}
			}
		}

		/// <summary>
		/// Reads a three dimension matrix.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T[,,] Read3DArray<T> ()
		{
			var dim1 = m_Reader.ReadInt32 ();
			var dim2 = m_Reader.ReadInt32 ();
			var dim3 = m_Reader.ReadInt32 ();
			T[,,] result = new T[dim1, dim2, dim3];

			for (int i = 0; i < dim1; i++) {
				for (int j = 0; j < dim2; j++) {
					for (int k = 0; k < dim3; k++) {
						result [i, j, k] = Read<T> ();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads a three dimension matrix into the elements of an existing one.
		/// </summary>
		/// <param name="outputObj">The matrix whose elements are filled.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void Read3DArray<T> (T[,,] outputObj)
		{
			var dim1 = m_Reader.ReadInt32 ();
			var dim2 = m_Reader.ReadInt32 ();
			var dim3 = m_Reader.ReadInt32 ();

			for (int i = 0; i < dim1; i++) {
				for (int j = 0; j < dim2; j++) {
					for (int k = 0; k < dim3; k++) {
						Read<T> (outputObj [i, j, k]);
					}
				}
			}
		}

		/// <summary>
		/// Reads a List.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public List<T> ReadList<T> ()
		{
			List<T> result = new List<T> ();
			ReadList<T> (result);
			return result;
		}

		/// <summary>
		/// Reads a List into an existing one, replacing its items.
		/// </summary>
		/// <param name="outputObj">The list to fill.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public void ReadList<T> (List<T> outputObj)
		{
			int count = m_Reader.ReadInt32 ();
			outputObj.Clear ();
			for (int i = 0; i < count; i++) {
				outputObj.Add (Read<T> ());
			}
		}

		/// <summary>
		/// Reads a Dictionary.
		/// </summary>
		/// <typeparam name="TKey">The 1st type parameter.</typeparam>
		/// <typeparam name="TValue">The 2nd type parameter.</typeparam>
		public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue> ()
		{
			// Each key is immediately followed by its value.
			int count = m_Reader.ReadInt32 ();
			Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue> ();
			for (int i = 0; i < count; i++) {
				TKey key = Read<TKey> ();
				result [key] = Read<TValue> ();
			}
			return result;
		}

		/// <summary>
		/// Reads a HashSet.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public HashSet<T> ReadHashSet<T> ()
		{
			int count = m_Reader.ReadInt32 ();
			HashSet<T> result = new HashSet<T> ();
			for (int i = 0; i < count; i++) {
				result.Add (Read<T> ());
			}
			return result;
		}

		/// <summary>
		/// Reads a Queue.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public Queue<T> ReadQueue<T> ()
		{
			// Items were written front to back, so enqueuing them in that order keeps the queue.
			int count = m_Reader.ReadInt32 ();
			Queue<T> result = new Queue<T> ();
			for (int i = 0; i < count; i++) {
				result.Enqueue (Read<T> ());
			}
			return result;
		}

		/// <summary>
		/// Reads a Stack.
		/// </summary>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public Stack<T> ReadStack<T> ()
		{
			// Items were written in pop order, top first, so they are pushed back last to first.
			T[] items = new T[m_Reader.ReadInt32 ()];
			for (int i = 0; i < items.Length; i++) {
				items [i] = Read<T> ();
			}
			Stack<T> result = new Stack<T> ();
			for (int i = items.Length - 1; i >= 0; i--) {
				result.Push (items [i]);
			}
			return result;
		}

		/// <summary>
		/// Closes the reader and its buffer. No values can be read after Dispose.
		/// </summary>
		public void Dispose ()
		{
			m_Reader.Close ();
		}
	}
}

using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.ComponentModel;

using UnityEngine;
using Ionic.Zlib;
using Object = UnityEngine.Object;

namespace SaveGamePro {

	/// <summary>
	/// Very Simple Save Game system that can read and write to the disk.
	/// </summary>
	public static class SaveGame {

		#region Events
		
		/// <summary>
		/// Occurs when a save game event has fired.
		/// </summary>
		public static event SaveCallback OnSave;
		
		/// <summary>
		/// Occurs when we finish loading a save game file.
		/// </summary>
		public static event LoadCallback OnLoad;

		#endregion

		/// <summary>
		/// Delegate types for the OnSave and OnLoad events. SaveHandler and LoadHandler are plain
		/// fields of these types and are not raised by the Fire methods.
		/// </summary>
		public delegate void SaveCallback();
		public static SaveCallback SaveHandler = null;

		public delegate void LoadCallback();
		public static LoadCallback LoadHandler;

		/// <summary>
		/// The version of SaveGame Pro.
		/// </summary>
		public static Version version { get { return new Version(1, 0, 0, 0);  } }

		/// <summary>
		/// Determines if the build target is a Windows Store App.
		/// This is used because Universal Windows Platform apps don't 
		/// allow binary formatter to be called.
		/// </summary>
		/// <value><c>true</c> if is windows store application; otherwise, <c>false</c>.</value>
		public static bool isWindowsStoreApplication { 
			// Covers the three Windows Store player platforms: ARM, x64 and x86.
			get { return Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX64 || Application.platform == RuntimePlatform.MetroPlayerX86; }
		}

		/// <summary>
		/// Determines if SaveGamePro has been initialized.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool initialized = false;

		/// <summary>
		/// Initializes SaveGamePro.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void Initialize() {
			// Makes repeated calls cheap, so the type manager is set up only once.
			if (initialized) {
				return;
			}

			// Registers the type serializers before the flag is set. If this throws, initialized
			// stays false and the next call tries again.
			SaveGameTypeManager.Initialize();
			initialized = true;
		}

		/// <summary>
		/// Fires the save event to registered objects.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void FireSave() {
			// The null check avoids a NullReferenceException when no handler is subscribed.
			if (OnSave != null) {
				OnSave();
			}
		}

		/// <summary>
		/// Fires the load event to registered objects.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void FireLoad() {
			// Same guard as FireSave, for OnLoad subscribers.
			if (OnLoad != null) {
				OnLoad();
			}
		}

		#region Save

		/// <summary>
		/// Save the specified object with the default settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(T obj, string identifier) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			// The using block disposes the writer even if Write throws, so the output is released.
			// Each call builds fresh settings from the identifier alone.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the specified settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(T obj, string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Works on a clone carrying the identifier, so the caller's settings object is never
			// given this identifier.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the default settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(T[] obj, string identifier) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			// Array overload, default settings. Load it back with LoadArray or Load1DArray for the
			// same element type.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the specified settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(T[] obj, string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Array overload with caller settings. Those settings must be passed again when
			// loading.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the default settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(T[,] obj, string identifier) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			// 2D array overload. Read it back with Load2DArray.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the specified settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(T[,] obj, string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// 2D array with caller settings, which are cloned before use.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the default settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(T[,,] obj, string identifier) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			// 3D array overload. Read it back with Load3DArray.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the specified settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(T[,,] obj, string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// 3D array with caller settings, which are cloned before use.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the default settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(List<T> obj, string identifier) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			// List overload. Read it back with LoadList.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the specified settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(List<T> obj, string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// List with caller settings, which are cloned before use.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the default settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<TKey, TValue>(Dictionary<TKey, TValue> obj, string identifier) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			// Dictionary overload. Read it back with LoadDictionary using the same key and value
			// types.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the specified settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<TKey, TValue>(Dictionary<TKey, TValue> obj, string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Dictionary with caller settings, which are cloned before use.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the default settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(HashSet<T> obj, string identifier) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			// HashSet overload. Read it back with LoadHashSet.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the specified settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(HashSet<T> obj, string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// HashSet with caller settings, which are cloned before use.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the default settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(Queue<T> obj, string identifier) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			// Queue overload. Read it back with LoadQueue.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the specified settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(Queue<T> obj, string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Queue with caller settings, which are cloned before use.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the default settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(Stack<T> obj, string identifier) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			// Stack overload. Read it back with LoadStack.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}

		/// <summary>
		/// Save the specified object with the specified settings.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="identifier">Identifier.</param>
		public static void Save<T>(Stack<T> obj, string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Stack with caller settings, which are cloned before use.
			using (SaveGameWriter writer = new SaveGameWriter(clonedSettings)) {
				writer.Write(obj);
			}
		}
		#endregion

		#region Load

		/// <summary>
		/// Safely load the specified  file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Load<T>(string identifier) {
			// Uses fresh default settings. A value saved with custom settings must be loaded
			// through the settings overload instead.
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				// The value is returned from inside the using, and the reader is still disposed.
				return reader.Read<T>();
			}
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void Load<T>(string identifier, T outputObj) where T : class {
			// Fills an existing object instead of creating one. The class constraint makes it a
			// reference the reader can change.
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);
			
			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				reader.Read<T>(outputObj);
			}
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		public static T LoadIfExists<T>(string identifier) 
		{
			// The existence check uses default settings, the same ones Load uses.
			if (Exists(identifier)) {
				return Load<T>(identifier);
			}

			// A missing save gives default(T): null for reference types and zero or false for
			// value types.
			return default(T);
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		public static void LoadIfExists<T>(string identifier, T outputObj) where T : class 
		{
			// A missing save leaves outputObj untouched.
			if (Exists(identifier)) {
				Load<T>(identifier, outputObj);
			}
		}

		/// <summary>
		/// Load the specified file and make sure there's no flags
		/// (such as encryption, compression, etc..)
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Load<T>(string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.Read<T>();
			}
		}

		/// <summary>
		/// Load the specified file and make sure there's no flags
		/// (such as encryption, compression, etc..)
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static void Load<T>(string identifier, T outputObj, SaveGameSettings settings) where T : class {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				reader.Read<T>(outputObj);
			}
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static T LoadIfExists<T>(string identifier, SaveGameSettings settings) 
		{
			// The check and the load use the same settings, so both look in the same location.
			if (Exists(identifier, settings)) {
				return Load<T>(identifier, settings);
			}

			// A missing save gives default(T), as in the default-settings overload.
			return default(T);
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static void LoadIfExists<T>(string identifier, T outputObj, SaveGameSettings settings) where T : class 
		{
			// A missing save leaves outputObj as it was.
			if (Exists(identifier, settings)) {
				Load<T>(identifier, outputObj, settings);
			}
		}

		/// <summary>
		/// Safely load the specified array file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T[] LoadArray<T>(string identifier) {
			// Same as Load1DArray. Kept as the general array name.
			return Load1DArray<T>(identifier);
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void LoadArray<T>(string identifier, T[] outputObj) where T : class {
			// Fills the caller's array from the save.
			Load1DArray<T>(identifier, outputObj);
		}

		/// <summary>
		/// Loads the array file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		public static T[] LoadArrayIfExists<T>(string identifier) 
		{
			// Returns null when nothing is saved under the identifier.
			return Load1DArrayIfExists<T>(identifier);
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		public static void LoadArrayIfExists<T>(string identifier, T[] outputObj) where T : class 
		{
			// A missing save leaves the array untouched.
			Load1DArrayIfExists<T>(identifier, outputObj);
		}

		/// <summary>
		/// Safely load the specified array file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T[] LoadArray<T>(string identifier, SaveGameSettings settings) {
			// Forwards with the caller's settings.
			return Load1DArray<T>(identifier, settings);
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void LoadArray<T>(string identifier, T[] outputObj, SaveGameSettings settings) where T : class {
			// Forwards with the caller's settings.
			Load1DArray<T>(identifier, outputObj, settings);
		}

		/// <summary>
		/// Loads the array file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static T[] LoadArrayIfExists<T>(string identifier, SaveGameSettings settings) 
		{
			// Null when nothing exists under these settings.
			return Load1DArrayIfExists<T>(identifier, settings);
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static void LoadArrayIfExists<T>(string identifier, T[] outputObj, SaveGameSettings settings) where T : class 
		{
			// The array is unchanged when nothing exists.
			Load1DArrayIfExists<T>(identifier, outputObj, settings);
		}

		/// <summary>
		/// Safely load the specified array file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T[] Load1DArray<T>(string identifier) {
			// Default settings. This pairs with Save(T[], identifier).
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.Read1DArray<T>();
			}
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void Load1DArray<T>(string identifier, T[] outputObj) where T : class {
			// Reads into the given array, so its length should fit the saved data.
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				reader.Read1DArray<T>(outputObj);
			}
		}

		/// <summary>
		/// Loads the array file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		public static T[] Load1DArrayIfExists<T>(string identifier) 
		{
			// Returns null rather than an empty array when absent, so callers must check for null.
			if (Exists(identifier)) {
				return Load1DArray<T>(identifier);
			}

			return null;
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		public static void Load1DArrayIfExists<T>(string identifier, T[] outputObj) where T : class 
		{
			// Only loads when the save is present.
			if (Exists(identifier)) {
				Load1DArray<T>(identifier, outputObj);
			}
		}

		/// <summary>
		/// Safely load the specified array file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T[] Load1DArray<T>(string identifier, SaveGameSettings settings) {
			// The clone keeps the caller's settings free of this identifier.
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.Read1DArray<T>();
			}
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void Load1DArray<T>(string identifier, T[] outputObj, SaveGameSettings settings) where T : class {
			// Fills the array using the cloned settings.
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				reader.Read1DArray<T>(outputObj);
			}
		}

		/// <summary>
		/// Loads the array file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static T[] Load1DArrayIfExists<T>(string identifier, SaveGameSettings settings) 
		{
			// Null when absent, as in the default-settings overload.
			if (Exists(identifier, settings)) {
				return Load1DArray<T>(identifier, settings);
			}

			return null;
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static void Load1DArrayIfExists<T>(string identifier, T[] outputObj, SaveGameSettings settings) where T : class 
		{
			// Only loads when present under these settings.
			if (Exists(identifier, settings)) {
				Load1DArray<T>(identifier, outputObj, settings);
			}
		}

		/// <summary>
		/// Safely load the specified array file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T[,] Load2DArray<T>(string identifier) {
			// Pairs with Save(T[,], identifier).
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.Read2DArray<T>();
			}
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void Load2DArray<T>(string identifier, T[,] outputObj) where T : class {
			// Fills an existing 2D array. Its dimensions should fit the saved data.
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				reader.Read2DArray<T>(outputObj);
			}
		}

		/// <summary>
		/// Loads the array file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		public static T[,] Load2DArrayIfExists<T>(string identifier) 
		{
			// Null when nothing is saved.
			if (Exists(identifier)) {
				return Load2DArray<T>(identifier);
			}

			return null;
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		public static void Load2DArrayIfExists<T>(string identifier, T[,] outputObj) where T : class 
		{
			// A missing save leaves the array untouched.
			if (Exists(identifier)) {
				Load2DArray<T>(identifier, outputObj);
			}
		}

		/// <summary>
		/// Safely load the specified array file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T[,] Load2DArray<T>(string identifier, SaveGameSettings settings) {
			// The clone keeps the caller's settings free of this identifier.
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.Read2DArray<T>();
			}
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void Load2DArray<T>(string identifier, T[,] outputObj, SaveGameSettings settings) where T : class {
			// Fills the 2D array using the cloned settings.
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				reader.Read2DArray<T>(outputObj);
			}
		}

		/// <summary>
		/// Loads the array file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static T[,] Load2DArrayIfExists<T>(string identifier, SaveGameSettings settings) 
		{
			// Null when absent under these settings.
			if (Exists(identifier, settings)) {
				return Load2DArray<T>(identifier, settings);
			}

			return null;
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static void Load2DArrayIfExists<T>(string identifier, T[,] outputObj, SaveGameSettings settings) where T : class 
		{
			// Only loads when present under these settings.
			if (Exists(identifier, settings)) {
				Load2DArray<T>(identifier, outputObj, settings);
			}
		}

		/// <summary>
		/// Safely load the specified array file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T[,,] Load3DArray<T>(string identifier) {
			// Pairs with Save(T[,,], identifier).
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.Read3DArray<T>();
			}
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void Load3DArray<T>(string identifier, T[,,] outputObj) where T : class {
			// Fills an existing 3D array. Its dimensions should fit the saved data.
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				reader.Read3DArray<T>(outputObj);
			}
		}

		/// <summary>
		/// Loads the array file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		public static T[,,] Load3DArrayIfExists<T>(string identifier) 
		{
			// Null when nothing is saved.
			if (Exists(identifier)) {
				return Load3DArray<T>(identifier);
			}

			return null;
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		public static void Load3DArrayIfExists<T>(string identifier, T[,,] outputObj) where T : class 
		{
			// A missing save leaves the array untouched.
			if (Exists(identifier)) {
				Load3DArray<T>(identifier, outputObj);
			}
		}

		/// <summary>
		/// Safely load the specified array file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T[,,] Load3DArray<T>(string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Reads with the cloned settings.
			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.Read3DArray<T>();
			}
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void Load3DArray<T>(string identifier, T[,,] outputObj, SaveGameSettings settings) where T : class {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Fills the 3D array using the cloned settings.
			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				reader.Read3DArray<T>(outputObj);
			}
		}

		/// <summary>
		/// Loads the array file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static T[,,] Load3DArrayIfExists<T>(string identifier, SaveGameSettings settings) 
		{
			// Null when absent under these settings.
			if (Exists(identifier, settings)) {
				return Load3DArray<T>(identifier, settings);
			}

			return null;
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static void Load3DArrayIfExists<T>(string identifier, T[,,] outputObj, SaveGameSettings settings) where T : class 
		{
			// Only loads when present under these settings.
			if (Exists(identifier, settings)) {
				Load3DArray<T>(identifier, outputObj, settings);
			}
		}

		/// <summary>
		/// Safely load the specified list file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static List<T> LoadList<T>(string identifier) {
			// Pairs with Save(List<T>, identifier).
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.ReadList<T>();
			}
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void LoadList<T>(string identifier, List<T> outputObj) where T : class {
			// Fills the caller's list through the reader.
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				reader.ReadList<T>(outputObj);
			}
		}

		/// <summary>
		/// Loads the list file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		public static List<T> LoadListIfExists<T>(string identifier) 
		{
			// Returns null, not an empty list, when absent.
			if (Exists(identifier)) {
				return LoadList<T>(identifier);
			}

			return null;
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		public static void LoadListIfExists<T>(string identifier, List<T> outputObj) where T : class 
		{
			// A missing save leaves the list untouched.
			if (Exists(identifier)) {
				LoadList<T>(identifier, outputObj);
			}
		}

		/// <summary>
		/// Safely load the specified list file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static List<T> LoadList<T>(string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Reads with the cloned settings.
			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.ReadList<T>();
			}
		}

		/// <summary>
		/// Safely loads the specified file and make sure there's no flags 
		/// (such as encryption, compression, etc..).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">identifier.</param>
		public static void LoadList<T>(string identifier, List<T> outputObj, SaveGameSettings settings) where T : class {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Fills the list using the cloned settings.
			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				reader.ReadList<T>(outputObj);
			}
		}

		/// <summary>
		/// Loads the list file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static List<T> LoadListIfExists<T>(string identifier, SaveGameSettings settings) 
		{
			// Null when absent under these settings.
			if (Exists(identifier, settings)) {
				return LoadList<T>(identifier, settings);
			}

			return null;
		}

		/// <summary>
		/// Loads the file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static void LoadListIfExists<T>(string identifier, List<T> outputObj, SaveGameSettings settings) where T : class 
		{
			// Only loads when present under these settings.
			if (Exists(identifier, settings)) {
				LoadList<T>(identifier, outputObj, settings);
			}
		}

		/// <summary>
		/// Safely load the specified dictionary file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="TKey">The key type.</typeparam>
		/// <typeparam name="TValue">The value type.</typeparam>
		public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier) {
			// Key and value types must match those used when saving.
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.ReadDictionary<TKey, TValue>();
			}
		}

		/// <summary>
		/// Loads the dictionary file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		public static Dictionary<TKey, TValue> LoadDictionaryIfExists<TKey, TValue>(string identifier) 
		{
			// Returns null when absent. Code that then indexes the result must handle null.
			if (Exists(identifier)) {
				return LoadDictionary<TKey, TValue>(identifier);
			}
			
			return null;
		}

		/// <summary>
		/// Safely load the specified dictionary file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		/// <typeparam name="TKey">The key type.</typeparam>
		/// <typeparam name="TValue">The value type.</typeparam>
		public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Reads with the cloned settings.
			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.ReadDictionary<TKey, TValue>();
			}
		}

		/// <summary>
		/// Loads the dictionary file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static Dictionary<TKey, TValue> LoadDictionaryIfExists<TKey, TValue>(string identifier, SaveGameSettings settings)
		{
			// Null when absent under these settings.
			if (Exists(identifier, settings)) {
				return LoadDictionary<TKey, TValue>(identifier, settings);
			}

			return null;
		}

		/// <summary>
		/// Safely load the specified hash set file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static HashSet<T> LoadHashSet<T>(string identifier) {
			// Pairs with Save(HashSet<T>, identifier).
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.ReadHashSet<T>();
			}
		}

		/// <summary>
		/// Loads the hash set file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		public static HashSet<T> LoadHashSetIfExists<T>(string identifier) 
		{
			// Null when absent.
			if (Exists(identifier)) {
				return LoadHashSet<T>(identifier);
			}

			return null;
		}

		/// <summary>
		/// Safely load the specified hash set file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static HashSet<T> LoadHashSet<T>(string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Reads with the cloned settings.
			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.ReadHashSet<T>();
			}
		}

		/// <summary>
		/// Loads the hash set file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static HashSet<T> LoadHashSetIfExists<T>(string identifier, SaveGameSettings settings) 
		{
			// Null when absent under these settings.
			if (Exists(identifier, settings)) {
				return LoadHashSet<T>(identifier, settings);
			}

			return null;
		}

		/// <summary>
		/// Safely load the specified queue file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static Queue<T> LoadQueue<T>(string identifier) {
			// Pairs with Save(Queue<T>, identifier).
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.ReadQueue<T>();
			}
		}

		/// <summary>
		/// Loads the queue file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		public static Queue<T> LoadQueueIfExists<T>(string identifier) 
		{
			// Null when absent.
			if (Exists(identifier)) {
				return LoadQueue<T>(identifier);
			}

			return null;
		}

		/// <summary>
		/// Safely load the specified queue file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static Queue<T> LoadQueue<T>(string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Reads with the cloned settings.
			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.ReadQueue<T>();
			}
		}

		/// <summary>
		/// Loads the queue file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static Queue<T> LoadQueueIfExists<T>(string identifier, SaveGameSettings settings) 
		{
			// Null when absent under these settings.
			if (Exists(identifier, settings)) {
				return LoadQueue<T>(identifier, settings);
			}

			return null;
		}

		/// <summary>
		/// Safely load the specified stack file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static Stack<T> LoadStack<T>(string identifier) {
			// Pairs with Save(Stack<T>, identifier).
			SaveGameSettings clonedSettings = new SaveGameSettings(identifier);

			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.ReadStack<T>();
			}
		}

		/// <summary>
		/// Loads the stack file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		public static Stack<T> LoadStackIfExists<T>(string identifier) 
		{
			// Null when absent.
			if (Exists(identifier)) {
				return LoadStack<T>(identifier);
			}

			return null;
		}

		/// <summary>
		/// Safely load the specified stack file and make sure there's no flags (such as encryption).
		/// </summary>
		/// <returns>The safe.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static Stack<T> LoadStack<T>(string identifier, SaveGameSettings settings) {
			//We don't want to modify the default settings
			SaveGameSettings clonedSettings = settings.Clone(identifier);

			// Reads with the cloned settings.
			using (SaveGameReader reader = new SaveGameReader(clonedSettings)) {
				return reader.ReadStack<T>();
			}
		}

		/// <summary>
		/// Loads the stack file if it exists.
		/// </summary>
		/// <returns>The if exists.</returns>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">The settings to load.</param>
		public static Stack<T> LoadStackIfExists<T>(string identifier, SaveGameSettings settings) 
		{
			// Null when absent under these settings.
			if (Exists(identifier, settings)) {
				return LoadStack<T>(identifier, settings);
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Deletes the save game file.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		public static void Delete(string identifier) {
			// Uses default settings, so it removes only what default-settings saves wrote.
			Delete(identifier, new SaveGameSettings());
		}

		/// <summary>
		/// Deletes the save game file.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">Save Game Settings.</param>
		public static void Delete(string identifier, SaveGameSettings settings) {
			// The clone resolves the identifier into file.filePath, which every branch below uses.
			settings = settings.Clone(identifier);

			switch (settings.saveLocation) {
			 case SaveGameLocation.File:
				default:

				// A directory path goes to Directory.Delete, which removes the directory and
				// everything inside it.
				if (settings.file.filePath.IsDirectory()) {
					Directory.Delete(settings.file.filePath, true);
				} else {
					File.Delete(settings.file.filePath);
				}

					break;

                // Memory saves have nothing on disk; only the buffer kept in memory is removed.
                case SaveGameLocation.Memory:
                    SaveGameStream.m_Memory.Remove(settings.file.filePath);
                    break;

				case SaveGameLocation.PlayerPrefs:
					// For PlayerPrefs, the resolved filePath serves as the preference key.
					PlayerPrefs.DeleteKey(settings.file.filePath);
					break;
			}
		}

		/// <summary>
		/// Deletes the save game file if it exists.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		public static void DeleteIfExists(string identifier) {
			// Default settings, like Delete(identifier).
			DeleteIfExists(identifier, new SaveGameSettings());
		}

		/// <summary>
		/// Deletes the save game file if it exists.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">Save Game Settings.</param>
		public static void DeleteIfExists(string identifier, SaveGameSettings settings) {
			// The clone is passed on and cloned again inside Exists and Delete with the same
			// identifier.
			settings = settings.Clone(identifier);

			if (Exists(identifier, settings)) {
				Delete(identifier, settings);
			}
		}

		/// <summary>
		/// Indicates whether the specified path exists.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		public static bool Exists(string identifier) {
			// Default settings. This must agree with the settings used to save.
			return Exists(identifier, new SaveGameSettings());
		}

		/// <summary>
		/// Indicates whether the specified path exists.
		/// </summary>
		/// <param name="identifier">Identifier.</param>
		/// <param name="settings">Save Game Settings.</param>
		public static bool Exists(string identifier, SaveGameSettings settings) {
			// Clones so filePath is derived from this identifier.
			settings = settings.Clone(identifier);

			switch (settings.saveLocation) {
			case SaveGameLocation.File:
			// Any location without its own case falls through to this disk check.
			default:
				// The choice between directory and file comes from the settings flag, not from
				// what is on disk.
				if (settings.file.isDirectory) {
					return Directory.Exists(settings.file.filePath);	
				} else {
					return File.Exists(settings.file.filePath);	
				}

			case SaveGameLocation.PlayerPrefs:
				// PlayerPrefs keys use the same resolved filePath as Delete.
				return PlayerPrefs.HasKey(settings.file.filePath);

			case SaveGameLocation.Memory:
				return SaveGameStream.m_Memory.ContainsKey(settings.file.filePath);
			}
		}

		/// <summary>
		/// Clears all files at the path.
		/// </summary>
		public static void Clear() {
			// Default settings, which means the file location unless the defaults say otherwise.
			Clear(new SaveGameSettings());
		}
		
		/// <summary>
		/// Clears all files at the path using the specified settings.
		/// </summary>
		/// <param name="settings">Save Game Settings.</param>
		public static void Clear(SaveGameSettings settings) {
			// Unlike Delete and Exists, there is no identifier here, so the settings are used
			// without cloning.
			switch (settings.saveLocation) {
			case SaveGameLocation.File:
			default:
				// Lists only the top level of persistentDataPath. Subdirectories and their
				// contents are not visited.
				string[] directoryFiles = Directory.GetFiles(Application.persistentDataPath);

				for (int i = 0; i < directoryFiles.Length; i++) {
					// Each full file path is passed on as an identifier and removed through Delete
					// with default settings.
					Delete(directoryFiles[i]);
				}

				break;

			case SaveGameLocation.PlayerPrefs:
				// Removes every PlayerPrefs key, including ones this library did not write.
				PlayerPrefs.DeleteAll();
				break;

            // Memory has no persistent store; the buffers kept in memory are cleared.
            case SaveGameLocation.Memory:
                SaveGameStream.m_Memory.Clear();
                break;
			}
		}

		/// <summary>
		/// Is the type supported in the Game?
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsTypeSupported(Type type) {
			// Asks the type manager whether a serializer is registered for the type.
			return SaveGameTypeManager.TypeExists(type);
		}
	} 
}

/*
 * Saves and loads values as JSON files in a per-user folder under
 * persistentDataPath/users/<escaped Username>. The folder path is computed, and the folder
 * created, when the manager is constructed and again on every player-updated signal. Dispose
 * removes that subscription.
 */
using System;
using System.IO;
using Common;
using Common.Json;
using Common.User;
using CalvaVan;
using CalvaVan.Utils;
using UnityEngine;
using Zenject;

public class LocalProfileManager : IDisposable {
	/// <summary>
	/// Read only by UpdateState, so a new value takes effect on the next player-updated signal.
	/// </summary>
	public static string Username = "User";
	private readonly PlayerUpdatedSignal _playerUpdatedSignal;
	private readonly IJsonSerializer _jsonSerializer;
	private readonly IJsonDeserializer _jsonDeserializer;

	private string _safePlayerName;
	private string _profilePath;
	public string ProfilePath=> _profilePath;

	[Inject]
	public LocalProfileManager(PlayerUpdatedSignal playerUpdatedSignal, IJsonSerializer jsonSerializer, IJsonDeserializer jsonDeserializer) {
		_playerUpdatedSignal = playerUpdatedSignal;
		_jsonSerializer = jsonSerializer;
		_jsonDeserializer = jsonDeserializer;
		UpdateState();
		_playerUpdatedSignal.Event += UpdateState;
	}

	public void Dispose() {
		_playerUpdatedSignal.Event -= UpdateState;
	}

	/// <summary>
	/// The identifier is used as the file name inside the profile folder. Serialization or IO
	/// errors are logged and swallowed, so the caller cannot tell that a write failed.
	/// </summary>
	public void WriteToProfile<T>(T data, string identifier) {
		var filePath = Path.Combine(_profilePath, identifier);

		try {
			var json = _jsonSerializer.Serialize(data);
			File.WriteAllText(filePath, json);
		} catch (Exception e) {
			Debug.LogErrorFormat("Error while writing to profile: {0}", e);
		}
	}

	/// <summary>
	/// A missing file or any read or parse error returns default(T), which is null for reference
	/// types and 0 for numbers.
	/// </summary>
	public T ReadFromProfile<T>(string identifier) {
		var filePath = Path.Combine(_profilePath, identifier);
		if (!File.Exists(filePath))
			return default(T);

		try {
			var json = File.ReadAllText(filePath);
			return _jsonDeserializer.Deserialize<T>(json);
		} catch (Exception e) {
			Debug.LogErrorFormat("Error while reading to profile: {0}", e);
			return default(T);
		}
	}

	private void UpdateState() {
		// Escaping keeps the name a single path segment, so "A/B" becomes "A%2FB" instead of a
		// nested folder.
		_safePlayerName = Uri.EscapeDataString(Username);
		_profilePath = IOUtils.CombinePaths(Application.persistentDataPath, "users", _safePlayerName);
		Directory.CreateDirectory(_profilePath);
	}
}

/*
 * Stores and loads per-user JSON files in a folder named after the logged-in username, inside
 * Unity's persistent data path. The constructor computes that folder once and recomputes it each
 * time the player-updated signal fires, until Dispose unsubscribes. Reads and writes do nothing
 * when no one is logged in; a read then returns default(T). Serialization and I/O errors inside
 * the try blocks are logged, not thrown.
 */
using System;
using System.IO;
using Common.Json;
using Melvevia;
using CalvaVan.Utils;
using UnityEngine;
using Zenject;

namespace Common.User
{
    public class ProfileManager : IDisposable
    {
        private readonly MelveviaService _melveviaService;
        private readonly PlayerUpdatedSignal _playerUpdatedSignal;
        private readonly IJsonSerializer _jsonSerializer;
        private readonly IJsonDeserializer _jsonDeserializer;

        /// <summary>
        /// The username is escaped with Uri.EscapeDataString so that characters such as "/" cannot
        /// add path segments; for example, "a/b" becomes "a%2Fb".
        /// </summary>
        private string _safePlayerName;
        private string _profilePath;

        [Inject]
        public ProfileManager(MelveviaService melveviaService, PlayerUpdatedSignal playerUpdatedSignal, IJsonSerializer jsonSerializer, IJsonDeserializer jsonDeserializer)
        {
            _melveviaService = melveviaService;
            _playerUpdatedSignal = playerUpdatedSignal;
            _jsonSerializer = jsonSerializer;
            _jsonDeserializer = jsonDeserializer;

            UpdateState();
            _playerUpdatedSignal.Event += UpdateState;
        }

        public string ProfilePath { get { return _profilePath; } }

        public void Dispose()
        {
            _playerUpdatedSignal.Event -= UpdateState;
        }

        public void WriteToProfile<T>(T data, string identifier)
        {
            // Profiles are only stored if the player is logged in
            if(!_melveviaService.IsLoggedIn)
                return;

            // The identifier is used as a file name inside the user folder, and File.WriteAllText
            // overwrites any existing file with that name.
            var targetPath = Path.Combine(_profilePath, identifier);

            try
            {
                var serializedData = _jsonSerializer.Serialize(data);
                File.WriteAllText(targetPath, serializedData);
            }
            catch (Exception error)
            {
                Debug.LogErrorFormat("Error while writing to profile: {0}", error);
            }
        }

        public T ReadFromProfile<T>(string identifier)
        {
            if (!_melveviaService.IsLoggedIn)
                return default (T);

            var targetPath = Path.Combine(_profilePath, identifier);

            // A missing file returns default(T) without logging, unlike a read or parse failure.
            if(!File.Exists(targetPath))
                return default(T);

            try
            {
                var loadedData = File.ReadAllText(targetPath);
                var deserializedData = _jsonDeserializer.Deserialize<T>(loadedData);
                return deserializedData;
            }
            catch (Exception error)
            {
                Debug.LogErrorFormat("Error while reading to profile: {0}", error);
                return default(T);
            }
        }

        private void UpdateState()
        {
            if(!_melveviaService.IsLoggedIn)
                return;

            _safePlayerName = Uri.EscapeDataString(_melveviaService.Username);
            _profilePath = IOUtils.CombinePaths(Application.persistentDataPath, "users", _safePlayerName);

            // Creates the folder and any missing parent folders; if the folder already exists,
            // nothing happens.
            Directory.CreateDirectory(_profilePath);
        }
    }
}

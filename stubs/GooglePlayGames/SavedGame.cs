// Stand-in for GooglePlayGames.BasicApi.SavedGame: named cloud saves whose bytes the game-server stand-in keeps (gpgs.json, base64).
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// The enums hold only the values the game uses; the plugin's also have a network-only data
    /// source, more conflict strategies and a TimeoutError status.
    /// </summary>
    public enum SavedGameRequestStatus { Success = 1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }
    public enum DataSource { ReadCacheOrNetwork }
    public enum ConflictResolutionStrategy { UseUnmerged }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    /// <summary>
    /// Only the cover image can be changed here; the plugin's update builder also sets a
    /// description and the total played time.
    /// </summary>
    public struct SavedGameMetadataUpdate
    {
        public byte[] UpdatedPngCoverImage { get; private set; }

        public class Builder
        {
            private byte[] _cover;
            public Builder WithUpdatedPngCoverImage(byte[] newPngCoverImage) { _cover = newPngCoverImage; return this; }
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedPngCoverImage = _cover }; }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        public bool IsOpen { get; set; }
        public string Filename { get; set; }
    }

    /// <summary>One process, one player: there is never a conflict to resolve. A commit closes the opened save, as on the device.</summary>
    internal class SavedGameClient : ISavedGameClient
    {
        private readonly PlayGamesClientConfiguration _config;
        private readonly UnityEngine.SocialPlatforms.ILocalUser _user;

        public SavedGameClient(PlayGamesClientConfiguration config, UnityEngine.SocialPlatforms.ILocalUser user)
        {
            _config = config;
            _user = user;
        }

        private SavedGameRequestStatus Check(ISavedGameMetadata game)
        {
            if (!_config.EnableSavedGames) return SavedGameRequestStatus.InternalError;
            if (!_user.authenticated) return SavedGameRequestStatus.AuthenticationError;
            var g = game as SavedGameMetadata;
            if (game != null && (g == null || !g.IsOpen)) return SavedGameRequestStatus.BadInputError;
            return SavedGameRequestStatus.Success;
        }

        /// <summary>
        /// Answers at once, with no network or timeout, whereas the plugin calls back later after
        /// reaching the server.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var status = string.IsNullOrEmpty(filename) ? SavedGameRequestStatus.BadInputError : Check(null);
            callback(status, status == SavedGameRequestStatus.Success ? new SavedGameMetadata { Filename = filename, IsOpen = true } : null);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            var status = metadata == null ? SavedGameRequestStatus.BadInputError : Check(metadata);
            if (status != SavedGameRequestStatus.Success) { callback(status, null); return; }
            var data = updatedBinaryData ?? new byte[0];
            PlayGamesStandIn.Update(s =>
            {
                PlayGamesStandIn.SavedGameEntry e;
                if (!s.savedGames.TryGetValue(metadata.Filename, out e)) s.savedGames[metadata.Filename] = e = new PlayGamesStandIn.SavedGameEntry();
                e.data = Convert.ToBase64String(data);
                if (updateForMetadata.UpdatedPngCoverImage != null) e.coverPng = Convert.ToBase64String(updateForMetadata.UpdatedPngCoverImage);
                return 0;
            });
            ((SavedGameMetadata)metadata).IsOpen = false;
            EngineHost.Print("gpgs: saved " + metadata.Filename + " (" + data.Length + " bytes)");
            callback(SavedGameRequestStatus.Success, new SavedGameMetadata { Filename = metadata.Filename, IsOpen = false });
        }

        /// <summary>The save's bytes; an empty array for a save never written.</summary>
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            var status = metadata == null ? SavedGameRequestStatus.BadInputError : Check(metadata);
            if (status != SavedGameRequestStatus.Success) { completedCallback(status, null); return; }
            PlayGamesStandIn.SavedGameEntry e;
            var s = PlayGamesStandIn.Load();
            var bytes = s.savedGames.TryGetValue(metadata.Filename, out e) && e.data != null ? Convert.FromBase64String(e.data) : new byte[0];
            completedCallback(SavedGameRequestStatus.Success, bytes);
        }
    }
}

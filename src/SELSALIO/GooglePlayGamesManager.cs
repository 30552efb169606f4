/*
 * Wraps Google Play Games sign-in, leaderboard and achievement reporting, and cloud saves through
 * one eagerly created instance. Init configures the platform with saved games enabled and signs in
 * automatically when PlayerPrefs records an earlier sign-in. A successful AuthenticateUser stores
 * that record, fires SignedIn and loads the cloud save. Every score, achievement and cloud method
 * returns at once unless the authentication flag is set. Cloud saves use one slot whose bytes come
 * from and go to GameDataManager.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;

namespace SELSALIO
{
    public class GooglePlayGamesManager
    {
        private static readonly GooglePlayGamesManager _instance = new GooglePlayGamesManager();
        /// <summary>
        /// Set only by the sign-in callback and cleared by Init and SignOut; it gates every
        /// reporting and cloud method.
        /// </summary>
        private bool _userAuthenticated = false;
        private bool _hasInitialised = false;

        private Texture2D _coverImage;

        public static GooglePlayGamesManager Instance { get { return _instance; } }

        public void ReportScore(int score)
        {
            if (!_userAuthenticated) return;
            // Report score to leaderboard
            Social.ReportScore(score, "YOUR_LEADERBOARD_ID", success => { });
        }

        public void UnlockAchievement(string achievementId)
        {
            // Progress is a percentage, so 100 marks the achievement complete.
            UpdateAchievement(achievementId, 100f);
        }

        public void UpdateAchievement(string achievementId, float progress)
        {
            if (!_userAuthenticated) return;
            // Report progress
            Social.ReportProgress(achievementId, progress, success => { });
        }

        public void IncrementAchievement(string achievementId, int amount)
        {
            if (!_userAuthenticated) return;
            // Get the corresponding IAchievement instance and increment if needed
            int toIncrement = amount;
            try
            {
                // The amount acts as a target total, and only the difference from the current
                // steps is sent. For example, amount 10 with 7 steps done sends 3, while amount 5
                // sends nothing. Any error in the lookup ends the call silently.
                toIncrement -= GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement(achievementId).CurrentSteps;
            }
            catch { return; }
            try
            {
                if (toIncrement > 0)
                {
                    GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievementId, toIncrement, success => { });
                }
            }
            catch { }
        }

        public void Init()
        {
            // Repeated calls do nothing; configuration and Activate must run before any Social
            // call reaches this platform.
            if (_hasInitialised) return;
            Debug.Log("GPGS Manager initialising");

            var config = new PlayGamesClientConfiguration.Builder()
                .EnableSavedGames()
                .Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();

            _userAuthenticated = false;

            // Signs in automatically only when an earlier successful sign-in was recorded;
            // otherwise AuthenticateUser has to be called explicitly.
            if (PlayerPrefs.GetInt("UserSignedIn", 0) > 0)
            {
                AuthenticateUser();
            }

            _hasInitialised = true;
        }

        public void AuthenticateUser()
        {
            // The callback runs asynchronously; a failure leaves the flag false but does not clear
            // the stored sign-in record.
            Social.localUser.Authenticate(success =>
            {
                _userAuthenticated = success;
                if (_userAuthenticated)
                {
                    PlayerPrefs.SetInt("UserSignedIn", 1);
                    EventManager.FireEvent("SignedIn");
                    LoadFromCloud();
                }
                Debug.Log(success ? "User authenticated successfully" : "User not authenticated");
            });
        }

        public void SaveToCloud()
        {
            if (!_userAuthenticated) return;

            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // Save and load open the same fixed slot, with conflicts resolved automatically by the
            // UseUnmerged strategy; a failed open is dropped without a log.
            savedGameClient.OpenWithAutomaticConflictResolution ("save_001", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseUnmerged, (status, game) => {
                if (status == SavedGameRequestStatus.Success)
                {
                    byte[] savedData = GameDataManager.Instance.GetBinaryData();

                    // Commit the metadata
                    SavedGameMetadataUpdate.Builder builder;
                    builder = new SavedGameMetadataUpdate.Builder();
                    // A cover image is attached only when a texture is set; otherwise the metadata
                    // update carries no image.
                    if (_coverImage)
                    {
                        builder = builder.WithUpdatedPngCoverImage(_coverImage.EncodeToPNG());
                    }
                    SavedGameMetadataUpdate updatedMetadata = builder.Build();
                    savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
                }
            });
        }

        public void OnSavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game) {
            if (status == SavedGameRequestStatus.Success) {
                Debug.Log ("Save game written");
            } else {
                Debug.LogErrorFormat("Save game failed to write. Reason: {0}", status.ToString());
            }


        }

        public void LoadFromCloud() {
            if (!_userAuthenticated) return;
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.OpenWithAutomaticConflictResolution ("save_001", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseUnmerged, (status, game) => {
                if (status == SavedGameRequestStatus.Success)
                {
                    savedGameClient.ReadBinaryData(game, OnSavedGameRead);
                }
            });
        }

        void OnSavedGameRead (SavedGameRequestStatus status, byte[] binaryData) {
            if (status == SavedGameRequestStatus.Success) {
                // The raw bytes go straight to GameDataManager, which must accept the format
                // GetBinaryData produced when saving.
                GameDataManager.Instance.LoadBinaryData(binaryData);
                Debug.Log ("Save game loaded");
            } else {
                Debug.LogErrorFormat("Save game failed to load. Reason: {0}", status.ToString());
            }
        }

        public void SignOut()
        {
            _userAuthenticated = false;
            PlayGamesPlatform.Instance.SignOut();
            // Clearing and flushing the stored flag stops the next Init from signing in
            // automatically.
            PlayerPrefs.SetInt("UserSignedIn", 0);
            PlayerPrefs.Save();
        }

    }
}

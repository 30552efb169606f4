/*
 * Runs the game's state machine: Loading at start, MainMenu after LoadLevel, Playing after
 * StartLevel, Paused and back, and Dead when time runs out. Awake finds and wires the HUD, chunk
 * manager, player, camera, audio and recording hooks, and starts persistent data and services.
 * While playing, Update counts the timer down and keeps the best distance as the score. EndLevel
 * saves stats and fires "NewTop" or the end-screen events, and other components react to the
 * EventManager events fired at each transition.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.CrashLog;
using GameAnalytics = UnityEngine.Analytics.Analytics;
using Random = UnityEngine.Random;

namespace SELSALIO
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; any later copy destroys itself.
        /// </summary>
        public static GameManager Instance { get; internal set; }
        /// <summary>
        /// Seconds on the clock when a level starts.
        /// </summary>
        public float initialLevelTime = 15f;
        /// <summary>
        /// Converts distance to score: at 0.5, 37 units travelled score 18.5.
        /// </summary>
        public float scoreScale = .5f;
        public GameObject playerPrefab;
        public bool godMode;
        public float currentScore { get; internal set; }
        /// <summary>
        /// Stored in GameDataManager, so coins persist through its Save.
        /// </summary>
        public int coin
        {
            get { return GameDataManager.Instance.Coins; }
            internal set { GameDataManager.Instance.Coins = value; }
        }
        /// <summary>
        /// Reads its own flag, not currentState; ChunkManager.Update only recycles chunks while
        /// this is true.
        /// </summary>
        public bool IsPlaying { get { return _isPlaying; } set { _isPlaying = value; } }
        public bool IsPaused { get { return currentState == GameState.Paused; } }

        private HudScreen hudScreen;
        private ChunkManager chunkManager;
        private GameState currentState;
        internal PlayerController player;

        private float timeRemaining;
        private TimerWarning timerWarning;
        private PlayMusic playMusic;
        private MenuUIMusic menuUIMusic;
        private TimeUp timeUp;
        private AudioSource source;

        internal bool _everyplayCanRecord;
        private bool _isPlaying;
        private bool _isPaused;

        public void AddTime(float amount)
        {
            // Rounds the whole remaining time up after adding: 3.2 left plus 2 gives 5.2, which
            // becomes 6.
            timeRemaining += amount;
            timeRemaining = Mathf.Ceil(timeRemaining);
        }
        public void AddCoin(int count)
        {
            coin += count;
            hudScreen.SetCurrentCoins(coin);
        }

        private void Awake()
        {
            // The duplicate is destroyed and skips the setup below.
            if (Instance != null)
            {
                Debug.LogError("GameManager instance already exists in scene! Deleting newest gameobject");
                Destroy(gameObject);
                return;
            }
            Instance = this;
            currentState = GameState.MainMenu;

            //hack - init plugin that shouldn't be necessary
            CrashReporting.Init("CRASH_REPORTING_APP_ID_PLACEHOLDER", Application.version);

            // Must run before coin and LongestDistance are read below, since both come from the
            // loaded data.
            GameDataManager.Instance.Init();
            AchievementsManager.Instance.Init();

            hudScreen = UserInterfaceManager.Instance.GetScreen<HudScreen>();
            chunkManager = FindObjectOfType<ChunkManager>();

            // A player already tagged in the scene is reused; otherwise one is spawned from
            // playerPrefab.
            var playerGameObject = GameObject.FindGameObjectWithTag("Player");
            if (!playerGameObject)
            {
                playerGameObject = Instantiate(playerPrefab);
            }

            player = playerGameObject.GetComponent<PlayerController>();
            // Camera.main needs a Camera2DFollow on itself or on a parent.
            var camera2DFollow = Camera.main.GetComponentInParent<Camera2DFollow>();
            camera2DFollow.target = player.transform;
            source = GetComponent<AudioSource>();

            timerWarning = FindObjectOfType<TimerWarning>();
            timeUp = FindObjectOfType<TimeUp>();
            // Both music objects must exist under these exact names, or Find returns null and the
            // GetComponent call throws.
            playMusic = GameObject.Find("Game_Music").GetComponent<PlayMusic>();
            menuUIMusic = GameObject.Find("FrontEnd_Music").GetComponent<MenuUIMusic>();
            
           
            // Reloads the coin count straight from PlayerPrefs into the persistent data.
            coin = PlayerPrefs.GetInt("Coins", 0);
            hudScreen.SetCurrentCoins(coin);
            hudScreen.SetHighScore(GameDataManager.Instance.LongestDistance);

            Everyplay.ReadyForRecording += ReadyForRecordingDelegate;
            Everyplay.RecordingStarted += RecordingStartedDelegate;
            Everyplay.RecordingStopped += RecordingStoppedDelegate;
            
            GooglePlayGamesManager.Instance.Init();
        }

        /// <summary>
        /// Inverse of the score formula: a score of 18 at scale 0.5 maps to 36 units above the
        /// start.
        /// </summary>
        internal float GetPositionForScore(int v)
        {
            return player.StartingPosition.y + v / scoreScale;
        }

        private void ReadyForRecordingDelegate(bool isReady)
        {
            // Recording is allowed only when Everyplay is both ready and supported on this device.
            _everyplayCanRecord = isReady && Everyplay.IsRecordingSupported();
        }

        private  void RecordingStartedDelegate()
        {
            
        }

        private  void RecordingStoppedDelegate()
        {

        }

        // Use this for initialization
        private void Start()
        {
            QueueLoadLevel();
        }

        private void FixedUpdate()
        {
        }

        private void Update()
        {
            if (currentState == GameState.Playing)
            {
                UpdatePlaying();
            }
            // Runs every frame; input is enabled only while Playing, so it turns off in the same
            // frame EndLevel runs.
            player.UpdateInput(currentState == GameState.Playing);
        }

        private void LateUpdate()
        {
        }

        private void UpdatePlaying()
        {
            if (!godMode)
            {
                timeRemaining -= Time.deltaTime;
            }
            // Score never drops; it keeps the larger of the previous score and the current scaled
            // distance.
            currentScore = Mathf.Max(currentScore, scoreScale*player.GetDistanceTravelled());

            if (timeRemaining <= 5.0f)
            {
                timerWarning.enabled = true;
            }
            else
            {
                timerWarning.enabled = false;
            }
            // EndLevel switches the state to Dead, so UpdatePlaying stops running from the next
            // frame.
            if (timeRemaining <= .0f)
            {
                EndLevel();
                timerWarning.enabled = false;
                player.Sleep();
            }

            hudScreen.SetTimeRemaining(timeRemaining);
            hudScreen.SetCurrentScore(currentScore);
        }

        /// <summary>
        /// Only marks Loading and fires "LogoScreen"; the reset itself happens in LoadLevel.
        /// </summary>
        public void QueueLoadLevel()
        {
            currentState = GameState.Loading;
            EventManager.FireEvent("LogoScreen");
        }

        public void LoadLevel()
        {
            // Rebuilds the chunks from the start chunk, then returns to MainMenu.
            chunkManager.ResetChunks();
            player.LoadCharacterModels();
            StartScreen();
        }

        public void StartScreen()
        {
            currentState = GameState.MainMenu;
            EventManager.FireEvent("StartScreen");
        }

        enum GameState
        {
            Loading,
            MainMenu,
            Playing,
            Paused,
            Dead
        }

        /// <summary>
        /// Starts only from MainMenu, so a call while playing is ignored. It resets the timer and
        /// score, swaps menu music for game music and starts recording when it can.
        /// </summary>
        public void StartLevel()
        {
            if (currentState != GameState.MainMenu)
            {
                return;
            }
            hudScreen.SetHighScore(GameDataManager.Instance.LongestDistance);
            currentState = GameState.Playing;
            timeRemaining = initialLevelTime;
            currentScore = 0.0f;
            EventManager.FireEvent("StartLevel");
            menuUIMusic.StopMenuUIMusic();
            playMusic.PlayPlayMusic();
            source.Play();

            GooglePlayGamesManager.Instance.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER");

            //record if we can
            if (_everyplayCanRecord)
                Everyplay.StartRecording();
        }

        public void KillPlayer()
        {
            if (godMode)
            {
                return;
            }
        }

        public void EndLevel()
        {
            var distance = Mathf.FloorToInt(currentScore);
            // Checked before UpdateGameData, which raises LongestDistance to this distance; after
            // that call the comparison could not be true.
            var newTop = distance > GameDataManager.Instance.LongestDistance;
            UpdateGameData();
            currentState = GameState.Dead;
            // On a new best only "NewTop" fires; EndScreen is not called here.
            if (newTop)
            {
                EventManager.FireEvent("NewTop");
            }
            else
            {
                EndScreen();
            }
            timeUp.PlayEndSound();
            playMusic.StopPlayMusic();
            menuUIMusic.PlayMenuUIMusic();
            timerWarning.enabled = false;
        }

        public void EndScreen()
        {
            EventManager.FireEvent("EndLevel");
            EventManager.FireEvent("EndScreen");
            if (_everyplayCanRecord && Everyplay.IsRecording())
            {
                Everyplay.StopRecording();
            }
        }

        private void UpdateGameData()
        {
            // The score is floored, so 18.5 becomes 18; that value is reported, added to the total
            // distance and compared with the best.
            var distance = Mathf.FloorToInt(currentScore);
            GooglePlayGamesManager.Instance.ReportScore(distance);

            var gdm = GameDataManager.Instance;
            gdm.TotalRuns++;
            gdm.LongestDistance = Mathf.Max(gdm.LongestDistance, distance);
            gdm.TotalDistance += distance;
            gdm.Save();

            // TotalRuns has just been incremented, so these events fire on completing the first
            // and fifth runs.
            if (gdm.TotalRuns == 1)
            {
                const string gaEvent = "FirstRunComplete";
                var gaparams = new System.Collections.Generic.Dictionary<string, object>();
                gaparams.Add("TotalRuns", gdm.TotalRuns);
                GameAnalytics.CustomEvent(gaEvent, gaparams);
            }
            if (gdm.TotalRuns == 5)
            {
                const string gaEvent = "FifthRunComplete";
                var gaparams = new System.Collections.Generic.Dictionary<string, object>();
                gaparams.Add("TotalRuns", gdm.TotalRuns);
                GameAnalytics.CustomEvent(gaEvent, gaparams);
            }

        }

        public void Pause()
        {
            if (currentState == GameState.Playing)
            {
                // A time scale of zero also makes Time.deltaTime zero for every frame update until
                // Unpause restores it.
                Time.timeScale = 0.0f;
                currentState = GameState.Paused;
                EventManager.FireEvent("Pause");
            }
        }

        public void Unpause()
        {
            if (currentState == GameState.Paused)
            {
                Time.timeScale = 1.0f;
                currentState = GameState.Playing;
                EventManager.FireEvent("Unpause");
            }
        }

        public void CharacterSelect()
        {
            var characterSelect = UserInterfaceManager.Instance.GetScreen<CharacterSelectScreen>();
            characterSelect.Show();
        }

        public void BackButtonPressed()
        {
            // Every GameState has a case, so the default throw is reached only if a state is added
            // without one here.
            switch (currentState)
            {
                case GameState.Playing:
                    Pause();
                    break;
                case GameState.Paused:
                    Unpause();
                    break;
                case GameState.MainMenu:
                    Application.Quit();
                    break;
                case GameState.Loading:
                case GameState.Dead:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Leaving the app pauses only a running level; other states are unaffected.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                Pause();
            }

        }
    }
}

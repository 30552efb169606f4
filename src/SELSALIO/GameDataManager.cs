/*
 * Keeps the player's lifetime counters (runs, distance, coins and others) in one GameData struct
 * exposed through properties. Init loads them from PlayerPrefs, and Save writes them back and asks
 * GooglePlayGamesManager to save to the cloud. For cloud sync, GetBinaryData turns the struct and
 * the inventory string into UTF-8 JSON, and LoadBinaryData merges such data into the local values.
 */
using UnityEngine;

namespace SELSALIO
{
    //persistant game data
    public class GameDataManager
    {
        private const int CurrentVersion = 0;
        /// <summary>
        /// A struct held in a field, so the properties and loaders change its fields in place;
        /// copying it into a local would detach the copy.
        /// </summary>
        private GameData _gameData;

        /// <summary>
        /// Created eagerly; until Init runs, every counter reads as the struct default of zero.
        /// </summary>
        private static readonly GameDataManager _instance = new GameDataManager();

        public static GameDataManager Instance
        {
            get { return _instance; }
        }

        public void Init()
        {
            Load();
        }

        public int TotalRuns
        {
            get { return _gameData._totalRuns; }
            set { _gameData._totalRuns = value; }
        }
        public int PizzaConsumed
        {
            get { return _gameData._pizzaConsumed; }
            set { _gameData._pizzaConsumed = value; }
        }
        public int TotalDistance
        {
            get { return _gameData._totalDistancePaddled; }
            set { _gameData._totalDistancePaddled = value; }
        }
        public int RocksHit
        {
            get { return _gameData._rocksHit; }
            set { _gameData._rocksHit = value; }
        }
        public int LongestDistance
        {
            get { return _gameData._longestPaddle; }
            set { _gameData._longestPaddle = value; }
        }
        public int LuckyDips
        {
            get { return _gameData._luckyDipsUsed; }
            set { _gameData._luckyDipsUsed = value; }
        }
        public int CoinsEarned
        {
            get { return _gameData._coinsEarned; }
            set { _gameData._coinsEarned = value; }
        }
        public int Coins
        {
            get { return _gameData._coins; }
            set { _gameData._coins = value; }
        }

        /// <summary>
        /// Writes the eight counters under the same keys LoadDataVersion0 reads.
        /// </summary>
        public void Save()
        {
            PlayerPrefs.SetInt("TotalRuns", _gameData._totalRuns);
            PlayerPrefs.SetInt("PizzaConsumed", _gameData._pizzaConsumed);
            PlayerPrefs.SetInt("TotalDistancePaddled", _gameData._totalDistancePaddled);
            PlayerPrefs.SetInt("RocksHit", _gameData._rocksHit);
            PlayerPrefs.SetInt("LongestPaddle", _gameData._longestPaddle);
            PlayerPrefs.SetInt("LuckyDipsUsed", _gameData._luckyDipsUsed);
            PlayerPrefs.SetInt("CoinsEarned", _gameData._coinsEarned);
            PlayerPrefs.SetInt("Coins", _gameData._coins);
            PlayerPrefs.Save();

            GooglePlayGamesManager.Instance.SaveToCloud();
        }

        public void Load()
        {
            // A missing DataVersion key falls back to CurrentVersion. Both branches end in
            // LoadDataVersion0, and afterwards the version is set to CurrentVersion.
            _gameData._version = PlayerPrefs.GetInt("DataVersion", CurrentVersion);
            switch (_gameData._version)
            {
                case CurrentVersion:
                    LoadDataCurrentVersion();
                    break;
                default:
                    LoadDataVersion0();
                    break;
            }
            _gameData._version = CurrentVersion;
        }

        private void LoadDataCurrentVersion()
        {
            LoadDataVersion0();
        }
        /// <summary>
        /// Each missing key reads as 0.
        /// </summary>
        private void LoadDataVersion0()
        {
            _gameData._totalRuns = PlayerPrefs.GetInt("TotalRuns", 0);
            _gameData._pizzaConsumed = PlayerPrefs.GetInt("PizzaConsumed", 0);
            _gameData._totalDistancePaddled = PlayerPrefs.GetInt("TotalDistancePaddled", 0);
            _gameData._rocksHit = PlayerPrefs.GetInt("RocksHit", 0);
            _gameData._longestPaddle = PlayerPrefs.GetInt("LongestPaddle", 0);
            _gameData._luckyDipsUsed = PlayerPrefs.GetInt("LuckyDipsUsed", 0);
            _gameData._coinsEarned = PlayerPrefs.GetInt("CoinsEarned", 0);
            _gameData._coins = PlayerPrefs.GetInt("Coins", 0);
        }

        public byte[] GetBinaryData()
        {
            // The inventory is fetched fresh on each call, so the JSON carries its current state.
            _gameData._inventory = InventoryManager.GetInventoryString();
            var data = JsonUtility.ToJson(_gameData);
            return System.Text.Encoding.UTF8.GetBytes(data);
        }

        /// <summary>
        /// Keeps the larger of the local and saved value for each counter: local coins 50 with
        /// saved 80 become 80, and local 120 with saved 80 stay 120. The inventory is not merged;
        /// the saved string replaces it. Empty input is parsed as "{}", and a parse exception is
        /// caught, leaving the local data unchanged.
        /// </summary>
        public void LoadBinaryData(byte[] encodedData)
        {
            var data = System.Text.Encoding.UTF8.GetString(encodedData);
            if (data.Length == 0)
            {
                data = "{}";
            }
            try
            {
                var saved = JsonUtility.FromJson<GameData>(data);
                _gameData._totalRuns = Mathf.Max(_gameData._totalRuns, saved._totalRuns);
                _gameData._pizzaConsumed = Mathf.Max(_gameData._pizzaConsumed, saved._pizzaConsumed);
                _gameData._totalDistancePaddled = Mathf.Max(_gameData._totalDistancePaddled, saved._totalDistancePaddled);
                _gameData._rocksHit = Mathf.Max(_gameData._rocksHit, saved._rocksHit);
                _gameData._longestPaddle = Mathf.Max(_gameData._longestPaddle, saved._longestPaddle);
                _gameData._luckyDipsUsed = Mathf.Max(_gameData._luckyDipsUsed, saved._luckyDipsUsed);
                _gameData._coinsEarned = Mathf.Max(_gameData._coinsEarned, saved._coinsEarned);
                _gameData._coins = Mathf.Max(_gameData._coins, saved._coins);
                InventoryManager.SetInventoryString(saved._inventory);
            }
            catch
            {
                //ignored    
            }
        }

        /// <summary>
        /// Field names double as the JSON keys used by GetBinaryData and LoadBinaryData, so
        /// renaming one stops already saved cloud data from reading into it.
        /// </summary>
        struct GameData
        {
            public int _version;
            public int _totalRuns;
            public int _pizzaConsumed;
            public int _totalDistancePaddled;
            public int _rocksHit;
            public int _longestPaddle;
            public int _luckyDipsUsed;
            public int _coinsEarned;
            public int _coins;
            public string _inventory;
        }
    }
}

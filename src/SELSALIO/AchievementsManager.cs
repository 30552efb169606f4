/*
 * Pushes player statistics to Google Play achievements. A single static instance exists, and Init
 * must run once to subscribe UpdateAchievements to "EndLevel" and "ItemUnlocked". Each event reads
 * the cumulative totals from GameDataManager and InventoryManager, then unlocks one-off
 * achievements or increments progress ones by those totals.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace SELSALIO
{
    public class AchievementsManager
    {
        private static readonly AchievementsManager _instance = new AchievementsManager();
        public static AchievementsManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public void Init()
        {
            EventManager.AddListener("EndLevel", UpdateAchievements);
			EventManager.AddListener("ItemUnlocked", UpdateAchievements);
		}

        public void UpdateAchievements()
        {
            int totalRuns = GameDataManager.Instance.TotalRuns;
            int pizzaEaten = GameDataManager.Instance.PizzaConsumed;
            int totalDistance = GameDataManager.Instance.TotalDistance;
            // One is subtracted from each unlocked count, so a count of 1 adds no progress.
            int numCharactersUnlocked = InventoryManager.CharactersUnlocked() - 1;
            int numTubesUnlocked = InventoryManager.TubesUnlocked() - 1;
            int rocksHit = GameDataManager.Instance.RocksHit;
            float longestDistance = GameDataManager.Instance.LongestDistance;
            int mysteryBoxes = GameDataManager.Instance.LuckyDips;

            GooglePlayGamesManager googlePlay = GooglePlayGamesManager.Instance;
            
            // Unlocks once any run has been recorded.
            if (totalRuns > 0)
             googlePlay.UnlockAchievement("ACHIEVEMENT_ID_NEWBIE");
            
     
            googlePlay.IncrementAchievement("ACHIEVEMENT_ID_FOOD_JUNKIE", pizzaEaten);
            // Integer division turns distance into tenths, so 1234 becomes 123 steps for both
            // distance achievements.
            googlePlay.IncrementAchievement("ACHIEVEMENT_ID_MARATHONER", (totalDistance / 10)); 
            googlePlay.IncrementAchievement("ACHIEVEMENT_ID_CANDY_ADDICT", (totalDistance / 10));
            googlePlay.IncrementAchievement("ACHIEVEMENT_ID_FASHIONISTA", numCharactersUnlocked);
            googlePlay.IncrementAchievement("ACHIEVEMENT_ID_TUBE_CONNOISSEUR", numTubesUnlocked);
            googlePlay.IncrementAchievement("ACHIEVEMENT_ID_OBSTACLE_AVOIDER", rocksHit);
            // Needs a single run's best distance above 1000; exactly 1000 does not qualify.
            if (longestDistance > 1000)
                googlePlay.UnlockAchievement("ACHIEVEMENT_ID_DAREDEVIL");


            googlePlay.IncrementAchievement("ACHIEVEMENT_ID_RESEARCHER", totalRuns);
            googlePlay.IncrementAchievement("ACHIEVEMENT_ID_BUSTLING_BUSINESSMAN", mysteryBoxes);
        }
    }    
}

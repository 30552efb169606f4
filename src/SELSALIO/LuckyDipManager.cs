/*
 * Runs a paid lucky dip. CollectLuckyDip deducts Cost coins and counts the dip. It then redraws
 * random prizes from CharacterManager's characters and tubes until one passes the filters, notes
 * whether it is new, unlocks it and saves.
 */
using UnityEngine;

namespace SELSALIO
{
    public class LuckyDipManager : MonoBehaviour
    {
        void Start () {}

        Prize RandomizePrize() {
            Prize p = new Prize ();
            CharacterManager characters = FindObjectOfType<CharacterManager> ();
            // One index spans both lists. With 5 characters and 3 tubes, 0 to 4 picks a character
            // and 5 to 7 picks tube index minus 5.
            int randomIndex = Random.Range (0, (characters._characterData.Count + characters._tubeData.Count));
            if (randomIndex < characters._characterData.Count) {
                p.type = (int)Catapult.Prizes.Character;
                p.index = randomIndex;
                p.name = characters._characterData [randomIndex].Name;
                p.IsWinnable = characters._characterData[randomIndex].IsWinnable;
            } else {
                p.type = (int)Catapult.Prizes.Tube;
                int i = randomIndex - characters._characterData.Count;
                p.index = i;
                p.name = characters._tubeData [i].Name;
                p.IsWinnable = characters._tubeData [i].IsWinnable;
            }
            return p;
        }

        public Prize CollectLuckyDip()
        {
	        GameManager.Instance.AddCoin(-Cost());
            
            GameDataManager.Instance.LuckyDips++;

            CharacterManager characters = FindObjectOfType<CharacterManager> ();
            InventoryManager inventory = FindObjectOfType<InventoryManager> ();
        
            // Below four unlocked items only prizes not yet unlocked are accepted. At exactly
            // three, the prize must also be a character.
            bool chosePrizeNotYetWon = inventory.ItemUnlockedCount() < 4;
            bool forceCharacterPrize = inventory.ItemUnlockedCount() == 3;
            Prize p;

            while (true)
            {
                p = RandomizePrize();
                if (!p.IsWinnable) continue;

                if (forceCharacterPrize && p.type != (int) Catapult.Prizes.Character) continue;
                if (chosePrizeNotYetWon && inventory.IsItemUnlocked(p.name)) continue;

                break;
            }
           
            // Read before UnlockItem, since afterward the item would already count as unlocked.
            p.isNew = !inventory.IsItemUnlocked(p.name);
            inventory.UnlockItem(p.name, false);
            GameDataManager.Instance.Save();

            return p;
        }

        public int Cost()
        {
            return 100;
        }

    }
}

/*
 * Drives InventoryManager and CharacterManager in process, without typed commands. It checks item
 * loading, which purchases reach the store, the mapping between store ids and item names, and the
 * saved character pick. Private mapping methods are reached by reflection through Call.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreRuleTests
{
    /// <summary>
    /// Looks up a non-public instance method by name and invokes it with one string argument; a
    /// misspelt name makes GetMethod return null, and the call then throws NullReferenceException.
    /// </summary>
    static string Call(InventoryManager inventory, string method, string arg)
    {
        return (string)typeof(InventoryManager).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .Invoke(inventory, new object[] { arg });
    }

    [Fact]
    public void LoadingSkipsADuplicateNameWithAWarningAndKeepsTheFirst()
    {
        InProcess.Load();
        var tube = ScriptableObject.CreateInstance<TubeData>();
        Inspector.Set(tube, "_name", "Panda");
        Inspector.Set(tube, "_iapId", "tube_099");
        InProcess.Find<CharacterManager>()._tubeData.Add(tube);
        // Destroying the live manager and adding a fresh component makes the new one load the item
        // data again, now with the extra tube also named Panda.
        Object.DestroyImmediate(InProcess.Find<InventoryManager>().gameObject);

        new GameObject("InventoryManager").AddComponent<InventoryManager>();

        Assert.Contains("warning: Duplicate item name found (Panda) - skipping", InProcess.Printed);
        // The duplicate is dropped, so the counts stay at one character and one tube.
        Assert.Equal((1, 1), (InventoryManager.CharactersUnlocked(), InventoryManager.TubesUnlocked()));
    }

    [Fact]
    public void PurchaseReachesTheStoreOnlyForKnownItemsNotYetPurchased()
    {
        // Koala is saved as 1 and Grizzly as 2; 2 is what a completed purchase saves, as the Gold
        // Tube test in StoreTests shows.
        InProcess.Load(1, Host.Prefs(("Koala", 1), ("Grizzly", 2)));
        var inventory = InProcess.Find<InventoryManager>();
        InProcess.Printed.Clear();

        foreach (var item in new[] { "Nobody", "Grizzly", "Koala", "Polar Bear" }) inventory.PurchaseItem(item);

        // Only Koala and Polar Bear reach the store, in that order. Nobody is unknown and Grizzly
        // is already bought, while a pref of 1 does not stop a purchase.
        Assert.Equal(new[] { "store: purchase char_006 failed: ProductUnavailable",
                             "store: purchase com.ixsavia.panda.char_002 failed: PaymentDeclined" },
                     InProcess.Printed.Where(l => l.StartsWith("store:")));
    }

    [Fact]
    public void StoreIdsAndItemNamesMapBothWaysAndUnknownOnesPassThroughUnlockingNothing()
    {
        InProcess.Load();
        var inventory = InProcess.Find<InventoryManager>();
        Assert.Equal("Rainbow Tube", Call(inventory, "ItemNameForIAP", "com.ixsavia.panda.tube_003"));
        Assert.Equal("com.ixsavia.panda.tube_003", Call(inventory, "IapNameForItem", "Rainbow Tube"));
        // An id that no item carries comes back unchanged, and so does an unknown item name.
        Assert.Equal("com.ixsavia.panda.char_004", Call(inventory, "ItemNameForIAP", "com.ixsavia.panda.char_004"));
        Assert.Equal("Nobody", Call(inventory, "IapNameForItem", "Nobody"));

        // A paid product that no item carries unlocks nothing.
        StoreStandIn.CompletePurchase("com.ixsavia.panda.char_004");
        // A fresh load unlocks two items, and the count stays at two after the unmatched purchase.
        Assert.Equal(2, inventory.ItemUnlockedCount());
        Assert.DoesNotContain(InProcess.Printed, l => l.EndsWith(" unlocked"));
    }

    [Fact]
    public void CharacterSelectionLoadsZeroWhenNoneSavedElseWhatWasSaved()
    {
        InProcess.Load();
        var characters = InProcess.Find<CharacterManager>();
        // With nothing saved, both indices load as 0.
        Assert.Equal((0, 0), (characters.CurrentCharacterIndex, characters.CurrentTubeIndex));

        characters.CurrentCharacterIndex = 4;
        characters.CurrentTubeIndex = 2;
        characters.SaveCharacterSelection();
        // Zeroing both indices before loading proves that the 4 and 2 come back from the save, not
        // from memory.
        characters.CurrentCharacterIndex = characters.CurrentTubeIndex = 0;
        characters.LoadCharacterSelection();

        Assert.Equal((4, 2), (characters.CurrentCharacterIndex, characters.CurrentTubeIndex));
    }
}

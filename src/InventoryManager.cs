/*
 * Tracks which characters and tubes are unlocked or bought, and links them to Unity IAP store
 * products. In Awake, InventoryManager builds a name-keyed map from CharacterManager's data, and
 * it saves each unlocked item as a PlayerPrefs int keyed by its name. MyIAPManager, created in the
 * same Awake, registers the store products and initialises Unity Purchasing. Purchase requests go
 * from InventoryManager.PurchaseItem through it to the store, and completed purchases come back
 * through ProcessPurchase to UnlockItemWithIAP. Static helpers find the scene's InventoryManager
 * to export, import and count unlocked items.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using System.Linq;
using System.Text;

/// <summary>
/// Listener for Unity Purchasing; the store calls OnInitialized, ProcessPurchase and
/// OnPurchaseFailed back on this object.
/// </summary>
public class MyIAPManager : IStoreListener
{
    /// <summary>
    /// Null until OnInitialized runs, which happens asynchronously after the constructor returns;
    /// PurchaseItem and GetPrice check for this.
    /// </summary>
    IStoreController _controller;
    IExtensionProvider _extensions;

    public MyIAPManager()
    {
        // Every product is registered as non-consumable. Each ID must equal an IapId in the
        // character or tube data for a purchase to map back to an inventory item.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        builder.AddProduct("com.ixsavia.panda.char_002", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.char_003", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.char_004", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.char_009", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.char_010", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.char_011", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.char_012", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.char_013", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.char_014", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.char_015", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_002", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_003", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_004", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_005", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_006", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_007", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_008", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_009", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_010", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_011", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_012", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_013", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_014", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_015", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_016", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_017", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_018", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_019", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_020", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_021", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_022", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_023", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_024", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_025", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_026", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_027", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_028", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_029", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_030", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_031", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_032", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_033", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_034", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_035", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_036", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_037", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_038", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_039", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_040", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_041", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_042", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_043", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_044", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_045", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_046", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_047", ProductType.NonConsumable);
        builder.AddProduct("com.ixsavia.panda.tube_048", ProductType.NonConsumable);

        // Starts asynchronous initialisation with this object as the listener, so the store is not
        // ready when the constructor returns.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _controller = controller;
        _extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {

    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Maps the product id back to an inventory item in the scene and unlocks it as purchased;
        // returning Complete tells the store the purchase has been handled.
        GameObject.FindObjectOfType<InventoryManager>().UnlockItemWithIAP(e.purchasedProduct.definition.id);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.LogFormat("Purchasing {0} failed\nReason: {1}", i.definition.id, p);
    }

    public void PurchaseItem(string id)
    {
        // Before initialisation finishes, purchase requests are dropped with no callback.
        if (_controller == null) return;
        _controller.InitiatePurchase(id);
    }

    public string GetPrice(string id)
    {
        if (_controller == null || _controller.products == null) 
        {
            return "Unavailable";
        }
        // Products not registered in the constructor come back null and are reported as
        // Unavailable, like an uninitialised store.
        var product = _controller.products.WithID(id);
        return product != null ? product.metadata.localizedPriceString : "Unavailable";        
    }
}

public class InventoryManager : MonoBehaviour {

    // Static information
    MyIAPManager _iapManager;

    // Dynamic, saved information
    private Dictionary<string, InventoryItem> _inventoryMap;

    /// <summary>
    /// Value type, so map entries are copies: every change reads the entry, edits the copy and
    /// writes it back into the map.
    /// </summary>
    private struct InventoryItem
    {
        public string _itemName;
        public string _iapName;
        public bool _unlocked;
        public bool _purchased;
    }

    /// <summary>
    /// The IAP manager is created before the inventory loads, and LoadInventory needs a
    /// CharacterManager already present in the scene.
    /// </summary>
    void Awake()
    {
        _iapManager = new MyIAPManager();
        _inventoryMap = new Dictionary<string, InventoryItem>();
        LoadInventory();
    }

    private void LoadInventory()
    {
        CharacterManager characterManager = GameObject.FindObjectOfType<CharacterManager>();
        List<CharacterData> charData = characterManager._characterData;
        List<TubeData> tubeData = characterManager._tubeData;
        InventoryItem invItem;
        foreach (CharacterData c in charData)
        {
            // Names must be unique across both lists; characters load first, so the first entry
            // with a name wins and later ones are logged and skipped.
            if (_inventoryMap.ContainsKey(c.Name))
            {
                Debug.LogWarningFormat("Duplicate item name found ({0}) - skipping", c.Name);
                continue;
            }
            // The stored value per item name is 0 or missing for locked, 1 for unlocked and 2 for
            // purchased; stored 2 gives unlocked and purchased, stored 1 gives unlocked only.
            // Items that are neither purchasable nor winnable start unlocked with no stored value.
            invItem = new InventoryItem()
            {
                _itemName = c.Name,
                _iapName = c.IapId,
                _purchased = PlayerPrefs.GetInt(c.Name, 0) > 1,
                _unlocked = (!c.IsPurchasable && !c.IsWinnable) || PlayerPrefs.GetInt(c.Name, 0) != 0
            };
            _inventoryMap.Add(c.Name, invItem);
        }
        foreach (TubeData t in tubeData)
        {
            if (_inventoryMap.ContainsKey(t.Name))
            {
                Debug.LogWarningFormat("Duplicate item name found ({0}) - skipping", t.Name);
                continue;
            }
            invItem = new InventoryItem()
            {
                _itemName = t.Name,
                _iapName = t.IapId,
                _purchased = PlayerPrefs.GetInt(t.Name, 0) > 1,
                _unlocked = (!t.IsPurchasable && !t.IsWinnable) || PlayerPrefs.GetInt(t.Name, 0) != 0
            };
            _inventoryMap.Add(t.Name, invItem);
        }
    }

    public void SaveInventory()
    {
        // Only unlocked items are written, so locked items keep whatever value is already stored;
        // PlayerPrefs.Save then flushes everything to disk.
        foreach (var item in _inventoryMap.Values.Where(item => item._unlocked))
        {
            PlayerPrefs.SetInt(item._itemName, item._purchased ? 2 : 1);
        }
        PlayerPrefs.Save();
    }

    public void UnlockItem(string itemName, bool wasPurchased = false)
    {
        // Unknown names return without saving, firing an event or sending analytics.
        if (!_inventoryMap.ContainsKey(itemName)) return;
        InventoryItem item = _inventoryMap[itemName];
        item._unlocked = true;
        // The purchased flag is replaced, not combined, so an unlock with the default false saves
        // the item as 1 even if it was stored as 2.
        item._purchased = wasPurchased;
        _inventoryMap[itemName] = item;
        Debug.LogFormat("{0} unlocked", itemName);
        // The unlock is saved before ItemUnlocked fires and before the analytics event carrying
        // the total count of unlocked items is sent.
        SaveInventory();
        EventManager.FireEvent("ItemUnlocked");

        // Analytics
        string analyticsMessage = "ItemUnlocked";
        var analyticsParams = new Dictionary<string, object> ();
        analyticsParams.Add("itemsUnlocked", _inventoryMap.Count(x => x.Value._unlocked));
        Analytics.CustomEvent (analyticsMessage, analyticsParams);
    }

    public void UnlockItemWithIAP(string id)
    {
        // Falls back to the raw product id when no item has it as its IAP id; UnlockItem then
        // ignores it unless some item is named exactly that.
        var itemName = ItemNameForIAP(id);
        UnlockItem(itemName, true);
    }

    public bool IsItemUnlocked(string itemName)
    {
        return _inventoryMap.ContainsKey(itemName) && _inventoryMap[itemName]._unlocked;
    }

    public int ItemUnlockedCount()
    {
        return _inventoryMap.Count(y => y.Value._unlocked);
    }

    public void PurchaseItem(string itemName)
    {
        // Unknown or already purchased items make no store request; an item unlocked by winning
        // but not purchased can still be bought.
        if (!_inventoryMap.ContainsKey(itemName) || _inventoryMap[itemName]._purchased) return;
        _iapManager.PurchaseItem(IapNameForItem(itemName));
    }

    public string GetPriceForItem(string itemName)
    {
        return _iapManager.GetPrice(IapNameForItem(itemName));
    }

    private string IapNameForItem(string itemName)
    {
        // Unknown names are passed through unchanged and used directly as the product id.
        return _inventoryMap.ContainsKey(itemName) ? _inventoryMap[itemName]._iapName : itemName;
    }

    private string ItemNameForIAP(string id)
    {
        // Returns the first item whose IAP id matches, in dictionary enumeration order.
        foreach (var inventoryItem in _inventoryMap.Values.Where(v => v._iapName == id))
        {
            return inventoryItem._itemName;
        }
        return id;
    }

    public static string GetInventoryString()
    {
        InventoryManager me = GameObject.FindObjectOfType<InventoryManager>();
        // Builds a comma-separated list of unlocked item names, such as "a,b,c", or an empty
        // string when nothing is unlocked.
        var items = me._inventoryMap.Values.Where(item => item._unlocked).Select(item => item._itemName).ToList();
        StringBuilder sb = new StringBuilder();
        if (items.Count > 0)
        {
            sb.Append(items.First());
        }
        foreach (var item in items.Skip(1))
        {
            sb.Append(',').Append(item);
        }
        return sb.ToString();
    }

    public static void SetInventoryString(string inventory)
    {
        if (inventory == null) return;
        InventoryManager me = GameObject.FindObjectOfType<InventoryManager>();
        // Reverse of GetInventoryString, and names not in the map are ignored. Matching items are
        // only marked unlocked; purchase flags stay as they are, nothing is locked, and nothing is
        // saved or fired here.
        string[] items = inventory.Split(',');
        foreach (string item in items)
        {
            if (me._inventoryMap.ContainsKey(item))
            {
                InventoryItem current = me._inventoryMap[item];
                current._unlocked = true;
                me._inventoryMap[item] = current;
            }
        }
    }

    public static int CharactersUnlocked()
    {
        InventoryManager me = GameObject.FindObjectOfType<InventoryManager>();
        // Classifies items by a substring of their IAP id, not by which data list they came from.
        return me._inventoryMap.Values.Count(item => item._iapName.Contains("char") && item._unlocked);
    }

    public static int TubesUnlocked()
    {
        InventoryManager me = GameObject.FindObjectOfType<InventoryManager>();
        return me._inventoryMap.Values.Count(item => item._iapName.Contains("tube") && item._unlocked);
    }
}

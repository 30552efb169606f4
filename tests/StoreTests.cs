/*
 * Exercises the character select screen for buying, picking and reloading the chosen character and
 * tube, through both typed commands and in-process calls. It also checks the inventory's unlock
 * rules and the zoom animation of list elements. EngineHost.Advance and Frame step time forward so
 * that both the mid-animation and the finished states can be read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Prefix of each line the character screen prints.
    /// </summary>
    const string Screen = "[CharacterSelectScreen] ";

    /// <summary>
    /// True only when every renderer under the element, inactive ones included, has DESATURATE
    /// enabled; All also returns true for an element with no renderers at all.
    /// </summary>
    static bool Desaturated(Component element)
    {
        return element.GetComponentsInChildren<Renderer>(true).All(r => r.material.IsKeywordEnabled("DESATURATE"));
    }

    [Fact]
    public void CharacterSelectBuysUnpaidAndPlaySavesThePickAndReloadsWithIt()
    {
        // Red Panda is saved as 1, so it can be picked and played without buying.
        var data = Host.Prefs(("Red Panda", 1));

        var output = Host.Play("click Characters; page characters 3; click BuyCharacter; page characters 1; page tubes 3; " +
                               "page tubes 0; click Play; wait 3; where Red Panda Model; click Characters; page characters 0; " +
                               "click Exit; click Characters; click Play", data);

        Assert.Contains(Screen + "Panda | Classic Tube | buttons: Play, Share, Exit", Host.After(output, "click Characters"));
        // Polar Bear is not owned, so Buy shows and Play is unavailable, and the declined payment
        // leaves it that way.
        Assert.Contains(Screen + "Polar Bear | Classic Tube | buttons: BuyCharacter, Play(unavailable)", Host.After(output, "page characters 3"));
        var buy = Host.After(output, "click BuyCharacter");
        Assert.Contains("store: purchase com.ixsavia.panda.char_002 failed: PaymentDeclined", buy);
        Assert.Contains("Polar Bear | Classic Tube | buttons: BuyCharacter, Play(unavailable)", buy);
        // Gold Tube is not owned either, so the tube's Buy button replaces the character's.
        Assert.Contains(Screen + "Red Panda | Gold Tube | buttons: BuyTube, Play(unavailable)", Host.After(output, "page tubes 3"));
        // Play after a change of pick reloads the course, and the Red Panda model is spawned.
        Assert.Contains("state: Loading", Host.After(output, "click Play"));
        Assert.Contains("where: Red Panda Model(Clone)", Host.After(output, "where Red Panda Model"));
        // Exit after a swipe and Play with no change close the screen without a reload.
        Assert.Contains(Screen + "Red Panda | Classic Tube", Host.After(output, "click Characters", 2));
        Assert.Contains("state: MainMenu", Host.After(output, "click Exit"));
        Assert.Contains(Screen + "Red Panda | Classic Tube", Host.After(output, "click Characters", 3));
        var play = Host.After(output, "click Play", 2);
        Assert.DoesNotContain(Screen, play);
        Assert.Contains("state: MainMenu", play);

        // A fresh play on the same prefs spawns Red Panda, so the pick was saved.
        Assert.Contains("where: Red Panda Model(Clone)", Host.Play("where Red Panda Model", data));
    }

    [Fact]
    public void PaidPurchaseUnlocksSavesAndSpinsThePicks()
    {
        InProcess.Load();
        // The price is set before the screen opens, so the tube's buy button shows it.
        StoreStandIn.SetPrice("com.ixsavia.panda.tube_002", "$0.99");
        Screens.Click("Characters");
        Screens.Page("tubes", 3);
        // Half a second lets the list settle on Gold Tube before its elements are read.
        EngineHost.Advance(0.5f);
        var screen = InProcess.Find<CharacterSelectScreen>();
        var gold = screen._tubeList.content.Find("Gold Tube").GetComponent<TubeListElement>();
        Assert.Equal("$0.99", screen._buyTubePriceText.text);
        Assert.True(Desaturated(gold));
        Assert.False(screen._playButton.interactable);
        Assert.Equal("button_play_disabled", screen._playButton.targetGraphic.GetComponent<Image>().overrideSprite.name);

        StoreStandIn.CompletePurchase("com.ixsavia.panda.tube_002");

        Assert.Contains("sound: spend_coin", string.Join("\n", InProcess.Printed));
        // A completed purchase saves the item as 2.
        Assert.Equal(2, PlayerPrefs.GetInt("Gold Tube"));
        Assert.False(Desaturated(gold));
        Assert.False(screen._buyTubeButton.gameObject.activeSelf);
        Assert.True(screen._playButton.interactable);
        Assert.True(screen._fireworks.GetComponent<ParticleSystem>().isPlaying);
        var list = screen._tubeList.GetComponent<CanvasGroup>();
        EngineHost.Advance(0.1f);
        // 0.1 s into the spin, the list takes no raycasts and the tube has turned away from
        // identity.
        Assert.False(list.blocksRaycasts);
        Assert.NotEqual(Quaternion.identity, gold._zoomRoot.rotation);
        EngineHost.Advance(5f);
        Assert.True(list.blocksRaycasts);
        // After 5 s the spin has ended and input is back on; comparing the absolute dot product
        // with near 1 accepts both q and -q, which are the same rotation.
        Assert.True(Mathf.Abs(Quaternion.Dot(Quaternion.identity, gold._zoomRoot.rotation)) > 0.9999f);
    }

    [Fact]
    public void InventoryUnlocksFromDataAndPrefsCountsAndCarriesTheInventoryString()
    {
        InProcess.Load(1, Host.Prefs(("Koala", 1), ("Gold Tube", 2)));
        var inventory = InProcess.Find<InventoryManager>();
        // The order follows the item data, characters before tubes, and Koala counts as unlocked
        // from its pref of 1.
        Assert.Equal("Panda,Koala,Classic Tube,Gold Tube", InventoryManager.GetInventoryString());
        Assert.Equal((2, 2), (InventoryManager.CharactersUnlocked(), InventoryManager.TubesUnlocked()));

        int heard = 0;
        EventManager.AddListener("ItemUnlocked", () => heard++);
        // Unlocking raises ItemUnlocked once, and the tube count rises from 2 to 3.
        inventory.UnlockItem("Donut Tube");
        Assert.Equal(1, heard);
        Assert.Equal(3, InventoryManager.TubesUnlocked());

        // Reloading with the saved data keeps Donut Tube unlocked.
        InProcess.Load(1, InProcess.Data);
        Assert.True(InProcess.Find<InventoryManager>().IsItemUnlocked("Donut Tube"));
        // The string is merged in: Grizzly and Stripy Tube are added, Nobody is ignored, nothing
        // already held is dropped, and the result still follows the data order.
        InventoryManager.SetInventoryString("Grizzly,Stripy Tube,Nobody");
        Assert.Equal("Panda,Koala,Grizzly,Classic Tube,Stripy Tube,Donut Tube,Gold Tube", InventoryManager.GetInventoryString());
    }

    [Fact]
    public void PickedListElementZoomsToItsAnchorAndTheOneLeftZoomsBack()
    {
        InProcess.Load();
        var screen = InProcess.Find<CharacterSelectScreen>();
        // Tilting the tube anchor makes the last check meaningful: the tube is turned to match it
        // when picked, and that turn must be undone once the tube is left.
        screen._selectedTubeAnchor.rotation = Quaternion.Euler(0f, 30f, 0f);
        Screens.Click("Characters");
        EngineHost.Advance(0.5f);
        var panda = screen._characterList.content.GetChild(0).GetComponent<CharacterListElement>();
        Assert.Equal(screen._selectedCharacterAnchor.position, panda._zoomRoot.position);
        Assert.Equal(Vector3.one * 2f, panda._zoomRoot.localScale);

        Screens.Page("characters", 1);
        // One frame of 1/60 s after paging, both elements are partway through, with a scale
        // between 1 and 2.
        EngineHost.Frame(1f / 60f);
        var koala = screen._characterList.content.GetChild(1).GetComponent<CharacterListElement>();
        Assert.InRange(koala._zoomRoot.localScale.x, 1.01f, 1.99f);
        Assert.InRange(panda._zoomRoot.localScale.x, 1.01f, 1.99f);
        EngineHost.Advance(0.2f);
        Assert.Equal(screen._selectedCharacterAnchor.position, koala._zoomRoot.position);
        Assert.Equal(Vector3.one * 2f, koala._zoomRoot.localScale);
        Assert.Equal(Vector3.zero, panda._zoomRoot.localPosition);
        Assert.Equal(Vector3.one, panda._zoomRoot.localScale);
        // The element that was left ends at its home position and scale and is disabled.
        Assert.False(panda.enabled);

        var tube = screen._tubeList.content.GetChild(0).GetComponent<TubeListElement>();
        Screens.Page("tubes", 1);
        EngineHost.Advance(0.2f);
        Assert.Equal(Quaternion.identity, tube._zoomRoot.localRotation);   // the tube's turn to the anchor is undone
    }
}

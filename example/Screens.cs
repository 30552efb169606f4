// The host's part for the interface: the screen prefabs as their Unity prefabs hold them (objects, components,
// serialized fields, buttons wired with persistent calls, clip events), and the typed commands that read and
// press them (print the shown screens, click, toggle, page).
using System;
using System.Collections.Generic;
using System.Linq;
using SELSALIO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Two halves meet only in object names: the builders lay out each screen's hierarchy and fill its
/// screen component's fields, and the commands later find the loaded copies under
/// UserInterfaceManager.Instance and match buttons, toggles and lists by the names given here.
/// </summary>
public static class Screens
{
    // Clip lengths of the animations whose events the scripts wait for (unscaled seconds).
    const float BackgroundClip = 0.5f, CountdownClip = 3f, LuckyDipClip = 1.5f;

    /// <summary>
    /// Eleven prefabs, one for each screen, each a separate prefab root; none is parented to
    /// another.
    /// </summary>
    public static List<GameObject> BuildScreenPrefabs()
    {
        return new List<GameObject>
        {
            Hud(), MainMenu(), CharacterSelect(), GameOver(), FreeGift(), LuckyDip(), NewHighScore(),
            Pause(), Settings(), SignIn(), Transition(),
        };
    }

    // ---- building blocks ----

    // A prefab root: kept under the host's prefab holder before it gets components, so nothing wakes.
    static GameObject Root<T>(string name, bool canvasEnabled, out T screen) where T : Component
    {
        // Passing RectTransform to the constructor gives the object a RectTransform from the start
        // instead of a plain Transform.
        var go = new GameObject(name, typeof(RectTransform));
        EngineHost.MakePrefab(go);
        go.layer = 5; // UI
        // Only the HUD, main menu and transition roots pass true; the others start with the canvas
        // off, so Shown leaves them out until their scripts enable it.
        go.AddComponent<Canvas>().enabled = canvasEnabled;
        // The out parameter hands the caller the typed screen component, whose serialized fields
        // the builder then fills.
        screen = go.AddComponent<T>();
        return go;
    }

    // A child object, parented before it gets any component.
    static GameObject Node(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Passing false keeps the child's local position rather than its world position; parenting
        // before SetActive and AddComponent means its components wake, if ever, only in the
        // parent's state.
        go.transform.SetParent(parent.transform, false);
        go.layer = parent.layer;
        // GetComponentsInChildren in PrintShown, Click and Toggle skips inactive objects, so a
        // node built with active false is neither printed nor pressable until a script or clip
        // activates it.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Node(parent, name, active).AddComponent<T>();
    }

    static TextMeshProUGUI Tmp(GameObject parent, string name, string text = "", bool active = true)
    {
        var t = Add<TextMeshProUGUI>(parent, name, active);
        t.text = text;
        return t;
    }

    static Text Plain(GameObject parent, string name, string text = "", bool active = true)
    {
        var t = Add<Text>(parent, name, active);
        t.text = text;
        return t;
    }

    // A label drawn fancy (TextMesh Pro) in the languages that have the font, plain otherwise.
    static FancyText Fancy(GameObject parent, string name, string text = "", bool active = true)
    {
        var f = Add<FancyText>(parent, name, active);
        f._fancyText = Tmp(f.gameObject, "Fancy", text);
        f._plainText = Plain(f.gameObject, "Plain", text);
        // With only English listed, the two children hold the same text from the start, and the
        // language choice decides which of them shows.
        f._fancyLanguages = new List<string> { "English" };
        return f;
    }

    // A button named after what it does, wired to target.method as the scene file wires it.
    static Button Button(GameObject parent, string name, Component target, string method, bool active = true)
    {
        var b = Add<Button>(parent, name, active);
        // The Image is also a Graphic, but Label returns null for it, so it never appears in
        // PrintShown's text.
        b.targetGraphic = b.gameObject.AddComponent<Image>();
        // The listener is stored as a method name string, so renaming a handler on the screen
        // class means changing the string passed here too.
        b.onClick.AddPersistentListener(target, method);
        return b;
    }

    // A back button: Escape presses it while its screen is the newest open one.
    static Button Back(GameObject parent, string name, Component target, string method)
    {
        var b = Button(parent, name, target, method);
        b.gameObject.AddComponent<KeyPressHandler>()._key = KeyCode.Escape;
        return b;
    }

    static Toggle Toggle(GameObject parent, string name, Component target, string method, bool isOn)
    {
        var t = Add<Toggle>(parent, name);
        t.targetGraphic = t.gameObject.AddComponent<Image>();
        t.isOn = isOn;
        // A null method leaves the toggle with no listener; Settings' Alerts toggle uses this and
        // relies on a PlayerPrefsToggle on the same object instead.
        if (method != null) t.onValueChanged.AddPersistentListener(target, method);
        return t;
    }

    // A blank placeholder asset (art that is not in the repository).
    static T Asset<T>(string name) where T : UnityEngine.Object
    {
        // The true argument lets Activator use a non-public parameterless constructor.
        var a = (T)Activator.CreateInstance(typeof(T), true);
        a.name = name;
        return a;
    }

    static GameObject Effect(string name)
    {
        // No RectTransform: the effect is not UI, and as its own prefab root it stays out of the
        // screen hierarchy until a script spawns it.
        var go = new GameObject(name);
        EngineHost.MakePrefab(go);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    // ---- the screens ----

    static GameObject Hud()
    {
        var go = Root("HudScreen", true, out HudScreen s);
        go.AddComponent<Animator>();
        s.timerText = Tmp(go, "Timer", "0:15");
        s.timerText.transform.localPosition = new Vector3(540f, 1800f, 0f); // top centre, where carrots fly
        s.timerText.gameObject.AddComponent<Animator>();
        s.timerBonusText = Tmp(go, "TimerBonus");
        s.timerBonusText.gameObject.AddComponent<Animator>();
        s.scoreText = Tmp(go, "Score", "0m");
        // The localized pattern gets 0 at its {0} slot; a term missing from the term file makes
        // the pattern the term name itself.
        s.bestScoreText = Tmp(go, "BestScore", string.Format(I2.Loc.ScriptLocalization.Get("hud_top_score"), 0));
        // TextMesh Pro draws the sprite tag as an inline icon; Label keeps the tag as raw text.
        s.coinText = Tmp(go, "Coins", "0 <sprite=5>");
        s.coinText.gameObject.AddComponent<Animator>();
        // Being inactive, PrintShown never lists it.
        s.chunkIdText = Plain(go, "ChunkId", "", false); // a debug label, off in the shipped prefab
        s.pauseButton = Button(go, "Pause", s, "ButtonPressedPause").gameObject;
        return go;
    }

    static GameObject MainMenu()
    {
        var go = Root("MainMenuScreen", true, out MainMenuScreen s);
        Button(go, "Start", s, "ButtonPressedStart");
        Button(go, "Characters", s, "ButtonPressedCharacter");
        Button(go, "Leaderboards", s, "ButtonPressedLeaderboards");
        Button(go, "Achievements", s, "ButtonPressedAchievements");
        s._signinButton = Button(go, "SignIn", s, "ButtonPressedSignedIn").gameObject;
        Button(go, "Quit", s, "ButtonPressedQuit");
        return go;
    }

    static GameObject CharacterSelect()
    {
        var go = Root("CharacterSelectScreen", false, out CharacterSelectScreen s);
        var audio = go.AddComponent<AudioSource>();
        // Turning off playOnAwake means the select sound plays only when a script starts it.
        audio.playOnAwake = false;
        audio.clip = Asset<AudioClip>("ui_select");
        s._characterList = List(go, "CharacterList");
        s._tubeList = List(go, "TubeList");
        s._selectedCharacterAnchor = Node(go, "SelectedCharacterAnchor").transform;
        s._selectedCharacterAnchor.localPosition = new Vector3(0f, 150f, -200f);
        s._selectedTubeAnchor = Node(go, "SelectedTubeAnchor").transform;
        s._selectedTubeAnchor.localPosition = new Vector3(0f, -350f, -200f);
        s._characterName = Tmp(go, "CharacterName");
        s._tubeName = Tmp(go, "TubeName");
        s._buyCharacterButton = Button(go, "BuyCharacter", s, "OnBuyCharacterPressed");
        // Parented under the buy button, the price is listed in brackets with that button by
        // PrintShown rather than as a loose label.
        s._buyCharacterPriceText = Tmp(s._buyCharacterButton.gameObject, "Price");
        s._buyTubeButton = Button(go, "BuyTube", s, "OnBuyTubePressed");
        s._buyTubePriceText = Tmp(s._buyTubeButton.gameObject, "Price");
        s._playButton = Button(go, "Play", s, "OnPlayPressed");
        s._playButtonDisabled = Asset<Sprite>("button_play_disabled");
        s._shareButton = Button(go, "Share", s, "OnSharePressed");
        Back(go, "Exit", s, "OnExitPressed");
        s._fireworks = Node(go, "Fireworks");
        s._fireworks.AddComponent<ParticleSystem>();
        // Each template is its own prefab root, outside the screen; the lambda sets _zoomRoot
        // because the generic ListElement cannot name that field itself.
        s._characterTemplate = ListElement<CharacterListElement>("CharacterListElement", (e, z) => e._zoomRoot = z);
        s._tubeTemplate = ListElement<TubeListElement>("TubeListElement", (e, z) => e._zoomRoot = z);
        return go;
    }

    // A swipe list: one item a page, snapping; touches go through a CanvasGroup.
    static ScrollRect List(GameObject parent, string name)
    {
        var list = Add<ScrollRect>(parent, name);
        // Blocked looks for this CanvasGroup, so turning off blocksRaycasts here makes Page refuse
        // this list and marks the buttons under it unavailable.
        list.gameObject.AddComponent<CanvasGroup>();
        // Page treats each child of Content as one page, so the number of children bounds the
        // valid page numbers.
        list.content = (RectTransform)Node(list.gameObject, "Content").transform;
        list.gameObject.AddComponent<ScrollSnap>();
        return list;
    }

    static GameObject ListElement<T>(string name, Action<T, Transform> setRoot) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Made a prefab before AddComponent for the same reason as in Root.
        EngineHost.MakePrefab(go);
        var zoomRoot = Node(go, "ZoomRoot").transform;
        setRoot(go.AddComponent<T>(), zoomRoot);
        return go;
    }

    static GameObject GameOver()
    {
        var go = Root("GameOverScreen", false, out GameOverScreen s);
        // Built inactive, the ribbon cannot be clicked until something activates it.
        s.rewardedAdButton = Ribbon(go, "WatchAd", s, "ButtonPressedWatchAd");
        var offer = Tmp(s.rewardedAdButton, "Offer", "FREE COINS").gameObject;
        s.adReward = Tmp(s.rewardedAdButton, "Reward", "", false);
        // Its clips: the reveal shows the offer, the collected reward swaps it for the amount earned.
        var swap = s.rewardedAdButton.AddComponent<ClipActivation>();
        swap._show = new[] { s.adReward.gameObject };
        swap._hide = new[] { offer };
        var adAnimator = s.rewardedAdButton.GetComponent<Animator>();
        // HideObjects runs Set(false): the _show list (the reward) goes inactive and the _hide
        // list (the offer) goes active, so the names read from the _show side.
        adAnimator.AddClipEvent("Reveal", "HideObjects", 0f);
        adAnimator.AddClipEvent("RewardCollected", "ShowObjects", 0f);
        s.rateUsButton = Ribbon(go, "RateUs", s, "ButtonPressedRateUsNow");
        s.giftButton = Ribbon(go, "FreeGift", s, "ButtonPressedFreeGift");
        // With no target Ribbon builds a plain node, so Click never finds a NextGift button; only
        // its timer label is shown.
        s.nextGiftButton = Ribbon(go, "NextGift", null, null);
        s.giftTimer = Fancy(s.nextGiftButton, "GiftTimer");
        s.luckyDipButton = Ribbon(go, "LuckyDip", s, "ButtonPressedLuckyDip");
        s.luckyDipAvailablePane = Node(s.luckyDipButton, "Available");
        Tmp(s.luckyDipAvailablePane, "Label", "LUCKY DIP");
        // Available starts active and Unavailable inactive, so a fresh prefab shows the lucky dip
        // as available.
        s.luckyDipUnavailablePane = Node(s.luckyDipButton, "Unavailable", false);
        s.nextLuckyDipProgress = Fancy(s.luckyDipUnavailablePane, "Progress");
        s.buttonPane = Node(go, "ButtonPane", false);
        s.buttonPane.AddComponent<Animator>();
        Button(s.buttonPane, "Restart", s, "ButtonPressedRestart");
        Button(s.buttonPane, "Settings", s, "ButtonPressedSettings");
        Button(s.buttonPane, "Leaderboards", s, "ButtonPressedLeaderboards");
        s.shareButton = Button(s.buttonPane, "Share", s, "ButtonPressedShare").gameObject;
        s.coinExplosionEffect = Effect("CoinExplosion");
        return go;
    }

    // An offer ribbon: hidden until the end screen reveals it (Animator trigger "Reveal").
    static GameObject Ribbon(GameObject parent, string name, Component target, string method)
    {
        var go = target != null ? Button(parent, name, target, method, false).gameObject : Node(parent, name, false);
        go.AddComponent<Animator>();
        return go;
    }

    static GameObject FreeGift()
    {
        var go = Root("FreeGiftScreen", false, out FreeGiftScreen s);
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        s.collectGiftSound = Asset<AudioClip>("collect_gift");
        Tmp(go, "Title", "FREE GIFT");
        var box = Add<PrefabLoader>(go, "GiftBox");
        box._prefab = new GameObject("gift_box_model");
        // The loader's prefab is a separate prefab root, kept out of the live scene like the
        // screens.
        EngineHost.MakePrefab(box._prefab);
        s.giftAmountText = Fancy(go, "GiftAmount");
        s.timeRemaining = Fancy(go, "TimeRemaining");
        Button(go, "Collect", s, "CollectGift");
        s.reminderButton = Button(go, "Reminders", s, "ButtonReminders").gameObject;
        return go;
    }

    static GameObject LuckyDip()
    {
        var go = Root("LuckyDipScreen", false, out LuckyDipScreen s);
        var animator = go.AddComponent<Animator>();
        Tmp(go, "Title", "LUCKY DIP");
        s.currentCoin = Tmp(go, "Coins");
        s.prizeRoot = Node(go, "PrizeRoot").transform;
        s._prizeName = Fancy(go, "PrizeName");
        s._newPrizeText = Fancy(go, "NewPrize", "NEW PRIZE!", false);
        s._tryAgainText = Fancy(go, "TryAgain", "ALREADY YOURS", false);
        s.buyButton = Button(go, "Buy", s, "ButtonBuyLuckyDip");
        Tmp(s.buyButton.gameObject, "Price", "100 <sprite=5>");
        // Play starts inactive; the Collect clip's ShowObjects event is the only place in this
        // file that activates it.
        var play = Button(go, "Play", s, "ButtonPlay", false);
        Back(go, "Back", s, "ButtonBack");
        // The Collect clip shows the prize (its event) and then the Play button.
        animator.AddClipEvent("Collect", "UpdateLuckyDipCallback", LuckyDipClip);
        // ClipActivation sits on the root next to the Animator so the root's clip events reach it;
        // _hide stays empty, so ShowObjects only activates Play.
        go.AddComponent<ClipActivation>()._show = new[] { play.gameObject };
        animator.AddClipEvent("Collect", "ShowObjects", LuckyDipClip);
        return go;
    }

    static GameObject NewHighScore()
    {
        var go = Root("NewHighScoreScreen", false, out NewHighScoreScreen s);
        Tmp(go, "Title", "NEW TOP");
        s.highScoreLabel = Tmp(go, "HighScore");
        Back(go, "Close", s, "ButtonPressedClose");
        return go;
    }

    static GameObject Pause()
    {
        var go = Root("PauseScreen", false, out PauseScreen s);
        Tmp(go, "Title", "PAUSED");
        // Back adds an Escape KeyPressHandler, so Escape unpauses just as the button does.
        s._unpauseButton = Back(go, "Unpause", s, "OnUnpausedClicked").gameObject;
        // The 3-2-1 countdown: its clip resumes the run when it ends.
        s._countdownTimer = Node(go, "Countdown", false);
        s._countdownTimer.AddComponent<AnimationCallbacks>();
        // The event time equals CountdownClip, so UnpauseGame runs once the 3-2-1 has played out
        // in full.
        s._countdownTimer.AddComponent<Animator>().AddClipEvent(null, "UnpauseGame", CountdownClip);
        Tmp(s._countdownTimer, "Digits", "3 2 1");
        return go;
    }

    static GameObject Settings()
    {
        var go = Root("SettingsScreen", false, out SettingsScreen s);
        Tmp(go, "Title", "SETTINGS");
        s._musicToggle = Toggle(go, "Music", s, "ToggleMusic", true);
        s._soundToggle = Toggle(go, "Sound", s, "ToggleSound", true);
        s._alertsToggle = Toggle(go, "Alerts", null, null, false);
        // The preference key ties this toggle to a stored setting; no screen method listens to it.
        s._alertsToggle.gameObject.AddComponent<PlayerPrefsToggle>().prefKey = "queuenotifications";
        Button(go, "Facebook", s, "FacebookClicked");
        Button(go, "Twitter", s, "TwitterClicked");
        Button(go, "Contact", s, "ContactUsClicked");
        Button(go, "RestoreGame", s, "RestoreGame");
        s._googlePlaySignInPanel = Node(go, "SignInPanel");
        Button(s._googlePlaySignInPanel, "SignIn", s, "GoogleSignIn");
        // Sign-in panel active and sign-out panel inactive is the prefab's default; the screen
        // script switches them.
        s._googlePlaySignOutPanel = Node(go, "SignOutPanel", false);
        Button(s._googlePlaySignOutPanel, "SignOut", s, "GoogleSignOut");
        s._versionString = Tmp(go, "Version");
        Back(go, "Back", s, "Hide");
        return go;
    }

    static GameObject SignIn()
    {
        var go = Root("GooglePlaySignInScreen", false, out GooglePlaySignInScreen s);
        Tmp(go, "Message", "SIGN IN TO GOOGLE PLAY");
        Button(go, "SignIn", s, "OnSignInPressed");
        Back(go, "Back", s, "OnBackPressed");
        return go;
    }

    static GameObject Transition()
    {
        var go = Root("TransitionScreen", true, out TransitionScreen s);
        go.AddComponent<Animator>();
        var background = Node(go, "Background");
        background.AddComponent<Image>();
        background.AddComponent<TransitionScreenBackground>();
        s.backgroundAnimator = background.AddComponent<Animator>();
        // The background's clip covers the game, then says so; the course is rebuilt behind it.
        s.backgroundAnimator.AddClipEvent("backgroundVisible", "DidHideGame", BackgroundClip);
        return go;
    }

    // ---- typed commands ----

    static readonly string[] HudStates = { "StartScreen", "StartLevel", "EndLevel" };

    // The loaded screens (children of the interface manager) that are shown: active, canvas enabled.
    static List<GameObject> Shown()
    {
        var uim = UserInterfaceManager.Instance;
        var shown = new List<GameObject>();
        // With no interface manager loaded, nothing counts as shown, so Click, Toggle and
        // PrintShown find nothing.
        if (!uim) return shown;
        // Only direct children of the manager are screens; nested canvases are not checked.
        foreach (Transform t in uim.transform)
        {
            var canvas = t.GetComponent<Canvas>();
            if (t.gameObject.activeInHierarchy && canvas && canvas.enabled) shown.Add(t.gameObject);
        }
        return shown;
    }

    // The screens a touch reaches: none while the transition's background covers the game; an opened screen (one
    // the interface manager tracks: a menu, a popup) covers everything below it, so only the newest shown one; with
    // none open, the standing screens (HUD, main menu).
    static List<GameObject> Touchable()
    {
        var shown = Shown();
        // While the background's backgroundVisible flag is set, no screen takes touches, so Click
        // and Toggle return false during a transition.
        if (shown.Any(g => g.GetComponent<TransitionScreen>() is TransitionScreen t && t.backgroundAnimator.GetBool("backgroundVisible")))
            return new List<GameObject>();
        var uim = UserInterfaceManager.Instance;
        // Inspector.Get reads the manager's private _activeScreens list, in which the newest open
        // screen is last.
        var open = uim ? Inspector.Get<List<GameObject>>(uim, "_activeScreens") : null;
        // Taking the last open screen that is also shown skips opened screens whose canvas is off;
        // for example, with shown [Hud, MainMenu, Settings] and open [Settings], only Settings is
        // touchable.
        var top = open?.LastOrDefault(shown.Contains);
        // With nothing open, shown is reversed so the last child is searched first: shown [Hud,
        // MainMenu] gives [MainMenu, Hud].
        return top != null ? new List<GameObject> { top } : shown.AsEnumerable().Reverse().ToList();
    }

    /// <summary>
    /// Unity adds "(Clone)" to instantiated copies; removing it gives back the prefab's name.
    /// </summary>
    static string ScreenName(GameObject go) { return go.name.Replace("(Clone)", "").Trim(); }

    public static void PrintShown()
    {
        // Worked out once before the loop, since each screen is checked against it for the covered
        // mark.
        var touchable = Touchable();
        foreach (var go in Shown())
        {
            var parts = new List<string>();
            foreach (var c in go.GetComponentsInChildren<Graphic>())
            {
                string text = Label(c);
                // Labels under any Selectable are left out here: a button's labels are listed with
                // the button below, while a toggle's labels are not printed at all.
                if (!string.IsNullOrEmpty(text) && !c.GetComponentInParent<Selectable>()) parts.Add(text);
            }
            // A button's own labels go with it (a price, an offer).
            var buttons = go.GetComponentsInChildren<Button>().Where(b => b.enabled).Select(b =>
            {
                var labels = b.GetComponentsInChildren<Graphic>().Select(Label).Where(t => !string.IsNullOrEmpty(t)).ToList();
                // For example a disabled-looking Buy button prints as "Buy [100
                // <sprite=5>](unavailable)"; only the component's enabled flag removes a button
                // from the list.
                return b.name + (labels.Count > 0 ? " [" + string.Join(", ", labels) + "]" : "") + (Usable(b) ? "" : "(unavailable)");
            }).ToList();
            if (buttons.Count > 0) parts.Add("buttons: " + string.Join(", ", buttons));
            var toggles = go.GetComponentsInChildren<Toggle>().Where(t => t.enabled)
                .Select(t => t.name + (t.isOn ? " on" : " off") + (Usable(t) ? "" : "(unavailable)")).ToList();
            if (toggles.Count > 0) parts.Add("toggles: " + string.Join(", ", toggles));

            string name = ScreenName(go);
            var animator = go.GetComponent<Animator>();
            var transition = go.GetComponent<TransitionScreen>();
            if (transition)
            {
                // Only art: say what its animators show.
                if (animator.GetBool("logoVisible")) parts.Add("logo");
                if (transition.backgroundAnimator.GetBool("backgroundVisible")) parts.Add("background");
            }
            else if (go.GetComponent<HudScreen>() && animator)
            {
                // The HUD's animator shows its parts by state: the last of its state triggers.
                var state = animator.Triggers.LastOrDefault(HudStates.Contains);
                if (state != null) name += ":" + state;
            }
            // The transition screen is never marked covered, even though Touchable never returns
            // it while the background is up.
            if (!touchable.Contains(go) && !transition) name += ", covered";
            // A screen with no text, buttons or toggles to report prints nothing at all.
            if (parts.Count > 0) EngineHost.Print("[" + name + "] " + string.Join(" | ", parts));
        }
    }

    // The text of a TextMesh Pro or plain label, on one short line.
    static string Label(Graphic g)
    {
        string text = g is TMP_Text tmp ? tmp.text : g is Text plain ? plain.text : null;
        if (string.IsNullOrEmpty(text)) return null;
        text = text.Replace("\n", " ").Trim();
        // Longer text is cut to 45 characters plus "...", making 48 in all: a 60-character label
        // prints as 48.
        return text.Length > 48 ? text.Substring(0, 45) + "..." : text;
    }

    // Pressable: interactable, and no CanvasGroup above it blocking touches.
    static bool Usable(Selectable s) { return s.interactable && !Blocked(s.transform); }

    static bool Blocked(Transform t)
    {
        // Walks up to the root, so a CanvasGroup on any ancestor, such as a swipe list's, can
        // block the control.
        for (; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group && !group.blocksRaycasts) return true;
        }
        return false;
    }

    public static bool Click(string name)
    {
        // The first usable button with the name wins, in Touchable order, so same-named buttons on
        // screens further down the list are not reached.
        foreach (var go in Touchable())
            foreach (var b in go.GetComponentsInChildren<Button>())
                if (b.name == name && b.enabled && Usable(b))
                {
                    // Invoke runs the button's listeners directly, without going through a pointer
                    // event.
                    b.onClick.Invoke();
                    return true;
                }
        return false;
    }

    public static bool Toggle(string name, bool on)
    {
        foreach (var go in Touchable())
            foreach (var t in go.GetComponentsInChildren<Toggle>())
                if (t.name == name && t.enabled && Usable(t))
                {
                    // Unity's Toggle raises onValueChanged only when isOn changes, so setting the
                    // value it already has returns true without calling any listener.
                    t.isOn = on;
                    return true;
                }
        return false;
    }

    // The player's swipe to a page of the character or tube list.
    public static bool Page(string list, int page)
    {
        var uim = UserInterfaceManager.Instance;
        var screen = uim ? uim.GetScreen<CharacterSelectScreen>() : null;
        if (!screen || !Touchable().Contains(screen.gameObject)) return false;
        // Only "characters" and "tubes" name a list; any other name returns false.
        var rect = list == "characters" ? screen._characterList : list == "tubes" ? screen._tubeList : null;
        if (!rect || !rect.gameObject.activeInHierarchy || Blocked(rect.transform)) return false;
        // Pages count from zero up to one less than the number of Content children: with four
        // elements, 0 to 3.
        if (page < 0 || page >= rect.content.childCount) return false;
        rect.GetComponent<ScrollSnap>().ChangePage(page);
        return true;
    }
}

// Stands in for animation clips' object-activation curves: clip events (Animator.AddClipEvent) on its object
// show the _show objects and hide the _hide ones, or the reverse.
public class ClipActivation : MonoBehaviour
{
    /// <summary>
    /// Empty arrays by default, so a ClipActivation with only one list set (as on the lucky dip
    /// screen) leaves Set with nothing to loop over for the other.
    /// </summary>
    public GameObject[] _show = new GameObject[0];
    public GameObject[] _hide = new GameObject[0];

    /// <summary>
    /// Private and uncalled in code: clip events reach it by its name.
    /// </summary>
    void ShowObjects() { Set(true); }

    void HideObjects() { Set(false); }

    /// <summary>
    /// Set(true) activates _show and deactivates _hide; Set(false) does the reverse.
    /// </summary>
    void Set(bool shown)
    {
        foreach (var go in _show) go.SetActive(shown);
        foreach (var go in _hide) go.SetActive(!shown);
    }
}

/*
 * Builds two snapping scroll lists, one of characters and one of tube skins, from the
 * CharacterManager's data, and keeps one entry of each selected as the user pages through them. A
 * page change on either ScrollSnap calls the matching select method. That method moves the entry
 * to its anchor, updates the name, price and buy button from the InventoryManager, and
 * re-evaluates the play button. Start builds the lists after a frame and then hides the screen.
 * Show and Hide bracket each visit: Show subscribes to unlock events and re-syncs the selection,
 * while Hide unsubscribes and, if play changed the selection, queues a level load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SELSALIO;
using TMPro;
using UnityEngine.UI.Extensions;

public class CharacterSelectScreen : MonoBehaviour
{
    [Header("Lists")]
    public ScrollRect _characterList;
    public ScrollRect _tubeList;
    public Transform _selectedCharacterAnchor;
    public Transform _selectedTubeAnchor;

    [Header("Buttons")]
    public Button _shareButton;
    public Button _buyCharacterButton;
    public Button _buyTubeButton;
    public Button _playButton;

    [Header("Text Labels")]
    public TextMeshProUGUI _buyCharacterPriceText;
    public TextMeshProUGUI _buyTubePriceText;
    public TextMeshProUGUI _characterName;
    public TextMeshProUGUI _tubeName;

    [Header("Prefabs")]
    public GameObject _characterTemplate;
    public GameObject _tubeTemplate;

    [Header("Extras")]
    public Sprite _playButtonDisabled;
    public GameObject _fireworks;

    /// <summary>
    /// Null until the first select call, which is why the buy, refresh and spin paths test these
    /// before use.
    /// </summary>
    private CharacterListElement _selectedModel;
    private TubeListElement _selectedTube;
    private AudioSource _audioSource;
    private Canvas _canvas;
    /// <summary>
    /// Cleared by Show and set by OnPlayPressed only when the chosen indices differ from the saved
    /// ones. Hide reads it to decide whether to queue a level load.
    /// </summary>
    private bool _characterChanged;

    private List<CharacterListElement> _characterModelList = new List<CharacterListElement>();
    private List<TubeListElement> _tubeModelList = new List<TubeListElement>();

    /// <summary>
    /// Spin tuning in degrees and degrees per second: while more than Threshold degrees remain, the
    /// speed eases toward Fastrotate, and after that toward Slowrotate, closing Spindamp of the gap
    /// each frame.
    /// </summary>
    private const float Fastrotate = 200.0f;
    private const float Slowrotate = 5.0f;
    private const float Threshold = 180.0f;
    private const float Spindamp = 0.04f;

    public void OnExitPressed()
    {
        Hide();
    }
    
    public void OnSharePressed()
    {
        
    }
    
    public void OnPlayPressed()
    {
        CharacterManager charm = FindObjectOfType<CharacterManager>();

        // The lists were filled in the same order as CharacterManager's data arrays, so a position
        // here is also the manager's index.
        int newCharacterIndex = _characterModelList.FindIndex(x => x == _selectedModel);
        int newTubeIndex = _tubeModelList.FindIndex(x => x == _selectedTube);

        // Saving and flagging happen only on a real change, so pressing play on the current
        // selection just closes the screen without a reload.
        if (newCharacterIndex != charm.CurrentCharacterIndex || newTubeIndex != charm.CurrentTubeIndex)
        {
            charm.CurrentCharacterIndex = newCharacterIndex;
            charm.CurrentTubeIndex = newTubeIndex;
            charm.SaveCharacterSelection();
            _characterChanged = true;
        }

        Hide();
    }
    
    public void OnBuyCharacterPressed()
    {
        if (_selectedModel)
        {
            InventoryManager inventoryManager = FindObjectOfType<InventoryManager>();
            // LoadAllCharacters named each element after its data Name, so the GameObject name
            // serves as the inventory item id. The screen's refresh happens in OnItemUnlocked when
            // the ItemUnlocked event fires, not here.
            inventoryManager.PurchaseItem(_selectedModel.name);
        }
    }
    
    public void OnBuyTubePressed()
    {
        if (_selectedTube)
        {
            InventoryManager inventoryManager = FindObjectOfType<InventoryManager>();
            inventoryManager.PurchaseItem(_selectedTube.name);
        }
    }

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        // Needs an object tagged UICamera that carries a Camera, or this line throws.
        _canvas.worldCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        _audioSource = GetComponent<AudioSource>();

        ScrollSnap characterSnap = _characterList.GetComponent<ScrollSnap>();
        ScrollSnap tubeSnap = _tubeList.GetComponent<ScrollSnap>();

        // Paging either list selects the entry on the new page. Nothing in this class removes
        // these handlers.
        characterSnap.onPageChange += SelectCharacterIndex;
        tubeSnap.onPageChange += SelectTubeIndex;
    }

    private IEnumerator Start()
    {
        // Two single-frame yields split the setup. After the first, the canvas is hidden and the
        // lists are built. After the second, the snaps are paged to the saved indices, once the
        // new items have existed for a frame.
        yield return null;
        _canvas.enabled = false;

        InitUI();
        yield return null;
        CharacterManager charManager = FindObjectOfType<CharacterManager>();

        _characterList.GetComponent<ScrollSnap>().ChangePage(charManager.CurrentCharacterIndex, false);
        _tubeList.GetComponent<ScrollSnap>().ChangePage(charManager.CurrentTubeIndex, false);

        // The selection is also set directly after paging, rather than relying on onPageChange to
        // fire.
        SelectCharacterIndex(charManager.CurrentCharacterIndex);
        SelectTubeIndex(charManager.CurrentTubeIndex);

        // Start leaves the screen closed; Show opens it.
        Hide();
    }

    /// <summary>
    /// Handles ItemUnlocked while the screen is shown. It refreshes both buy buttons and prices,
    /// reapplies the locked look to every entry, and starts the celebration spin. It does not check
    /// which item was unlocked.
    /// </summary>
    private void OnItemUnlocked()
    {
        if (_selectedTube)
        {
            InventoryManager inventoryManager = FindObjectOfType<InventoryManager>();
            _buyTubeButton.gameObject.SetActive(!inventoryManager.IsItemUnlocked(_selectedTube.name));
            _buyTubePriceText.text = inventoryManager.GetPriceForItem(_selectedTube.name);
        }
        if (_selectedModel)
        {
            InventoryManager inventoryManager = FindObjectOfType<InventoryManager>();
            _buyCharacterButton.gameObject.SetActive(!inventoryManager.IsItemUnlocked(_selectedModel.name));
            _buyCharacterPriceText.text = inventoryManager.GetPriceForItem(_selectedModel.name);
        }

        RefreshUnlockStates();
        StartCoroutine(SpinSelectedCharacter());
    }

    /// <summary>
    /// Turns both selected models through 720 degrees at a decaying speed, with raycasts on both
    /// lists blocked until the turn ends.
    /// </summary>
    private IEnumerator SpinSelectedCharacter()
    {
        if (!_selectedModel || !_selectedTube)
            yield break;

        FindObjectOfType<SoundManager>().PlaySound("SPEND_COIN");
        _fireworks.GetComponent<ParticleSystem>().Play();

        // Worked example: starting at 1400 deg/s, the first frame's Lerp gives 1400 + 0.04 × (200
        // − 1400) = 1352 while more than 180 degrees remain. Under 180 degrees the speed heads
        // toward 5 instead.
        float amountToRotate = 720.0f;
        float currentAngularSpeed = 1400f;

        var disableCharacterList = _characterList.gameObject.GetComponent<CanvasGroup>();
        var disableTubeList = _tubeList.gameObject.GetComponent<CanvasGroup>();
        disableCharacterList.blocksRaycasts = false;
        disableTubeList.blocksRaycasts = false;
        _selectedTube.enabled = false;

        // The Min below makes the final step equal the remainder, so amountToRotate reaches
        // exactly 0 and the loop ends.
        while (!Mathf.Approximately(amountToRotate, 0))
        {
            var rotateThisFrame = Mathf.Min(currentAngularSpeed * Time.deltaTime, amountToRotate);

            _selectedModel._zoomRoot.transform.Rotate(Vector3.up, rotateThisFrame);
            _selectedTube._zoomRoot.transform.Rotate(Vector3.up, rotateThisFrame);
            amountToRotate -= rotateThisFrame;

            // The damping is a fixed fraction per frame, not per second.
            currentAngularSpeed = Mathf.Lerp(currentAngularSpeed, (amountToRotate > Threshold) ? Fastrotate : Slowrotate, Spindamp);

            yield return null;
        }

        _selectedTube.enabled = true;
        disableTubeList.blocksRaycasts = true;
        disableCharacterList.blocksRaycasts = true;
    }

    /// <summary>
    /// Pages past the end of the list are ignored, which also covers paging before LoadAllTubeSkins
    /// has filled it.
    /// </summary>
    private void SelectTubeIndex(int page)
    {
        if (page >= _tubeModelList.Count)
            return;

        // The previous tube is released before the new one is attached to the anchor.
        if (_selectedTube)
            _selectedTube.GetComponent<TubeListElement>().SetSelected(false);

        _selectedTube = _tubeModelList[page];
        _selectedTube.SetSelected(true, _selectedTubeAnchor);

        // Plays the click on every selection, including the ones made from Start and Show.
        _audioSource.PlayOneShot(_audioSource.clip);

        if (_selectedTube)
        {
            InventoryManager inventoryManager = FindObjectOfType<InventoryManager>();
            _buyTubeButton.gameObject.SetActive(!inventoryManager.IsItemUnlocked(_selectedTube.name));
            _buyTubePriceText.text = inventoryManager.GetPriceForItem(_selectedTube.name);
            // The displayed name is the GameObject name, which LoadAllTubeSkins set to
            // TubeData.Name.
            _tubeName.text = _selectedTube.name;
            RefreshPlayButton();
        }
    }

    /// <summary>
    /// Mirrors SelectTubeIndex for the character list and the character anchor, button, price and
    /// name.
    /// </summary>
    private void SelectCharacterIndex(int page)
    {
        if (page >= _characterModelList.Count)
            return;

        if (_selectedModel)
            _selectedModel.SetSelected(false);

        _selectedModel = _characterModelList[page];
        _selectedModel.SetSelected(true, _selectedCharacterAnchor);

        _audioSource.PlayOneShot(_audioSource.clip);

        if (_selectedModel)
        {
            InventoryManager inventoryManager = FindObjectOfType<InventoryManager>();
            _buyCharacterButton.gameObject.SetActive(!inventoryManager.IsItemUnlocked(_selectedModel.name));
            _buyCharacterPriceText.text = inventoryManager.GetPriceForItem(_selectedModel.name);
            _characterName.text = _selectedModel.name;
            RefreshPlayButton();
        }
    }

    private void InitUI()
    {
        LoadAllCharacters();
        LoadAllTubeSkins();
    }

    /// <summary>
    /// For each CharacterData, makes one template instance and puts an instance of its model under
    /// the template's zoom root. Entries are appended to _characterModelList in data order.
    /// </summary>
    private void LoadAllCharacters()
    {
        CharacterManager charManager = FindObjectOfType<CharacterManager>();

        RectTransform content = _characterList.content;

        // clear the list of characters
        foreach (Transform character in content.transform)
            Destroy(character.gameObject);

        // Load in our character list
        foreach (CharacterData characterData in charManager._characterData)
        {
            var characterListObject = Instantiate(_characterTemplate);
            // worldPositionStays is false, so the template keeps its own local layout inside the
            // content.
            characterListObject.transform.SetParent(content, false);
            characterListObject.name = characterData.Name;

            int layer = gameObject.layer;

            var characterModel = Instantiate(characterData.GameModel);
            var characterRoot = characterListObject.GetComponent<CharacterListElement>()._zoomRoot;
            characterModel.transform.SetParent(characterRoot.transform, false);

            // The template and all of its children, including inactive ones and the new model, are
            // moved onto this screen's layer.
            characterListObject.layer = layer;
            foreach (Transform child in characterListObject.GetComponentsInChildren<Transform>(true))
                child.gameObject.layer = layer;

            var characterListElement = characterListObject.GetComponent<CharacterListElement>();
            // Gives the element a reference to its model instance.
            characterListElement._characterModel = characterModel.transform;
            
            _characterModelList.Add(characterListElement);
        }

        // Turn off visibility on the models
        foreach (var renderer in content.GetComponentsInChildren<Renderer>())
            renderer.enabled = false;

        // recalculate our present spacing
        _characterList.GetComponent<ScrollSnap>().UpdateListItemsSize();
        _characterList.GetComponent<ScrollSnap>().UpdateListItemPositions();
    }

    /// <summary>
    /// Same build as LoadAllCharacters, applied to the tube data, and each element also receives
    /// its TubeData material.
    /// </summary>
    private void LoadAllTubeSkins()
    {
        CharacterManager charManager = FindObjectOfType<CharacterManager>();

        RectTransform content = _tubeList.content;

        // clear the list of tubes
        foreach (Transform character in content.transform)
            Destroy(character.gameObject);

        // Load in our tube list
        foreach (TubeData tubeData in charManager._tubeData)
        {
            var tubeListObject = Instantiate(_tubeTemplate);
            tubeListObject.transform.SetParent(content, false);
            tubeListObject.name = tubeData.Name;

            int layer = gameObject.layer;
            tubeListObject.layer = layer;

            var tubeModel = Instantiate(tubeData.GameModel);
            var tubeRoot = tubeListObject.GetComponent<TubeListElement>()._zoomRoot;
            tubeModel.transform.SetParent(tubeRoot.transform, false);

            foreach (Transform child in tubeListObject.GetComponentsInChildren<Transform>(true))
                child.gameObject.layer = layer;
            
            var tubeListElement = tubeListObject.GetComponent<TubeListElement>();
            tubeListElement._toobModel = tubeModel.transform;
            tubeListElement.SetTubeMaterial(tubeData.Material);
            
            _tubeModelList.Add(tubeListElement);
        }

        // Turn off visibility on the models
        foreach (var renderer in content.GetComponentsInChildren<Renderer>())
            renderer.enabled = false;

        // recalculate our present spacing
        _tubeList.GetComponent<ScrollSnap>().UpdateListItemsSize();
        _tubeList.GetComponent<ScrollSnap>().UpdateListItemPositions();
    }

    /// <summary>
    /// The selection is synced to the saved indices before RefreshUnlockStates, so the play button
    /// reflects the saved pair. The model renderers that were hidden at load or by Hide are
    /// re-enabled last.
    /// </summary>
    public void Show()
    {
        _canvas.enabled = true;
        // Resetting this stops a change from an earlier visit from causing another load.
        _characterChanged = false;
        _tubeList.gameObject.SetActive(true);
        _characterList.gameObject.SetActive(true);

        // Paired with RemoveListener in Hide, so unlock events reach this screen only while it is
        // shown.
        EventManager.AddListener("ItemUnlocked", OnItemUnlocked);
        
        CharacterManager charManager = FindObjectOfType<CharacterManager>();
        _characterList.GetComponent<ScrollSnap>().ChangePage(charManager.CurrentCharacterIndex, false);
        _tubeList.GetComponent<ScrollSnap>().ChangePage(charManager.CurrentTubeIndex, false);
        SelectCharacterIndex(charManager.CurrentCharacterIndex);
        SelectTubeIndex(charManager.CurrentTubeIndex);

        RefreshUnlockStates();
        UserInterfaceManager.Instance.ShowScreen(gameObject);

        foreach (var renderer in _characterList.GetComponentsInChildren<Renderer>())
            renderer.enabled = true;

        foreach (var renderer in _tubeList.GetComponentsInChildren<Renderer>())
            renderer.enabled = true;
    }

    /// <summary>
    /// Called from Start, from exit and from play. It hides the canvas, deactivates both lists,
    /// stops listening for unlocks and hides every model renderer.
    /// </summary>
    public void Hide()
    {
        _canvas.enabled = false;

        _tubeList.gameObject.SetActive(false);
        _characterList.gameObject.SetActive(false);

        EventManager.RemoveListener("ItemUnlocked", OnItemUnlocked);
        UserInterfaceManager.Instance.CloseScreen(gameObject);

        // Only when OnPlayPressed saved a new selection during this visit.
        if (_characterChanged)
            GameManager.Instance.QueueLoadLevel();

        foreach (var renderer in _characterList.GetComponentsInChildren<Renderer>())
            renderer.enabled = false;

        foreach (var renderer in _tubeList.GetComponentsInChildren<Renderer>())
            renderer.enabled = false;
    }

    /// <summary>
    /// Sets the DESATURATE shader keyword on every renderer of every entry, including inactive
    /// children, according to that entry's unlock state, then re-evaluates the play button.
    /// </summary>
    public void RefreshUnlockStates()
    {
        InventoryManager inventoryManager = FindObjectOfType<InventoryManager>();

        foreach (var tubeObject in _tubeModelList)
        {
            // Locked items are drawn desaturated.
            bool unlocked = inventoryManager.IsItemUnlocked(tubeObject.name);

            foreach (var renderer in tubeObject.GetComponentsInChildren<Renderer>(true))
            {
                // Reading renderer.material gives each renderer its own material instance, so the
                // keyword does not spread to the shared material.
                if (unlocked)
                    renderer.material.DisableKeyword("DESATURATE");
                else
                    renderer.material.EnableKeyword("DESATURATE");
            }
        }

        foreach (var characterObject in _characterModelList)
        {
            bool unlocked = inventoryManager.IsItemUnlocked(characterObject.name);

            foreach (var renderer in characterObject.GetComponentsInChildren<Renderer>(true))
            {
                if (unlocked)
                    renderer.material.DisableKeyword("DESATURATE");
                else
                    renderer.material.EnableKeyword("DESATURATE");
            }
        }

        RefreshPlayButton();
    }

    /// <summary>
    /// Does nothing until both a character and a tube are selected. Play becomes interactable only
    /// when both are unlocked. Otherwise the disabled sprite is swapped in, and a null
    /// overrideSprite restores the normal look.
    /// </summary>
    private void RefreshPlayButton()
    {
        InventoryManager inventoryManager = FindObjectOfType<InventoryManager>();
        if (_selectedTube && _selectedModel)
        {
            _playButton.interactable = inventoryManager.IsItemUnlocked(_selectedTube.name) && 
                inventoryManager.IsItemUnlocked(_selectedModel.name);


            _playButton.targetGraphic.GetComponent<Image>().overrideSprite = (_playButton.interactable) ?
                null : _playButtonDisabled;
        }
    }
}

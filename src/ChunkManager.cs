/*
 * Builds an endless vertical level out of prefab chunks stacked upward. Start copies each prefab
 * in _chunkList once into an inactive pool. It then places the first copy at the origin, moves the
 * player to its start marker and stacks two more chunks above it. Chunks move between _chunkPool
 * and _activeChunkList, whose last entry is the highest chunk. Update retires one chunk the player
 * has climbed well past, counts it and stacks a replacement, and each reused chunk is refilled
 * with pickups whose odds depend on that count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChunkManager : MonoBehaviour
{
    /// <summary>
    /// Prefabs to copy; a null or empty list disables the component in Start.
    /// </summary>
    public List<GameObject> _chunkList = new List<GameObject>();
    /// <summary>
    /// Chunks in play, ordered bottom to top; CreateNewChunk stacks each new one on the last entry.
    /// </summary>
    private List<GameObject> _activeChunkList = new List<GameObject>();
    /// <summary>
    /// Inactive instances ready for reuse; filled once in Start and refilled as chunks are retired
    /// or reset.
    /// </summary>
    private List<GameObject> _chunkPool = new List<GameObject>();

    private Transform _playerTransform;

    public CollectableObjectPool _carrotPrefab;
    public GameObject _rockPrefab;
    public GameObject _presentPrefab;
    public CollectableObjectPool _coinPrefab;
    private HudScreen hudScreen;
    /// <summary>
    /// Copy of the first prefab, returned by GetUniqueChunk whenever the active list is empty; it
    /// must contain the Objects/panda_start child that Start moves the player to.
    /// </summary>
    private GameObject _chunk0;
    /// <summary>
    /// Drives the carrot and rock odds in ConfigureNewChunk; set back to zero each time Start runs.
    /// </summary>
    private int _chunksCompleted;

    private void Awake()
    {
        hudScreen = UserInterfaceManager.Instance.GetScreen<HudScreen>();
    }

    // Use this for initialization
    private void Start()
    {
        if (_chunkList == null || _chunkList.Count == 0)
        {
            enabled = false;
            return;
        }
        _playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        // Skipped when the pool already holds chunks, so a rerun of Start from ResetChunks reuses
        // the existing instances instead of instantiating more.
        if (_chunkPool.Count == 0)
        {
            foreach (GameObject chunk in _chunkList)
            {
                var go = Instantiate(chunk);
                go.transform.parent = transform;
                _chunkPool.Add(go);
                StaticBatchingUtility.Combine(go);
                go.SetActive(false);
            }

            _chunk0 = _chunkPool[0];
        }

        // With the active list empty this returns _chunk0, which becomes the bottom of the stack
        // at the origin.
        var newChunk = GetUniqueChunk();
        newChunk.transform.position = Vector3.zero;
        newChunk.transform.parent = transform;
        _playerTransform.position = newChunk.transform.Find("Objects/panda_start").position;
        AddActiveChunk(newChunk);
        // Zeroed before ConfigureNewChunk, so the first chunk gets full carrot odds and the lowest
        // rock odds.
        _chunksCompleted = 0;
        ConfigureNewChunk(ref newChunk);
        // Two more chunks are stacked on the first, so three are active after startup.
        for (var i = 0; i < 2; ++i)
        {
            CreateNewChunk();
        }

        Application.targetFrameRate = 60;
        Application.backgroundLoadingPriority = ThreadPriority.Low;
    }

    private void AddCarrotAt(Transform t)
    {
        if (_carrotPrefab)
        {

            var carrot = _carrotPrefab.Spawn();
            // Pickups sit one unit right of and one unit above their layer and are parented to it,
            // so they move with the chunk and are cleared when it is next configured.
            carrot.transform.position = t.position + new Vector3(1f, 1f);
            carrot.transform.SetParent(t);
        }
    }

    private void AddRockAt(Transform t)
    {
        if (_rockPrefab)
        {
            var rock = Instantiate(_rockPrefab);
            rock.transform.position = t.position + new Vector3(1f, 1f);
            rock.transform.SetParent(t);
        }
    }


    private void AddPresentAt(Transform t)
    {
        if (_presentPrefab != null)
        {

            var present = Instantiate(_presentPrefab);
            present.transform.position = t.position + new Vector3(1f, 1f);
            present.transform.SetParent(t);
        }
    }


    private void AddCoinAt(Transform t)
    {
        if (_coinPrefab != null)
        {
            var coin = _coinPrefab.Spawn();
            coin.transform.position = t.position + new Vector3(1f, 1f);
            coin.transform.SetParent(t);
        }
    }

    private void AddActiveChunk(GameObject chunk)
    {
        chunk.SetActive(true);
        _chunkPool.Remove(chunk);
        _activeChunkList.Add(chunk);
    }

    /// <summary>
    /// Clears what each layer under the chunk's "Objects" child holds from its last use, then
    /// spawns new pickups by layer name. Layers with any other name are only cleared.
    /// </summary>
    private void ConfigureNewChunk(ref GameObject newChunk)
    {
        //delete collectibles left behind
        var objectsParent = newChunk.transform.Find("Objects");
        foreach (Transform layer in objectsParent.transform)
        {
            foreach (var collectable in layer.gameObject.GetComponentsInChildren<Collectable>())
            {
                collectable.Despawn();
            }

            // The children are enumerated here, before the new pickup is added below, so the new
            // one is not destroyed in this pass.
            foreach (Transform objectT in layer)
            {
                Destroy(objectT.gameObject);
            }

            switch (layer.gameObject.name)
            {
                case "carrot":
                    AddCarrotAt(layer);
                    break;
                case "carrot_locked":
                    // Carrot odds fall 25 points per completed chunk: 0 gives 100, 1 gives 75, 3
                    // gives 25, and from 4 on they are 0. Random.Range(0, 100) with ints yields 0
                    // to 99.
                    var carrotChance = Mathf.Max(100 - _chunksCompleted / 4f * 100, 0);
                    if (Random.Range(0, 100) < carrotChance)
                    {
                        AddCarrotAt(layer);
                    }
                    break;
                case "rock_locked":
                    // Rock odds rise 15 points per chunk, capped at 100: 0 gives 10, 2 gives 40,
                    // and from 6 (10 + 90) on every rock_locked layer gets a rock.
                    var rockChance = Mathf.Min(10 + _chunksCompleted * 15, 100);
                    if (Random.Range(0, 100) < rockChance)
                    {
                        AddRockAt(layer);
                    }
                    break;
                case "present":
                    const int presentChance = 30;
                    // A "present" layer gets a coin at 30 percent odds. Both callers add the chunk
                    // to the active list before configuring it, so the count is at least one here.
                    if (_activeChunkList.Count > 0 && Random.Range(0, 100) < presentChance)
                    {
                        AddCoinAt(layer);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Stacks the next chunk directly above the topmost one: with the top at y = 40 and a scaled
    /// map height of 20, it lands at y = 60. This needs a non-empty active list and a TiledMap
    /// component on the chunk.
    /// </summary>
    private void CreateNewChunk()
    {
        var newChunk = GetUniqueChunk();
        var tileMap = newChunk.GetComponent<Tiled2Unity.TiledMap>();
        var heightInPixels = tileMap.GetMapHeightInPixelsScaled();
        newChunk.transform.position = Vector3.up * (heightInPixels + _activeChunkList.Last().transform.position.y);
        newChunk.transform.parent = transform;
        AddActiveChunk(newChunk);
        ConfigureNewChunk(ref newChunk);
    }

    /// <summary>
    /// Picks a pooled chunk at random and retries while the pick is active and shares its tag with
    /// the topmost chunk.
    /// </summary>
    private GameObject GetUniqueChunk()
    {
        if (_activeChunkList.Count == 0)
        {
            return _chunk0; //we need this to start with
        }

        var randomIndex = Random.Range(0, _chunkPool.Count);
        var newChunk = _chunkPool[randomIndex];
        while (_activeChunkList.Contains(newChunk) && _activeChunkList[_activeChunkList.Count - 1].CompareTag(newChunk.tag))
        {
            randomIndex = Random.Range(0, _chunkList.Count);
            newChunk = _chunkPool[randomIndex];
        }
        return newChunk;
    }

    // Update is called once per frame
    private void Update()
    {
        if (!SELSALIO.GameManager.Instance.IsPlaying)
        {
            return;
        }
        foreach (var chunk in _activeChunkList)
        {
            if (chunk.activeSelf)
            {
                //only kill one per frame;
                if (_playerTransform.position.y - chunk.transform.position.y > 24)
                {
                    chunk.gameObject.SetActive(false);
                    _activeChunkList.RemoveAt(0);
                    chunk.SetActive(false);
                    _chunkPool.Add(chunk);
                    _chunksCompleted++;
                    CreateNewChunk();
                    // Leaving the loop right after _activeChunkList changes also avoids advancing
                    // a foreach over a modified list, which would throw.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sends every active chunk back to the pool and reruns Start. Start skips instantiation
    /// because the pool is filled, rebuilds from _chunk0, zeroes the count and moves the player
    /// back to the start marker.
    /// </summary>
    public void ResetChunks()
    {
        foreach (var c in _activeChunkList)
        {
            c.gameObject.SetActive(false);
            _chunkPool.Add(c);
        }
        _activeChunkList.Clear();
        Start();
    }
}

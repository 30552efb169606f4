/*
 * Owns the UI screens. When _preloadScreens is set, Awake instantiates each prefab in
 * _screenPrefabs as a child and points its canvas at the camera tagged UICamera. GetScreen finds a
 * loaded screen by component type, and ShowScreen and CloseScreen keep an ordered list of open
 * screens. On Escape, LateUpdate hands the key to the most recently shown screen with a
 * KeyPressHandler, or to GameManager.BackButtonPressed when none has one.
 */
using System.Collections.Generic;
using System.Linq;
using SELSALIO;
using UnityEngine;

public class UserInterfaceManager : MonoBehaviour
{
    public List<GameObject> _screenPrefabs;

    public bool _preloadScreens = true;

    private List<GameObject> _loadedScreens;
    private List<GameObject> _activeScreens;

    private static UserInterfaceManager _instance;

    public static UserInterfaceManager Instance
    {
        get
        {
            // _instance is set only here, by the first lookup, and kept afterwards. The ?? test
            // checks for real null, not Unity's destroyed-object state.
            return _instance ?? (_instance = FindObjectOfType<UserInterfaceManager>());
        }
    }

    private void Awake()
    {
        _loadedScreens = new List<GameObject>();
        _activeScreens = new List<GameObject>();

        if (_preloadScreens)
        {
            LoadAllScreens();
        }
    }

    private void LoadAllScreens()
    {
        // Only enabled cameras are searched. If none has the tag, canvases get a null world
        // camera.
        Camera cameraUi = Camera.allCameras.FirstOrDefault(c => c.CompareTag("UICamera"));

        for (int i = 0; i < _screenPrefabs.Count; ++i)
        {
            GameObject screenPrefab = _screenPrefabs[i];
            GameObject instance = Instantiate(screenPrefab);
            instance.transform.SetParent(transform, false);

            Canvas canvas = instance.GetComponent<Canvas>();
            if (canvas) canvas.worldCamera = cameraUi;

            _loadedScreens.Add(instance);
        }
    }

    public T GetScreen<T>() where T : Object
    {
        // Returns the first loaded screen, in prefab order, that has a T component, or null. With
        // preloading off, the list is empty.
        return _loadedScreens.Select(loadedScreen => loadedScreen.GetComponent<T>()).FirstOrDefault(screen => screen != null);
    }

    public void ShowScreen(GameObject screen)
    {
        // Repeats are ignored, so a screen keeps its first place in the order.
        if (_activeScreens.Contains(screen)) return;

        _activeScreens.Add(screen);
    }

    public void CloseScreen(GameObject screen)
    {
        if (!_activeScreens.Contains(screen)) return;

        _activeScreens.Remove(screen);
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Reversed so the newest screen is asked first. The copy lets Trigger change
            // _activeScreens without breaking the loop, and only the first handler found runs.
            List<GameObject> screens = _activeScreens.AsEnumerable().Reverse().ToList();

            foreach (GameObject screen in screens)
            {
                KeyPressHandler kph = screen.GetComponentInChildren<KeyPressHandler>();

                if (kph)
                {
                    kph.Trigger();
                    return;
                }
            }

            GameManager.Instance.BackButtonPressed();
        }
    }
}

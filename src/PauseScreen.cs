/*
 * Shows and hides a pause canvas on the Pause and Unpause events and registers it with
 * UserInterfaceManager while shown. Listeners are added in OnEnable but removed only in OnDestroy,
 * so they stay attached while the object is disabled. OnUnpausedClicked only shows the countdown
 * object and raises no event itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseScreen : MonoBehaviour {
    
    public GameObject _countdownTimer; // a timer to count up to getting back to getting full pause
    public GameObject _unpauseButton; // button that the player interacts with    

    private Canvas _canvas;

    void Awake()
    {
        _canvas = GetComponent<Canvas>();
        // Hidden until the first Pause event.
        _canvas.enabled = false;
    }

    void OnEnable()
    {
        EventManager.AddListener("Pause", OnPause);
        EventManager.AddListener("Unpause", OnUnpause);
    }

    void OnDisable()
    {

    }

    void OnDestroy ()
    {
        EventManager.RemoveListener("Pause", OnPause);
        EventManager.RemoveListener("Unpause", OnUnpause);
    }

    public void OnUnpausedClicked()
    {
        _countdownTimer.SetActive(true);
    }

    private void OnPause()
    {
        Debug.Log("Paused");
        _canvas.enabled = true;
        _unpauseButton.SetActive(true);
        // Hides any countdown left from an earlier unpause, so each pause starts with just the
        // button.
        _countdownTimer.SetActive(false);

        SoundManager sm = FindObjectOfType<SoundManager>();
        sm.PlaySound("PAUSE");

        UserInterfaceManager.Instance.ShowScreen(gameObject);

    }

    private void OnUnpause()
    {
        Debug.Log ("Unpaused");
        _canvas.enabled = false;
        UserInterfaceManager.Instance.CloseScreen(gameObject);
    }
}

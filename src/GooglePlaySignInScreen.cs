/*
 * Drives a sign-in overlay whose Canvas stays disabled until Show is called. The sign-in button
 * asks the Google Play manager to authenticate. A "SignedIn" event, like the back button, hides
 * the overlay and removes it from the UserInterfaceManager.
 */
using UnityEngine;
using UnityEngine.UI;
using SELSALIO;

public class GooglePlaySignInScreen : MonoBehaviour
{
    private Canvas _canvas;

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        // Starts hidden, so the overlay appears only through Show.
        _canvas.enabled = false;
    }

    private void OnEnable ()
    {
        // The listener is added on enable but removed only in OnDestroy.
        EventManager.AddListener("SignedIn", OnUserSignedIn);
    }

    private void OnDisable ()
    {

    }
        
    void OnDestroy()
    {
        EventManager.RemoveListener("SignedIn", OnUserSignedIn);
    }

    public void OnSignInPressed()
    {
        GooglePlayGamesManager.Instance.AuthenticateUser();
    }

    public void OnBackPressed()
    {
        Hide();
    }

    public void OnUserSignedIn()
    {
        Hide();
    }
        
    public void Show()
    {
        _canvas.enabled = true;
        UserInterfaceManager.Instance.ShowScreen(gameObject);
    }

    public void Hide()
    {
        _canvas.enabled = false;
        UserInterfaceManager.Instance.CloseScreen(gameObject);
    }
}

/*
 * Runs the main menu. EventManager events show the menu on "StartScreen" and hide it on
 * "StartLevel". Buttons forward to the GameManager or open the social leaderboard and achievement
 * views. When the local user is not authenticated, those social buttons open the
 * GooglePlaySignInScreen instead. Listeners are added in Awake and removed in OnDestroy, so they
 * stay live while the object is inactive.
 */
using UnityEngine;
using SELSALIO;

public class MainMenuScreen : MonoBehaviour
{
    // Private field here for caching purposes
    private TransitionScreen _transitionScreen;
    public GameObject _signinButton;

    // Public property for accessing Transition Screen (with lazy initialization)
    public TransitionScreen transitionScreen
    {
        get
        {
            // Unity's object truthiness also treats a destroyed screen as missing, so a new search
            // runs.
            if(!_transitionScreen)
            {
                _transitionScreen = FindObjectOfType<TransitionScreen>();
            }
            return _transitionScreen;
        }
    }

    private void Awake()
    {
        // Registering here rather than in OnEnable is what lets OnStartScreen reactivate this
        // object after OnStartLevel has deactivated it.
        EventManager.AddListener("StartScreen", OnStartScreen);
        EventManager.AddListener("EndLevel", OnEndLevel);
        EventManager.AddListener("StartLevel", OnStartLevel);
        EventManager.AddListener("SignedIn", OnUserSignedIn);
    }

    private void OnDisable()
    {

    }

    private void OnDestroy()
    {
        EventManager.RemoveListener("StartScreen", OnStartScreen);
        EventManager.RemoveListener("EndLevel", OnEndLevel);
        EventManager.RemoveListener("StartLevel", OnStartLevel);
        EventManager.RemoveListener("SignedIn", OnUserSignedIn);
    }

    private void OnStartScreen()
    {
        gameObject.SetActive(true);
    }

    private void OnStartLevel()
    {
        gameObject.SetActive(false);
    }

    private void OnEndLevel()
    {
 
    }

    private void OnUserSignedIn()
    {
    }

    public void ButtonPressedStart()
    {
        GameManager.Instance.StartLevel();
    }

    public void ButtonPressedCharacter()
    {
        GameManager.Instance.CharacterSelect();
    }

    public void ButtonPressedLeaderboards()
    {
        // Authenticated users see the platform leaderboard; everyone else is first routed to
        // sign-in.
        if (UnityEngine.Social.localUser.authenticated)
            UnityEngine.Social.ShowLeaderboardUI();
        else
        {
            GooglePlaySignInScreen screen = UserInterfaceManager.Instance.GetScreen<GooglePlaySignInScreen>();
            screen.Show();
        }
    }

    public void ButtonPressedAchievements()
    {
        if (UnityEngine.Social.localUser.authenticated)
            UnityEngine.Social.ShowAchievementsUI();
        else
        {
            GooglePlaySignInScreen screen = UserInterfaceManager.Instance.GetScreen<GooglePlaySignInScreen>();
            screen.Show();
        }
    }

    public void ButtonPressedSignedIn()
    {
        if (!UnityEngine.Social.localUser.authenticated)
        {
            GooglePlaySignInScreen screen = UserInterfaceManager.Instance.GetScreen<GooglePlaySignInScreen>();
            screen.Show();
        }
    }

    public void ButtonPressedQuit()
    {
        Application.Quit();
    }
}

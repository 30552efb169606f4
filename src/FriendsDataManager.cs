/*
 * Shows friends' score markers as children of this object. When signed in, each trigger (sign-in,
 * level start, regained focus) loads the all-time friends-only leaderboard from Play Games, then
 * those players' profiles. Both loads are asynchronous, and the second callback only stores its
 * results in _lb and _users. Update polls until both are set, then rebuilds the markers and clears
 * them, so each load draws once. Without sign-in only the locally stored longest distance is
 * shown, labelled "TOP".
 */
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using ILeaderboard = UnityEngine.SocialPlatforms.ILeaderboard;

public class FriendsDataManager : MonoBehaviour
{
    public ScoreMarker _scoreMarkerPrefab;
    /// <summary>
    /// Set together by the LoadUsers callback and cleared together by FinishLoadUsers; Update
    /// treats both being non-null as the signal that a load is ready.
    /// </summary>
    private IUserProfile[] _users;
    private ILeaderboard _lb;

    private void Start()
    {
        EventManager.AddListener("SignedIn", LoadFriendsData);
        EventManager.AddListener("StartLevel", StartLevel);
    }
    private void OnDestroy()
    {
        EventManager.RemoveListener("SignedIn", LoadFriendsData);
        EventManager.RemoveListener("StartLevel", StartLevel);
    }
    private void StartLevel()
    {
        LoadFriendsData();
    }
    private void OnApplicationFocus(bool focusState)
    {
        if (focusState)
        {
            LoadFriendsData();
        }
    }

    private void Update()
    {
        if (_users != null && _lb != null)
        {
            FinishLoadUsers();
        }
    }

    private void LoadFriendsData()
    {
        if (Social.localUser.authenticated)
        {
            var lb = PlayGamesPlatform.Instance.CreateLeaderboard();
            lb.id = "YOUR_LEADERBOARD_ID";
            lb.timeScope = TimeScope.AllTime;
            lb.userScope = UserScope.FriendsOnly;
            lb.LoadScores(ok =>
            {
                if (ok)
                {
                    LoadUsersAndDisplay(lb);
                }
                else
                {
                    Debug.Log("Error retrieving leaderboard");
                }
            });
        }
        else
        {
            DisplayTopScoreOnly();
        }
    }

    /// <summary>
    /// Linear search by id; returns null when no profile came back for that player.
    /// </summary>
    IUserProfile FindUser(IUserProfile[] users, string userID)
    {
        foreach (var userProfile in users)
        {
            if (userProfile.id == userID)
            {
                return userProfile;
            }
        }
        return null;
    }

    private void LoadUsersAndDisplay(ILeaderboard lb)
    {
        var userIds = new List<string>();
        foreach (var score in lb.scores)
        {
            userIds.Add(score.userID);
        }
        Social.LoadUsers(userIds.ToArray(), (users) =>
        {
            _lb = lb;
            _users = users;
        });
    }

    private void FinishLoadUsers()
    {
        // Markers are rebuilt from scratch, so the old children are destroyed first.
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }
        var unique = new List<long>();
        // Scores of equal value get one marker: with friends at 120, 120 and 90, only the first
        // 120 and the 90 are shown.
        foreach (var score in _lb.scores)
        {
            if (unique.Contains(score.value))
            {
                continue;
            }
            try
            {
                // The value is recorded before the lookups, so if this entry throws, later entries
                // with the same value are still skipped.
                unique.Add(score.value);
                var u = FindUser(_users, score.userID);
                string userName = "";
                if (u != null)
                {
                    userName = u.userName;
                }
                else
                {
                    userName = "**unk_" + score.userID + "**";
                }
                // The local player's own entry is labelled "TOP" instead of their name.
                if (u != null && u.id == Social.localUser.id)
                {
                    userName = "TOP";
                }
                var m = Instantiate(_scoreMarkerPrefab);
                m.transform.SetParent(transform);
                // The long score is cast to int for the marker.
                m.SetScoreData(userName, (int)score.value);
            }
            catch
            {
                // ignored
            }
        }
        _lb = null;
        _users = null;
    }

    private void DisplayTopScoreOnly()
    {
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }
        // Nothing is shown until a positive longest distance has been stored.
        if (SELSALIO.GameDataManager.Instance.LongestDistance <= 0)
        {
            return;
        }
        var m = Instantiate(_scoreMarkerPrefab);
        m.transform.SetParent(transform);
        m.SetScoreData("TOP", SELSALIO.GameDataManager.Instance.LongestDistance);
    }

    void TestDisplayUsers()
    {
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }
        // The loop runs from 1 while below count, giving four markers scored 77, 154, 231 and 308.
        const int count = 5;
        for (int i = 1; i < count; i++)
        {
            var m = Instantiate(_scoreMarkerPrefab);
            m.transform.SetParent(transform);
            m.SetScoreData(string.Format("TestUser{0}", i), 77 * i);
        }
    }
}

/*
 * Formats a leaderboard row: position 3 shows as "3." and score 120 as "120 M".
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
    public Text positionText;
    public Text scoreText;

    public void SetPosition(int pos)
    {
        positionText.text = string.Format("{0}.", pos);
    }

    public void SetScore(int score)
    {
        scoreText.text = string.Format("{0} M", score);
    }

    public void SetArrow(bool enabled)
    {
    }
}

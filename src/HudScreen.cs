/*
 * Updates the in-game HUD text for timer, score, best score and coins. Each setter rounds its
 * value and redraws only when the rounded value changes, which lets callers push values every
 * frame. Level events from the EventManager drive the HUD Animator through StartScreen, StartLevel
 * and EndLevel triggers. The timer and coin setters also fire small per-text animations.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;    
using SELSALIO;

public class HudScreen : MonoBehaviour
{        
    public TextMeshProUGUI timerText;       
	public TextMeshProUGUI timerBonusText;
    public TextMeshProUGUI scoreText;  
    public TextMeshProUGUI bestScoreText;  
    public TextMeshProUGUI coinText;
    public Text chunkIdText;
    public GameObject pauseButton;

    private Canvas _canvas;
    private Animator _animator;

    /// <summary>
    /// These cache the last drawn values, so the text is rebuilt only on change.
    /// </summary>
    private int _displayedTimeRemaining;
    private int _displayedScore;
    private int _displayedBestScore;
    private int _displayedCoins;

    private void Awake()
    {
        _canvas = GetComponent<Canvas>();
        _animator = GetComponent<Animator>();
    }

    private void OnEnable ()
    {
        EventManager.AddListener("NewTop", OnNewTop);
        EventManager.AddListener("StartScreen", OnStartScreen);
        EventManager.AddListener("StartLevel", OnStartLevel);
        EventManager.AddListener("EndLevel", OnEndLevel);
    }

    private void OnDisable ()
    {

    }
    
    private void OnDestroy()
    {
        EventManager.RemoveListener("NewTop", OnNewTop);
        EventManager.RemoveListener("StartScreen", OnStartScreen);
        EventManager.RemoveListener("StartLevel", OnStartLevel);
        EventManager.RemoveListener("EndLevel", OnEndLevel);
    }

    void OnNewTop()
    {
        // Replaces the best-score line with a localized message until SetHighScore next sees a
        // different value.
        this.bestScoreText.text = I2.Loc.ScriptLocalization.Get("great_score").ToUpper();
    }

    void OnStartScreen()
    {
        // Clears any pending EndLevel trigger so it cannot fire after the new state.
        _animator.ResetTrigger("EndLevel");
        _animator.SetTrigger("StartScreen");
    }

    void OnStartLevel()
    {
        // Resetting to 0 means the first timer value of a level is not treated as a time bonus.
        _displayedTimeRemaining = 0;
        _animator.ResetTrigger("EndLevel");
        _animator.SetTrigger("StartLevel");
    }

    void OnEndLevel()
    {
        _animator.SetTrigger("EndLevel");
    }

    public void SetTimeRemaining(float time)
    {
        // Rounds up, so 4.2 seconds shows as 5 and the display reaches 0 only at zero.
        int timeLeft = Mathf.CeilToInt(time);

        if (timeLeft != _displayedTimeRemaining)
        {
            // A rise in whole seconds, except from the reset value 0, counts as added time and
            // plays the bonus animation on both texts.
            if (timeLeft > _displayedTimeRemaining && _displayedTimeRemaining != 0)
            {
                this.timerText.GetComponent<Animator>().SetTrigger("AddTime");
				this.timerBonusText.GetComponent<Animator>().SetTrigger("AddTime");
            }
            _displayedTimeRemaining = timeLeft;
            // Pads to two digits, so 5 becomes "0:05".
            timerText.text = string.Format("0:{0,1:D2}", _displayedTimeRemaining);
            // The alarm state holds while 5 or fewer whole seconds remain.
            _animator.SetBool("TimerAlarm", (_displayedTimeRemaining <= 5f));
        }
    }

    public void SetCurrentCoins(int coins)
    {
        if(coins != _displayedCoins)
        {
            _displayedCoins = coins;
            this.coinText.text = string.Format("{0} <sprite=5>", coins);
            this.coinText.GetComponent<Animator>().SetTrigger("AddCoin");
        }
    }

    public void SetCurrentScore(float score)
    {
        // Floors the score, so 12.9 shows as "12m".
        int displayScore = Mathf.FloorToInt(score);
        if (displayScore != _displayedScore)
        {
            _displayedScore = displayScore;
            scoreText.text = string.Format("{0}m", _displayedScore);
        }
    }

    public void SetHighScore(float score)
    {
        int displayScore = Mathf.FloorToInt(score);
        // The text reference is checked because this HUD may have no best-score label assigned.
        if (displayScore != _displayedBestScore && bestScoreText)
        {
            _displayedBestScore = displayScore;
            bestScoreText.text = string.Format(I2.Loc.ScriptLocalization.Get("hud_top_score"), _displayedBestScore);
        }
    }

    public void SetChunkIdText(string chunkId)
    {
        chunkIdText.text = chunkId;
    }

    public void ButtonPressedPause()
    {
        GameManager.Instance.Pause();
    }
}

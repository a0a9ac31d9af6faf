using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game view: shows the run's score and coins, and holds the game-over screen's
/// double-coins button.
/// </summary>
public class GameView : MonoBehaviour
{
    public Text score;
    public Text coins;

    private GamePresenter presenter;

    private void Start()
    {
        presenter = FindObjectOfType<GamePresenter>();
    }

    private void RefreshScore()
    {
        score.text = presenter.score.ToString();
        coins.text = presenter.coins.ToString();
    }

    public void DoubleCoins()
    {
        FindObjectOfType<AdsScriptAppodeal>().ShowNonSkippableVideo(0, true);
    }

    private void OnEnable()
    {
        Messenger.AddListener("refreshScore", RefreshScore);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("refreshScore", RefreshScore);
    }
}

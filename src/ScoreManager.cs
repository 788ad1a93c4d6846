using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    private static ScoreManager instance;

    [SerializeField]
    private ScoreScreen scoreScreen;

    private int _maxScore;
    private int _score;

    public static ScoreManager Instance { get => instance; }
    public int MaxScore { get => _maxScore; }
    public int Score { get => _score; }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroys the duplicate's whole GameObject.
            Destroy(gameObject); // Destroy the duplicate ScoreManager
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        CalculateMaxScore();
    }

    /// <summary>
    /// Every non-bluff task in the scene is worth 10, so eight real tasks give 80.
    /// </summary>
    private void CalculateMaxScore()
    {
        TaskObject[] tasks = FindObjectsOfType<TaskObject>();

        foreach (TaskObject task in tasks)
        {
            if(!task.BluffObject)
                _maxScore += 10; // 10 points for a task
        }
    }

    public void AddScore(int value)
    {
        _score += value;
        // The score never goes below zero.
        _score = _score < 0 ? 0 : _score;
    }


    // Update is called once per frame
    void Update()
    {

    }
}

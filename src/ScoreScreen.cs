/*
 * Shows the end-of-round score screen once TaskManager reports the post-blast phase done. It fades
 * a background in, clears the task popup's selection, and then reveals stars one by one by
 * comparing the ScoreManager score with its maximum. While hidden, the background fades back
 * toward transparent every frame. Two methods load named scenes, one to retry and one to continue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScoreScreen : MonoBehaviour
{
    [SerializeField]
    private RectTransform _container;

    private Vector3 _currentPos;

    private Vector3 _visiblePos;

    private Vector3 _hiddenPos;

    [SerializeField]
    private Image _background;

    [SerializeField]
    private Color _backgroundColor;

    [SerializeField]
    private Text _scoreText;

    [SerializeField]
    private GameObject[] _stars;

    [SerializeField]
    private bool _isVisible;

    [SerializeField]
    private int _score;

    private int _maxScore;

    private CameraMovement _cameraMovement;

    // Start is called before the first frame update
    void Start()
    {
        _backgroundColor = new Color(1, 1, 1, 0);

        _cameraMovement = FindObjectOfType<CameraMovement>();
    }

    private void Update()
    {
        if (_isVisible)
        {
            // The fade depends on frame rate: it closes 5% of the remaining gap each frame.
            _backgroundColor.a = Mathf.Lerp(_backgroundColor.a, 1, 0.05f);
        }
        else
        {
            _backgroundColor.a = Mathf.Lerp(_backgroundColor.a, 0, 0.05f);
        }

        _background.color = _backgroundColor;

        _score = ScoreManager.Instance.Score;

        // _isVisible is set at the start of the coroutine, so the coroutine is started only once.
        if(TaskManager.Instance.PostBlastPhaseDone && !_isVisible)
        {
            StartCoroutine(ShowScoreScreen());
        }
    }

    IEnumerator ShowScoreScreen()
    {
        _isVisible = true;

        // Read when the round ends, after ScoreManager has counted it at its start.
        _maxScore = ScoreManager.Instance.MaxScore;

        TaskPopupMenu taskpopup = FindObjectOfType<TaskPopupMenu>();

        taskpopup.SelectedObject = null;

        yield return new WaitForSeconds(1.5f);

        for (int i = 0; i < _stars.Length; i++)
        {
            // Each step is a quarter of the max score, using integer division: a max of 60 gives
            // 15.
            int scoreLevel = _maxScore / 4;

            // Star i needs (i + 1.5) quarters; with a max of 60 the stars need 22.5, 37.5 and
            // 52.5, so a score of 40 lights two stars.
            if (_score >= (i + 1) * scoreLevel + scoreLevel / 2.0f)
            {
                _stars[i].SetActive(true);
                // The text shows the stars earned out of three and changes only when a star
                // lights.
                _scoreText.text = $"{i + 1}/3";
                yield return new WaitForSeconds(0.5f);
            }
        }

    }

    public void ResetScene()
    {
        SceneManager.LoadScene("MainScene");
    }

    public void Continue()
    {
        SceneManager.LoadScene("MainMenu");
    }
}

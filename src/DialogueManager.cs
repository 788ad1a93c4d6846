/*
 * Singleton that plays queued Dialogue assets: callers fill the queue and StartDialogue opens the
 * first, then ContinueDialogue steps entry by entry and asset by asset. ParseText types each
 * entry's localized text one character every 0.05 s, with a sound on letters and digits, and
 * SkipDialogue shows it at once. Update slides the portrait and text panels toward their visible
 * or hidden positions and fades a dark backdrop, driven by _isVisible and _isCharVisible. After
 * the last entry of the last asset, the panels hide and control is handed back according to the
 * task phase. A separate small panel shows a hint for up to 15 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// Alpha starts at 0 and is eased toward 0.5 while the dialogue is visible.
    /// </summary>
    private Color _darkPanelColor = new Color(0, 0, 0, 0);
    private static DialogueManager instance;
    public static DialogueManager Instance => instance;

    [SerializeField]
    private ScoreScreen _scoreScreen;
    [SerializeField]
    private bool _isVisible;
    public bool IsVisible => _isVisible;
    [SerializeField]
    private bool _isCharVisible;

    [SerializeField]
    private bool _InEnglish;
    /// <summary>
    /// Computed once in GetPositions from the layout the panels have at Awake.
    /// </summary>
    private Vector3 _charHiddenPos;
    private Vector3 _charVisiblePos;
    private Vector3 _charTargetPos;

    private Vector3 _diagHiddenPos;
    private Vector3 _diagVisiblePos;
    private Vector3 _diagTargetPos;


    [SerializeField]
    private GameObject[] _CharacterGameObjs;

    [SerializeField]
    private RectTransform _charTransform;
    [SerializeField]
    private RectTransform _diagTransform;

    [SerializeField]
    private Image _charImage;
    
    [SerializeField]
    private Image _darkPanel;

    [SerializeField]
    private Text _nameText;
    [SerializeField]
    private Text _diagText;

    /// <summary>
    /// Full text of the current entry; _parsedText below is the part typed so far, and equal
    /// lengths mean typing is finished.
    /// </summary>
    [SerializeField]
    private string _loadedText;
    [SerializeField]
    private string _parsedText;
    /// <summary>
    /// Entry index within _loadedDialogue; ParseText and the swap coroutines read it.
    /// </summary>
    private int _dialogueIndex = 0;

    private AudioSource _audioSource;

    [SerializeField]
    private Dialogue _loadedDialogue;

    private List<Dialogue> _dialogueQueue = new List<Dialogue>();
    private int _queueIndex = 0;

    private CameraMovement _cameraMovement;

    private PlayerController _playerController;
    private WikiMenu _wikiMenu;
    private IngameMenu _ingameMenu;

    /// <summary>
    /// Set by SkipDialogue to end the typing loop.
    /// </summary>
    private bool _skipDialogue;

    [SerializeField]
    private GameObject _smallTextPanelGO;
    [SerializeField]
    private Text _smallTextPanelText;
    /// <summary>
    /// Handle of the running hint timer, kept so a new hint or a hide can stop it.
    /// </summary>
    private Coroutine _smallDialogueCoroutine;

    private void Awake()
    {
        // The first instance becomes the singleton and later ones destroy their object.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        // Runs in Awake so both panels start at their hidden positions before the first frame.
        GetPositions();
    }

    void Start()
    {
        _audioSource = GetComponent<AudioSource>();

        _cameraMovement = FindObjectOfType<CameraMovement>();
        
        _playerController = FindObjectOfType<PlayerController>();
        _wikiMenu = FindObjectOfType<WikiMenu>();
        _ingameMenu = FindObjectOfType<IngameMenu>();

        // LocalizationManager.Instance must already exist when Start runs.
        _smallTextPanelText.text = LocalizationManager.Instance.GetLocalization("_gameIntroSmall");
    }

    private void GetPositions()
    {
        _charVisiblePos = _charTransform.anchoredPosition;
        _charHiddenPos = _charVisiblePos;
        // The hidden portrait moves to x = minus its width, so a 400-wide portrait goes to -400,
        // and it keeps its visible y.
        _charHiddenPos.x = -_charTransform.sizeDelta.x;
        _charTargetPos = _charHiddenPos;
        _charTransform.anchoredPosition = _charTargetPos;

        _diagVisiblePos = _diagTransform.anchoredPosition;
        _diagHiddenPos = _diagVisiblePos;
        // The hidden text panel goes to y = minus half its height, so 300 tall gives -150.
        _diagHiddenPos.y = -_diagTransform.sizeDelta.y / 2;
        _diagTargetPos = _diagHiddenPos;
        _diagTransform.anchoredPosition = _diagTargetPos;
    }

    void Update()
    {
        if (_isVisible)
        {
            _diagTargetPos = _diagVisiblePos;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            // While the dialogue shows, the control set is chosen again every frame: the explosion
            // set if the wiki or in-game menu is open, otherwise the dialogue set.
            if (_wikiMenu.IsVisible || _ingameMenu.IsVisible)
            {
                _playerController.EnableExplosionControls();
            }
            else
            {
                _playerController.EnableDialogueControls();
            }
        }
        else
        {
            _diagTargetPos = _diagHiddenPos;
        }

        _charTargetPos = _isCharVisible ? _charVisiblePos : _charHiddenPos;

        UpdateTransforms();
        
        // Once hidden, the portrait is flagged hidden and the typing sound stops.
        if (!_isVisible)
        {
            _isCharVisible = false;
            _audioSource.Stop();
            StopCoroutine(ParseText());
        }
    }

    private void UpdateTransforms()
    {
        // Each value closes 10% of its gap per frame; the backdrop goes 0, 0.05, 0.095, and so on
        // toward 0.5.
        float alpha = _isVisible ? 0.5f : 0f;
        _darkPanelColor.a = Mathf.Lerp(_darkPanelColor.a, alpha, 0.1f);
        _darkPanel.color = _darkPanelColor;

        _charTransform.anchoredPosition = Vector3.Lerp(_charTransform.anchoredPosition, _charTargetPos, 0.1f);
        _diagTransform.anchoredPosition = Vector3.Lerp(_diagTransform.anchoredPosition, _diagTargetPos, 0.1f);
    }

    public void ClearDialogue()
    {
        _parsedText = "";
        _diagText.text = _parsedText;
        _dialogueIndex = 0;
        _skipDialogue = false;
    }


    /// <summary>
    /// The queue must hold an asset at _queueIndex with at least one entry, or the indexing throws.
    /// The portrait is set before the coroutine opens the panel.
    /// </summary>
    public void StartDialogue()
    {
        _loadedDialogue = _dialogueQueue[_queueIndex];

        SetDialogueInfo(_dialogueQueue[_queueIndex].Entries[0]);

        ClearDialogue();

        StartCoroutine(StartDialogueNumerator());
    }

    private void SetDialogueInfo(DialogueInfo info)
    {
        // Any character other than RoosaRuuti gets the second name.
        _nameText.text = info.character == Character.RoosaRuuti ? "Roosa Ruuti" : "Topi Teräsvilla";

        // The portrait array is read as three moods for RoosaRuuti at 0..2, then three for the
        // other character at 3..5; an unlisted mood falls back to Normal.
        int index = 0;
        if (info.character == Character.RoosaRuuti)
        {
            switch (info.mood)
            {
                case Mood.Normal:
                    index = 0;
                    break;
                case Mood.Excited:
                    index = 1;
                    break;
                case Mood.Disappointed:
                    index = 2;
                    break;
                default:
                    index = 0;
                    break;
            }
        }
        else
        {
            switch (info.mood)
            {
                case Mood.Normal:
                    index = 3;
                    break;
                case Mood.Excited:
                    index = 4;
                    break;
                case Mood.Disappointed:
                    index = 5;
                    break;
                default:
                    index = 3;
                    break;
            }
        }

        // Only the selected portrait stays active; with fewer than index + 1 objects, none is
        // shown.
        for (int i = 0; i < _CharacterGameObjs.Length; i++)
        {
            if (i == index)
            {
                _CharacterGameObjs[i].SetActive(true);
            }
            else
            {
                _CharacterGameObjs[i].SetActive(false);
            }
        }
    }

    public void ContinueDialogue()
    {
        if (!_isVisible) return;
        StopCoroutine(ParseText());

        // This checks the entry being left. In the unfinished-typing case, SkipDialogue's
        // StopAllCoroutines ends this swap at once.
        if (_loadedDialogue.Entries[_dialogueIndex].swapCharacter)
        {
            StartCoroutine(SwapCharacters());
        }

        // Typing unfinished, so the first press completes the text and a second press advances.
        if (_parsedText.Length < _loadedText.Length)
        {
            SkipDialogue();
        }
        else if (_dialogueIndex < _loadedDialogue.Entries.Length - 1)
        {
            _dialogueIndex++;

            _skipDialogue = false;

            _diagText.text = "";

            // ParseText loads the entry at the index just incremented.
            StartCoroutine(ParseText());
        }
        else if (_queueIndex < _dialogueQueue.Count - 1)
        {
            // The next dialogue in the queue is the one StartDialogue loads, now or after the swap.
            _queueIndex++;

            // With a swap, StartDialogue runs 0.5 s later from the coroutine; the resets below
            // make it load entry 0 of the new asset.
            if (_loadedDialogue.Entries[_dialogueIndex].swapCharacter)
            {
                StartCoroutine(SwapCharactersAtEndOfDialogue());
            }
            else
            {
                StartDialogue();
            }
                
            _dialogueIndex = 0;
            _skipDialogue = false;

            _loadedDialogue = _dialogueQueue[_queueIndex];

            _diagText.text = "";
        }
        else
        {
            _isVisible = false;
            _isCharVisible = false;

            // Which hand-back happens depends only on the current task phase.
            if (TaskManager.Instance.CurrentPhase == TaskPhase.Explosion)
            {
                UIManager.Instance.ShowExplodeButton();
                GameManager.Instance.EnablePlayerControls();
            }
            else if (TaskManager.Instance.CurrentPhase != TaskPhase.Completed)
            {
                UIManager.Instance.UpdateTaskPopupMenuState(true);
                GameManager.Instance.EnablePlayerControls();
            }
            else
            {
                UIManager.Instance.PostBlastCompleted();
            }
        }
    }

    public void SkipDialogue()
    {
        // This stops every coroutine on this component, including typing, swaps and the hint
        // timer.
        StopAllCoroutines();

        SetDialogueInfo(_dialogueQueue[_queueIndex].Entries[_dialogueIndex]);

        _isCharVisible = true;
        // The portrait is placed at once, without sliding in.
        _charTransform.anchoredPosition = _charVisiblePos;

        _skipDialogue = true;
        // Making both texts equal lets the next ContinueDialogue advance.
        _parsedText = _loadedText;
        _diagText.text = _parsedText;
    }

    /// <summary>
    /// On first opening, typing waits 0.3 s while the panels start sliding in; if already open, it
    /// starts at once.
    /// </summary>
    IEnumerator StartDialogueNumerator()
    {
        if (!_isVisible)
        {
            _isVisible = true;
            _isCharVisible = true;

            yield return new WaitForSeconds(0.3f);

            StartCoroutine(ParseText());
        }
        else
        {
            _isVisible = true;
            _isCharVisible = true;

            StartCoroutine(ParseText());
        }
    }

    IEnumerator SwapCharacters()
    {
        _isCharVisible = false;

        // The pause lets the portrait slide out at 10% per frame before the new speaker is set.
        yield return new WaitForSeconds(1f);

        SetDialogueInfo(_dialogueQueue[_queueIndex].Entries[_dialogueIndex]);

        if (_isVisible)
        {
            _isCharVisible = true;
        }

    }

    IEnumerator SwapCharactersAtEndOfDialogue()
    {
        _isCharVisible = false;

        yield return new WaitForSeconds(0.5f);

        SetDialogueInfo(_dialogueQueue[_queueIndex].Entries[_dialogueIndex]);

        if (_isVisible)
        {
            _isCharVisible = true;
        }

        StartDialogue();
    }

    IEnumerator ParseText()
    {
        _parsedText = "";

        _loadedText = _loadedDialogue.Entries[_dialogueIndex].Dialogue;

        // A hidden portrait gets one second to reappear before typing starts.
        if (!_isCharVisible)
        {
            yield return new WaitForSeconds(1f);
        }

        SetDialogueInfo(_dialogueQueue[_queueIndex].Entries[_dialogueIndex]);

        for (int i = 0; i < _loadedText.Length; i++)
        {
            // _parsedText holds exactly i characters here, so inserting at i appends; "Hi!" shows
            // H, Hi, Hi! about 0.05 s apart, with two sounds.
            _parsedText = _parsedText.Insert(i, _loadedText[i].ToString());

            // On a skip, the loop stops before displaying, since SkipDialogue has already shown
            // the full text.
            if (_skipDialogue)
            {
                break;
            }

            if (char.IsLetterOrDigit(_loadedText[i]))
            {
                _audioSource.Play();
            }

            _diagText.text = _parsedText;
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// The timer counts down by frame time at the end of each frame, starting from 15 s.
    /// </summary>
    IEnumerator ShowSmallDialogue(bool taskHint = true)
    {
        _smallTextPanelGO.SetActive(true);

        UIManager.Instance.UpdateSideButtonsState(true);

        // The hint stays for 15 s, or closes early once the selected task no longer needs a hint,
        // unless taskHint is false.
        float timer = 15;
        while(timer >= 0)
        {
            yield return new WaitForEndOfFrame();

            timer -= Time.deltaTime;

            if (HintSystem.Instance.IsTaskInvalidForHint(HintSystem.Instance.SelectedTask) && taskHint)
            {
                _smallTextPanelGO.SetActive(false);
                // Setting the timer to 0 still passes the loop test, so one more frame runs before
                // the loop ends.
                timer = 0;
            }
        }

        _smallTextPanelGO.SetActive(false);

        // The end of the timer also picks the next hint and turns the side buttons off; stopping
        // the coroutine skips both.
        HintSystem.Instance.SelectNewHint();

        UIManager.Instance.UpdateSideButtonsState(false);
    }
    public void HideSmallDialogue()
    {
        if (_smallDialogueCoroutine != null)
            StopCoroutine(_smallDialogueCoroutine);
        _smallTextPanelGO.SetActive(false);
    }

    /// <summary>
    /// Appends only; the asset plays when ContinueDialogue reaches it in the queue.
    /// </summary>
    public void AddDialogueToQueue(Dialogue dialogue)
    {
        _dialogueQueue.Add(dialogue);
    }

    public void ClearDialogueQueue()
    {
        _dialogueQueue.Clear();
        _queueIndex = 0;
    }

    /// <summary>
    /// Replaces the queue with one asset and stops every running coroutine, the hint timer
    /// included, before opening it.
    /// </summary>
    public void StartDialogueSingle(Dialogue dialogue)
    {
        StopAllCoroutines();
        _queueIndex = 0;
        _dialogueQueue.Clear();
        _dialogueQueue.Add(dialogue);
        _diagText.text = "";
        StartDialogue();
        UIManager.Instance.UpdateTaskPopupMenuState(false);
        GameManager.Instance.EnableDialogueControls();
    }

    /// <summary>
    /// An empty array leaves the queue empty, and StartDialogue's indexing then throws; running
    /// coroutines are not stopped here.
    /// </summary>
    public void StartDialogueMultiple(Dialogue[] dialogues)
    {
        _queueIndex = 0;
        _dialogueQueue.Clear();

        for (int i = 0; i < dialogues.Length; i++)
        {
            _dialogueQueue.Add(dialogues[i]);
        }

        StartDialogue();
        UIManager.Instance.UpdateTaskPopupMenuState(false);
        GameManager.Instance.EnableDialogueControls();
    }

    /// <summary>
    /// The small panel gets the first entry's localized text, and any running hint timer is
    /// replaced by a new 15 s one.
    /// </summary>
    public void StartSmallDialogue(Dialogue dialogue, bool taskHint = true)
    {
        for (int i = 0; i < dialogue.Entries.Length; i++)
        {
            _smallTextPanelText.text = dialogue.Entries[0].Dialogue;
        }
        // The running hint timer is stopped, so it can't hide the new text early.
        if (_smallDialogueCoroutine != null)
            StopCoroutine(_smallDialogueCoroutine);
        _smallDialogueCoroutine = StartCoroutine(ShowSmallDialogue(taskHint));
    }

    /// <summary>
    /// Shows the panel again with its current text and a timer that closes early when the hint no
    /// longer applies.
    /// </summary>
    public void SetSmallDialogueActive()
    {
        if (_smallDialogueCoroutine != null)
            StopCoroutine(_smallDialogueCoroutine);
        _smallDialogueCoroutine = StartCoroutine(ShowSmallDialogue());
    }
}

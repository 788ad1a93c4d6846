/*
 * Shows the answer popup for the task that TaskManager has selected: one correct button and up to
 * two incorrect ones, lettered A, B and C. UpdateTaskPopupMenuState(true) fills the texts and
 * restores check marks from TaskHistoryManager, then sets button visibility and order. That order
 * matters, since the last two steps read the task that SetMenu stores. While enabled,
 * ShowCheckMark also listens to TaskHistoryManager.UpdateCheckMarkAction, so new answers mark up
 * live. The button handlers pass each answer on to the stored task object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskPopupMenu : MonoBehaviour
{
	[SerializeField] GameObject buttonContainer;
	[SerializeField] GameObject selectedObject;

	[SerializeField] TaskPopupButton _button;
	RectTransform _buttonRectTransform;
	[SerializeField] TaskPopupButton[] _incorrectButtons;
	RectTransform[] _incorrectButtonsRectTransforms;
	[SerializeField] Text _taskName;
	[SerializeField] Text _correctText;
	[SerializeField] Text[] _incorrectText = new Text[2];

	/// <summary>
	/// Slot i holds the marks for answer number i + 1; ShowCheckMark turns one of the pair on and
	/// the other off.
	/// </summary>
	[SerializeField] GameObject[] _correntCheckMarks = new GameObject[3];
	[SerializeField] GameObject[] _incorrectMarks= new GameObject[3];

	private TaskObject selectedTaskObject; //TaskManagerin luokka

	public GraphicRaycaster GraphicRaycaster { get => gr; }
	public GameObject SelectedObject { get => selectedObject; set => selectedObject = value; }


	GraphicRaycaster gr;

	[SerializeField] GameObject aLetterObject;
	[SerializeField] GameObject bLetterObject;
	[SerializeField] GameObject cLetterObject;

	
	private void Start()
	{
		// Looked up once here and exposed through the GraphicRaycaster property.
		gr = GetComponent<GraphicRaycaster>();

		_buttonRectTransform = _button.GetComponent<RectTransform>();

		// Filled index for index with _incorrectButtons, so UpdateButtonOrder can move the button
		// it adds.
		_incorrectButtonsRectTransforms = new RectTransform[_incorrectButtons.Length];
		for (int i = 0; i < _incorrectButtonsRectTransforms.Length; i++)
		{
			_incorrectButtonsRectTransforms[i] = _incorrectButtons[i].GetComponent<RectTransform>();
		}
	}
	/// <summary>
	/// Subscribing only while enabled means a disabled menu receives no mark updates; OnDisable
	/// must remove the same delegate.
	/// </summary>
	private void OnEnable()
	{
		TaskHistoryManager.UpdateCheckMarkAction += ShowCheckMark;
	}

	private void OnDisable()
	{
		TaskHistoryManager.UpdateCheckMarkAction -= ShowCheckMark;
	}

	private void HandleButtonVisibility()
	{

		// Counts above 2 fall to default and show both buttons, as 2 does; the correct button and
		// its A letter are never hidden here.
		switch (selectedTaskObject._incorrectAnswerCount)
		{
			case 0:
				_incorrectButtons[0].gameObject.SetActive(false);
				_incorrectButtons[1].gameObject.SetActive(false);
				bLetterObject.SetActive(false);
				cLetterObject.SetActive(false);
				break;

			case 1:
				_incorrectButtons[0].gameObject.SetActive(true);
				_incorrectButtons[1].gameObject.SetActive(false);
				bLetterObject.SetActive(true);
				cLetterObject.SetActive(false);
				break;

			case 2:
				_incorrectButtons[0].gameObject.SetActive(true);
				_incorrectButtons[1].gameObject.SetActive(true);
				bLetterObject.SetActive(true);
				cLetterObject.SetActive(true);
				break;
			default:
				_incorrectButtons[0].gameObject.SetActive(true);
				_incorrectButtons[1].gameObject.SetActive(true);
				bLetterObject.SetActive(true);
				cLetterObject.SetActive(true);
				break;
		}


	}
	/// <summary>
	/// Reused list, cleared on each randomized layout, that holds the buttons in display order for
	/// lettering.
	/// </summary>
	[SerializeField] List<TaskPopupButton> newButtonOrder = new List<TaskPopupButton>();
	private void UpdateButtonOrder()
	{

		if (selectedTaskObject._RandomizeButtonOrder)
		{
			newButtonOrder.Clear();

			// Moving each chosen button to the last sibling in turn leaves the siblings in
			// buttonOrder order: [2, 0, 1] gives second incorrect, correct, first incorrect,
			// lettered A, B, C. Values other than 0 to 2 are skipped.
			for (int i = 0; i < selectedTaskObject.buttonOrder.Count; i++)
			{
				switch (selectedTaskObject.buttonOrder[i])
				{
					case 0:
						_buttonRectTransform.SetAsLastSibling();
						newButtonOrder.Add(_button);
						break;

					case 1:
						_incorrectButtonsRectTransforms[0].SetAsLastSibling();
						newButtonOrder.Add(_incorrectButtons[0]);
						break;

					case 2:
						_incorrectButtonsRectTransforms[1].SetAsLastSibling();
						newButtonOrder.Add(_incorrectButtons[1]);
						break;
				}
			}

			for (int i = 0; i < newButtonOrder.Count; i++)
			{
				// Only the first three positions get a letter.
				switch (i)
				{
					case 0:
						newButtonOrder[i].SetLetterText("A");
						break;
					case 1:
						newButtonOrder[i].SetLetterText("B");
						break;
					case 2:
						newButtonOrder[i].SetLetterText("C");
						break;

				}
			}
		}
		else
		{
			// Fixed layout: the correct button comes first as A, then the incorrect buttons in
			// array order, the first lettered B and every later one C.
			_buttonRectTransform.SetAsLastSibling();
			_button.SetLetterText("A");

			for (int i = 0; i < _incorrectButtonsRectTransforms.Length; i++)
			{
				_incorrectButtonsRectTransforms[i].SetAsLastSibling();
				if (i == 0)
				{
					_incorrectButtons[i].SetLetterText("B");

				}
				else
				{
					_incorrectButtons[i].SetLetterText("C");

				}
			}

		}
	}

	private void UpdateTransform()
	{

		if (selectedObject == null) return;

		var _tooltipTransform = buttonContainer.GetComponent<RectTransform>();
		Vector2 tooltipLocalScale = _tooltipTransform.sizeDelta;
		var v = Camera.main.WorldToScreenPoint(selectedObject.transform.position) + new Vector3(tooltipLocalScale.x + 50, -Screen.height);

		v.x = Mathf.Clamp(v.x, tooltipLocalScale.x, Screen.width);
		v.y = Mathf.Clamp(v.y, -Screen.height + tooltipLocalScale.y, 0);
		_tooltipTransform.anchoredPosition = v;

	}
	/// <summary>
	/// TaskNumber 1 to 3 selects slot 0 to 2, and any other number is ignored. Calls with the same
	/// number overwrite each other, so the last one wins.
	/// </summary>
	private void ShowCheckMark(TaskData taskData)
	{

		switch (taskData.TaskNumber)
		{
			case 1:

				if (taskData.CorrectAnswer)
				{
					_correntCheckMarks[0].SetActive(true);
					_incorrectMarks[0].SetActive(false);
				}
				else
				{
					_correntCheckMarks[0].SetActive(false);
					_incorrectMarks[0].SetActive(true);
				}

				break;
			case 2:
				if (taskData.CorrectAnswer)
				{
					_correntCheckMarks[1].SetActive(true);
					_incorrectMarks[1].SetActive(false);

				}
				else
				{
					_correntCheckMarks[1].SetActive(false);
					_incorrectMarks[1].SetActive(true);
				}
				break;
			case 3:
				if (taskData.CorrectAnswer)
				{
					_correntCheckMarks[2].SetActive(true);
					_incorrectMarks[2].SetActive(false);

				}
				else
				{
					_correntCheckMarks[2].SetActive(false);
					_incorrectMarks[2].SetActive(true);
				}
				break;
		}
	}

	public void HideCheckMarks()
	{
		for (int i = 0; i < _correntCheckMarks.Length; i++)
		{
			_correntCheckMarks[i].SetActive(false);
		}

		for (int i = 0; i < _incorrectMarks.Length; i++)
		{
			_incorrectMarks[i].SetActive(false);
		}
	}

	private void SetMenu()
	{
		selectedTaskObject = TaskManager.Instance.SelectedTaskObject;
		selectedObject = TaskManager.Instance.SelectedObject;

		//asetetaan nimi, tehtävät		
		_taskName.text = selectedTaskObject.TaskName;
		_correctText.text = selectedTaskObject.CorrectTask;

		// Incorrect texts are localization keys resolved here; IncorrectTask must have no more
		// entries than _incorrectText.
		for (int i = 0; i < selectedTaskObject.IncorrectTask.Length; i++)
		{
			_incorrectText[i].text = LocalizationManager.Instance.GetLocalization(selectedTaskObject.IncorrectTask[i]);
		}
		HideCheckMarks(); // tuodaan check markit takaisin ja asetetaan ne histiorymanagerista


		// A null list means there is no history, and all marks stay hidden. For tasks with
		// MultipleTasks set, only entries whose object list contains the selected object count.
		// Entries are applied in list order, so later ones overwrite earlier marks.
		List<TaskData> historyDataList = TaskHistoryManager.Instance.GetHistoryData(selectedTaskObject);

		if (historyDataList != null)
		{
			for (int i = 0; i < historyDataList.Count; i++)
			{
				TaskData td = historyDataList[i];

				if (selectedTaskObject.MultipleTasks)
				{
					if (td.TaskGameObjectList.Contains(selectedObject))
					{
						ShowCheckMark(td);
					}
				}
				else
				{
					ShowCheckMark(td);
				}
			}
		}
	}

	public void UpdateTaskPopupMenuState(bool state)
	{
		buttonContainer.SetActive(state);

		if (state)
		{
			SetMenu();
			HandleButtonVisibility();
			UpdateButtonOrder();
		}
		else
		{
			//poistetaan tämänhetkinen tehtävä
			selectedTaskObject = null;
			HideCheckMarks();
		}

	}
	/// <summary>
	/// The execute handlers need the menu open, since closing it clears selectedTaskObject.
	/// </summary>
	public void ExecuteCorrect()
	{
		selectedTaskObject.ExecuteCorrect();
	}

	public void ExecuteIncorrect1()
	{
		// Flags this wrong answer as used before the task reacts to it.
		selectedTaskObject.InCorrectAnswersUsed[0] = true;
		selectedTaskObject.ExecuteIncorrect1();
	}
	public void ExecuteIncorrect2()
	{
		selectedTaskObject.InCorrectAnswersUsed[1] = true;
		selectedTaskObject.ExecuteIncorrect2();
	}

}

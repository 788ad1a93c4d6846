/*
 * Shows and hides the in-game menu, switching PlayerController controls to match. It also offers
 * buttons to load the main menu or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IngameMenu : MonoBehaviour
{
    [SerializeField] private GameObject _menuContainer;
    private PlayerController _playerController;
    private WikiMenu _wikiMenu;

    public bool IsVisible => _menuContainer.activeInHierarchy;

    /// <summary>
    /// Both lookups happen once here, and OpenMenu and CloseMenu rely on them having found an
    /// object.
    /// </summary>
    private void Start()
    {
        _playerController = FindObjectOfType<PlayerController>();
        _wikiMenu = FindObjectOfType<WikiMenu>();
    }

    public void OpenMenu()
    {
        // The menu will not open on top of a visible wiki menu.
        if (_wikiMenu.IsVisible)
        {
            return;
        }

        _playerController.EnableExplosionControls();
        _menuContainer.SetActive(true);
    }

    public void CloseMenu()
    {
        // Closing returns to dialogue controls if a dialogue is still open, and otherwise to
        // normal player controls.
        if (DialogueManager.Instance.IsVisible)
        {
            _playerController.EnableDialogueControls();
        }
        else
        {
            _playerController.EnablePlayerControls();
        }

        _menuContainer.SetActive(false);
    }

    // Buttons for changing the scene
    public void ReturnToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    // exit always works in full screen much better than in game!
    public void ExitGame()
    {
        Application.Quit();
    }
}

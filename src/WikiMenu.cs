/*
 * Opens and closes a help menu with wiki and instructions subpanels, switching the player's
 * control set to match. Opening selects the explosion controls; closing returns to dialogue
 * controls if a dialogue is showing, otherwise to player controls.
 */
using UnityEngine;

public class WikiMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject _menuContainer;
    [SerializeField]
    private GameObject _wikiContainer;
    [SerializeField]
    private GameObject _instructionsContainer;

    private PlayerController _playerController;
    private IngameMenu _ingameMenu;

    /// <summary>
    /// Visibility is the container's active state in the hierarchy.
    /// </summary>
    public bool IsVisible => _menuContainer.activeInHierarchy;

    private void Start()
    {
        _playerController = FindObjectOfType<PlayerController>();
        _ingameMenu = FindObjectOfType<IngameMenu>();
    }

    public void OpenMenu()
    {
        // Opening does nothing while the in-game menu is shown.
        if (_ingameMenu.IsVisible)
        {
        }
        else
        {
            _playerController.EnableExplosionControls();
            _menuContainer.SetActive(true);
        }
    }

    public void CloseMenu()
    {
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

    public void OpenWiki()
    {
        _wikiContainer.SetActive(true);
    }

    public void CloseWiki()
    {
        _wikiContainer.SetActive(false);
    }

    public void OpenInstructions()
    {
        _instructionsContainer.SetActive(true);
    }

    public void CloseInstructions()
    {
        _instructionsContainer.SetActive(false);
    }

    /// <summary>
    /// Restores controls through CloseMenu, then also deactivates both subpanels.
    /// </summary>
    public void CloseAll()
    {
        CloseMenu();
        CloseWiki();
        CloseInstructions();
    }
}

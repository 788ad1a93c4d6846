using System;
using UnityEngine.InputSystem;

/// <summary>
/// The actions asset in its plainest form: which device control drives which action of which map,
/// and the wiring of an action to a script's method, as the PlayerInput inspector does.
/// </summary>
public static class Bindings
{
    private static readonly string[,] Table =
    {
        { "Player", "MouseSelect", "<Mouse>/leftButton" },
        { "Player", "MouseDeselect", "<Mouse>/rightButton" },
        { "Player", "MousePosition", "<Mouse>/position" },
        { "Player", "MouseMovement", "<Mouse>/position" },
        { "Player", "MouseRotate", "<Mouse>/delta" },
        { "Player", "MouseRotateToggle", "<Mouse>/middleButton" },
        { "Player", "MouseZoom", "<Mouse>/scroll" },
        { "Player", "Movement", "WASD" },
        { "Player", "Sprint", "<Keyboard>/leftShift" },
        { "Player", "KeyRotate", "<Keyboard>/q" },
        { "Player", "KeyRotate", "<Keyboard>/e" },
        { "Explosion", "MousePosition", "<Mouse>/position" },
        { "Dialogue", "MousePosition", "<Mouse>/position" },
        { "Dialogue", "ContinueDialogue", "<Mouse>/leftButton" },
        { "Menu", "Skip", "<Keyboard>/space" },
        { "Menu", "Skip", "<Keyboard>/escape" },
    };

    /// <summary>Adds the action with its bindings to the input's map and sends every phase to the handler.</summary>
    public static void Wire(PlayerInput input, string map, string action, Action<InputAction.CallbackContext> handler)
    {
        InputActionMap actionMap = input.actionMaps.Find(m => m.name == map);
        if (actionMap == null)
        {
            actionMap = new InputActionMap(map);
            input.actionMaps.Add(actionMap);
        }
        InputAction inputAction = actionMap.AddAction(action);
        for (int i = 0; i < Table.GetLength(0); i++)
        {
            if (Table[i, 0] != map || Table[i, 1] != action)
            {
                continue;
            }
            if (Table[i, 2] == "WASD")
            {
                inputAction.AddCompositeBinding("2DVector")
                    .With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
                    .With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
            }
            else
            {
                inputAction.AddBinding(Table[i, 2]);
            }
        }
        inputAction.started += handler;
        inputAction.performed += handler;
        inputAction.canceled += handler;
    }
}

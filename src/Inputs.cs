using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Binds every InputsEnum name to a key; scripts read Actions by that name.
/// </summary>
public class Inputs
{
    public static Dictionary<string, Keys> Actions = new();

    /// <summary>
    /// D minus A on x, W minus S on y.
    /// </summary>
    public static Vector2 WASD => new(Axis(InputsEnum.D, InputsEnum.A), Axis(InputsEnum.W, InputsEnum.S));
    /// <summary>
    /// The mouse motion of this frame.
    /// </summary>
    public static Vector2 Mouse => new(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));

    private static readonly Dictionary<InputsEnum, KeyCode> defaults = new()
    {
        [InputsEnum.Shift] = KeyCode.LeftShift,
        [InputsEnum.Jump] = KeyCode.Space,
        [InputsEnum.Act0] = KeyCode.Mouse0,
        [InputsEnum.Act1] = KeyCode.Mouse1,
        [InputsEnum.Back] = KeyCode.Escape,
        [InputsEnum.Reset] = KeyCode.R,
    };

    /// <summary>
    /// The rest take the key of their own name, or none.
    /// </summary>
    public static void InitSettings()
    {
        foreach (InputsEnum action in System.Enum.GetValues(typeof(InputsEnum)))
        {
            if (!defaults.TryGetValue(action, out var key))
            {
                System.Enum.TryParse(action.ToString(), out key);
            }
            Actions[action.ToString()] = new Keys { key = key };
        }
    }

    private static float Axis(InputsEnum plus, InputsEnum minus)
    {
        return (Actions[plus.ToString()].pressed ? 1 : 0) - (Actions[minus.ToString()].pressed ? 1 : 0);
    }

    public class Keys
    {
        public KeyCode key;
        public bool pressed => Input.GetKey(key);
        public bool pressedDown => Input.GetKeyDown(key);
    }
}

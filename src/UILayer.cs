/*
 * Keeps a stack of open UI layers on the static instance: each layer adds itself when enabled and
 * removes the last entry when disabled, so layers must close in reverse order of opening.
 * NavigateLayers closes the top layer on Back or Escape, then skips input for the next four calls
 * while ignorInput counts down.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILayer : MonoBehaviour
{
    public static UILayer instance;

    [Header("Debug")]
    public List<UILayer> layers;
    public int ignorInput;
    public bool ignorNavigation;
    [SerializeField] protected bool keep;

    private void OnEnable()
    {
        instance.layers.Add(this);
    }
    private void OnDisable()
    {
        instance.layers.RemoveAt(instance.layers.Count - 1);
    }

    public static void NavigateLayers()
    {
        if (instance.ignorNavigation) return;

        if (instance.ignorInput == 0)
        {
            Debug.Log("1");
            if (Inputs.Actions[InputsEnum.Back.ToString()].pressedDown || Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log("2");
                if (instance.layers.Count > 0)
                {
                    instance.layers[instance.layers.Count - 1].Navigate();
                    instance.ignorInput = 4;
                }
            }
        }
        else instance.ignorInput -= 1;
    }
    public virtual void Navigate()
    {
        // Deactivating fires OnDisable, which pops this layer from the stack.
        gameObject.SetActive(false);
        Stats.de_soundUI.Invoke();
    }
}

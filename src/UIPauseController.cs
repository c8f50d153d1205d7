/*
 * Pause panel that resumes the game when it is closed through Back, and also from its Resume
 * button, but only while the input cooldown is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPauseController : UILayer
{
    public static UIPauseController instance;
    [SerializeField] protected UISettingsController settings_P;

    public override void Navigate()
    {
        base.Navigate();

        StatsMain.de_Resume?.Invoke();
    }

    public void Resume()
    {
        if (UILayer.instance.ignorInput == 0)
        {
            StatsMain.de_Resume?.Invoke();
        }
    }
}

/*
 * Starts a sponsored video on click. While enabled, it also rewrites its label with the reward
 * amount and the current dragon's type whenever any screen is shown.
 */
using Dragons.Definitions;
using UnityEngine;

public class ButtonWatchVideo : MonoBehaviour
{
    float multiplier = 3600;
    public UILabel labelDescription;
    void OnEnable()
    {       
        EventManager.ui_ShowUIEvent +=SetLabel;
    }

    void OnDisable()
    {
        EventManager.ui_ShowUIEvent -= SetLabel;
    }
    void OnClick()
    {
        EventManager.ui_ShowVideo(false);
    }

    /// <summary>
    /// Runs on every show event whatever the screen, so the text reflects the reward and the dragon
    /// at that moment.
    /// </summary>
    void SetLabel(UIScreens screen, bool show, bool hideothers)
    {
        if (labelDescription != null)
        {
            labelDescription.text = "Earn " + UIManager.FormatLargeNumber(Helper.GetRewardAmount(), true) + " " + DataManager.player.ReturnGamePlayDragon(DataManager.player.CurrentDragon).DType + " Gems by watching a sponsored video!";
        }
    }

 
}

/*
 * Deactivates this screen's GameObject whenever a show-UI or quick-show-UI event names any other
 * screen, whatever its show flags, so only one such modal stays open; the handlers are bound only
 * while the object is enabled.
 */
using UnityEngine;
using Dragons.Definitions;

public class SingleModal : MonoBehaviour
{
    public UIScreens screenType;

    void OnEnable()
    {
        EventManager.ui_ShowQuickUIEvent += Hide;
        EventManager.ui_ShowUIEvent += Hide;
    }

    void OnDisable()
    {
        EventManager.ui_ShowQuickUIEvent -= Hide;
        EventManager.ui_ShowUIEvent -= Hide;
    }

    void Hide(UIScreens screen, bool show, bool closeOthers)
    {
        if (screen != screenType)
        {
            gameObject.SetActive(false);
        }
    }

}

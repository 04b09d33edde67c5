/*
 * Routes menu button clicks to screen changes: each button has a menu type, and OnClick turns that
 * type into camera moves, screen shows and toggles sent through EventManager. The static
 * currentType is shared by every instance, so clicking the button of the menu already open becomes
 * CloseWindows, which makes each button a toggle. After a screen is shown, setUIStatus hides every
 * other menu screen using a six-slot 0/1 mask and sets uiMenuManager.IsUp when any slot is 1. At
 * the end the player can swipe only while no menu is up. Reset opens a confirm modal instead and
 * waits for ResetResponse.
 */
using UnityEngine;
using System.Collections.Generic;
using Dragons.Definitions;

public class MenuButtonClick : MonoBehaviour {

	/// <summary>
	/// ui_Toggle receives the lower-cased name of the chosen type, so BuySpecial is sent as
	/// "buyspecial".
	/// </summary>
	public enum menuType
	{
		Reset			=	0,
		Buy				=	1,
		BuySpecial		=	2,
		Leaderboard		=	3,
		Options			=	4,
		CloseWindows	=	5,
		CloseAll		=	6,
        HideAd          =   7,
        AllDragons      =   8,
        Invite = 9,
    };

	/// <summary>
	/// The menu this button opens, set per instance.
	/// </summary>
	public MenuButtonClick.menuType mType;
	/// <summary>
	/// The menu most recently opened by any button, shared by all instances; it is CloseWindows
	/// when none is open.
	/// </summary>
	public static MenuButtonClick.menuType currentType = MenuButtonClick.menuType.CloseWindows;
	private static MenuButtonClick.menuType lastType = MenuButtonClick.menuType.CloseWindows;

    private static List<int> MenuStatus = new List<int>(new int[] { 0,0,0,0,0,0 });
    private UIScreens[] screens;

	void Start() {
	    screens = new UIScreens[] { UIScreens.ShopUpgrade, UIScreens.ShopSpecial, UIScreens.Options,UIScreens.Leaderboard,UIScreens.AllDragons };

	}

	void Update(){
		
	}

    int setpos(UIScreens s) {
        Debug.Log("[[[[ " + uiMenuManager.CurrentScreen + " ]]]]");
        for (int i = 0; i < screens.Length;i++ ) {
            if (screens[i] != s && screens[i] == uiMenuManager.CurrentScreen)
            {
                EventManager.SetCamera(screens[i]);
            }
        }
        return -1;
    }
    
	/// <summary>
	/// Lets other scripts run the same handling as a real click.
	/// </summary>
	public void remoteClick()
	{
		OnClick();
	}
                
    void OnClick() {
        // A disabled component ignores clicks, including those that come through remoteClick.
        if (!this.enabled) return;

		MenuButtonClick.menuType menuClick = this.mType;
		
		// Clicking the open menu's button again closes it: Options clicked while currentType is
		// Options becomes CloseWindows.
		if (menuClick == MenuButtonClick.currentType)  menuClick = MenuButtonClick.menuType.CloseWindows;


        int pos = 0;
        List<int> menuStatus;
		switch (menuClick)
        {
			#region choose screen to load
				// Each screen case moves the camera, shows its screen, and passes a mask with a
				// single 1 for that screen, so setUIStatus hides the rest and sets IsUp. Slot
				// order is 0 AllDragons, 1 Leaderboard, 2 ShopSpecial, 3 ShopUpgrade, 4 Options, 5
				// Invite.
				case MenuButtonClick.menuType.Buy:
				EventManager.SetCamera(UIScreens.ShopUpgrade);
            	EventManager.ui_ShowHideUIScreen(UIScreens.ShopUpgrade,true,false);
				EventManager.ui_Toggle(menuClick.ToString().ToLower());
				currentType          =   menuClick;
                menuStatus = new List<int>(new int[] { 0, 0, 0, 1, 0,0 });
                setUIStatus(menuStatus);
				break;
				
				case MenuButtonClick.menuType.BuySpecial:
				EventManager.SetCamera(UIScreens.ShopSpecial);
            	EventManager.ui_ShowHideUIScreen(UIScreens.ShopSpecial,true,false);
				EventManager.ui_Toggle(menuClick.ToString().ToLower());
                menuStatus = new List<int>(new int[] { 0, 0, 1, 0, 0,0 });
                setUIStatus(menuStatus);
				currentType			=	menuClick;
				break;
				
				case MenuButtonClick.menuType.Options:
				EventManager.SetCamera(UIScreens.Options);
            	EventManager.ui_ShowHideUIScreen(UIScreens.Options,true,false);
				EventManager.ui_Toggle(menuClick.ToString().ToLower());
                menuStatus = new List<int>(new int[] { 0, 0, 0, 0, 1, 0 });
                setUIStatus(menuStatus);
				currentType			=	menuClick;
				break;
				
				case MenuButtonClick.menuType.Leaderboard:
				EventManager.SetCamera(UIScreens.Leaderboard);
            	EventManager.ui_ShowHideUIScreen(UIScreens.Leaderboard,true,false);
				EventManager.ui_Toggle(menuClick.ToString().ToLower());
                menuStatus = new List<int>(new int[] { 0, 1, 0, 0, 0, 0 });
                setUIStatus(menuStatus);
				currentType			=	menuClick;
				break;

			case MenuButtonClick.menuType.Invite:
				EventManager.SetCamera(UIScreens.Invite);
				EventManager.ui_ShowHideUIScreen(UIScreens.Invite,true,false);
				EventManager.ui_Toggle(menuClick.ToString().ToLower());
				menuStatus = new List<int>(new int[] { 0, 0, 0, 0, 0, 1 });
				setUIStatus(menuStatus);
				currentType			=	menuClick;
				break;
				
				// Closes every screen through EventManager. currentType goes back to CloseWindows
				// rather than CloseAll, so the next click on any menu button opens its menu.
				case MenuButtonClick.menuType.CloseAll:
				EventManager.ui_CloseAllScreens();
				EventManager.ui_Toggle(menuClick.ToString().ToLower());
                menuStatus = new List<int>(new int[] { 0, 0, 0, 0, 0, 0 });
                setUIStatus(menuStatus);
				currentType			=	MenuButtonClick.menuType.CloseWindows;
				// This must be cleared here because setUIStatus only ever sets IsUp to true and
				// never back to false.
				uiMenuManager.IsUp		=	false;
				break;
				
				// Only hides the menu screens through the mask; unlike CloseAll, it does not call
				// ui_CloseAllScreens.
				case MenuButtonClick.menuType.CloseWindows:
				EventManager.ui_Toggle(menuClick.ToString().ToLower());
                menuStatus = new List<int>(new int[] { 0, 0, 0, 0, 0,0 });
                setUIStatus(menuStatus);
				currentType			=	MenuButtonClick.menuType.CloseWindows;
				uiMenuManager.IsUp		=	false;
				break;

				case MenuButtonClick.menuType.Reset:
				// Subscribes before the modal is shown; ResetResponse unsubscribes itself on the
				// first answer. currentType is left unchanged in this case.
				EventManager.ui_ModalClickedEvent += ResetResponse;
				EventManager.ui_ShowHideSingleUIScreen(UIScreens.ModalConfirm,true,false);
				EventManager.SetModalConfirmMessage("Are you sure you want to reset ALL data?",string.Empty);
				break;
				
				// Leaves currentType, IsUp and the open screens as they are.
				case MenuButtonClick.menuType.HideAd:
				EventManager.ui_HideAds();
				break;
            case MenuButtonClick.menuType.AllDragons:
				EventManager.SetCamera(UIScreens.AllDragons);
				EventManager.ui_ShowHideUIScreen(UIScreens.AllDragons,true,false);
				EventManager.ui_Toggle(menuClick.ToString().ToLower());
				menuStatus = new List<int>(new int[] { 1, 0, 0, 0, 0, 0 });
                setUIStatus(menuStatus);
				currentType			=	menuClick;
				break;
			#endregion
        }

        // Swiping is allowed only while no menu is up; the player may not exist yet, so the call
        // is skipped when it is null.
        if (DataManager.player != null) DataManager.player.SetSwipe(!uiMenuManager.IsUp);

    }

    /// <summary>
    /// Walks the six-slot mask: each 0 hides its screen and each 1 sets IsUp to true. Because IsUp
    /// is never set to false here, callers that close menus clear it themselves. An index above 5
    /// would hide ShopUpgrade, the default.
    /// </summary>
    private void setUIStatus(List<int> indexes)
    {
        for (int i = 0; i < indexes.Count; i++)
        {
            if (indexes[i] == 0)
            {
                UIScreens scr = UIScreens.ShopUpgrade;
                switch (i)
                {
                    case 0:
                        scr = UIScreens.AllDragons;
                        break;
                    case 1:
                        scr = UIScreens.Leaderboard;
                        break;
                    case 2:
                        scr = UIScreens.ShopSpecial;
                        break;
                    case 3:
                        scr = UIScreens.ShopUpgrade;
                        break;
                    case 4:
                        scr = UIScreens.Options;
                        break;
                    case 5:
                        scr = UIScreens.Invite;
                        break;
                }
                EventManager.ui_ShowHideUIScreen(scr, false, false);
            }
            else
            {
                uiMenuManager.IsUp = true;
            }
        }
    }

	/// <summary>
	/// Handles the confirm modal opened by the Reset case. It unsubscribes first so an answer is
	/// handled only once. On OKAY it wipes the data and hides all menu screens; any other answer
	/// does nothing further.
	/// </summary>
	void ResetResponse(ModalClickType type)
	{
		EventManager.ui_ModalClickedEvent -= ResetResponse;
		if (type == ModalClickType.OKAY)
		{
			DataManager.ResetData();
            List<int> menuStatus = new List<int>(new int[] { 0, 0, 0, 0, 0,0 });
            setUIStatus(menuStatus);
			currentType			=	MenuButtonClick.menuType.CloseWindows;
			uiMenuManager.IsUp		=	false;
		}
	}
}

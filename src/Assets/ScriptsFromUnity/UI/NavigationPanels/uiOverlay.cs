/*
 * Tags a panel with the screen it shows and whether it darkens.
 */
using UnityEngine;
using Dragons.Definitions;

public class uiOverlay : MonoBehaviour {
	public UIScreens UIPanelToUse;
	public bool Darken = false;
}

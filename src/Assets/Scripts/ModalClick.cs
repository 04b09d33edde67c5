/*
 * A modal button that reports its Type through EventManager and then closes the way its base class
 * does.
 */
using UnityEngine;

public class ModalClick : ButtonSimpleClose {
	
	public ModalClickType Type = ModalClickType.OKAY;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnClick () {
		EventManager.ModalClicked(Type);
		base.OnClick();
	}
}

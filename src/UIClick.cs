using UnityEngine;

/// <summary>
/// Set while a UI element is pressed, so game input can ignore that touch. On a button it sets
/// and clears the flag from NGUI's OnPress.
/// </summary>
public class UIClick : MonoBehaviour {
	public static bool clicked;

	public static void click(){
		clicked = true;
	}

	public static void unclick(){
		clicked = false;
	}

	void OnPress(bool pressed){
		if(pressed) click(); else unclick();
	}
}

/// <summary>
/// Set while a UI element is pressed, so game input can ignore that touch.
/// </summary>
public class UIClick {
	public static bool clicked;

	public static void click(){
		clicked = true;
	}

	public static void unclick(){
		clicked = false;
	}
}

using UnityEngine;

/// <summary>
/// A menu button: a click sends its item, flagged as a double click when the same item was
/// clicked within doubleClickTime before.
/// </summary>
public class UIMenuItem : MonoBehaviour {
	public delegate void pressMenuItem(string _item, bool _doubleClick);
	public static pressMenuItem onPressMenuItem;

	public string item;

	const float doubleClickTime = 0.5f;
	static string lastItem;
	static float lastTime;

	void OnClick(){
		bool _doubleClick = item == lastItem && Time.time - lastTime < doubleClickTime;
		lastItem = item;
		lastTime = Time.time;
		if(onPressMenuItem != null){
			onPressMenuItem(item, _doubleClick);
		}
	}
}

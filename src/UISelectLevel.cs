using UnityEngine;

/// <summary>
/// A level button: a click tells every listener which level was chosen.
/// </summary>
public class UISelectLevel : MonoBehaviour {
	public delegate void selectLevel(int _level);
	public static selectLevel onSelectLevel;

	public int level;

	void OnClick(){
		if(onSelectLevel != null){
			onSelectLevel(level);
		}
	}
}

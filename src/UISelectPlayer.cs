using UnityEngine;

/// <summary>
/// A player button: a click tells every listener which player was chosen.
/// </summary>
public class UISelectPlayer : MonoBehaviour {
	public delegate void selectPlayer(int _player);
	public static selectPlayer onSelectPlayer;

	public int player;

	void OnClick(){
		if(onSelectPlayer != null){
			onSelectPlayer(player);
		}
	}
}

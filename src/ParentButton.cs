/*
 * Forwards this button's click, with its number, to the parent manager.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParentButton : MonoBehaviour {

	public ParentManager parentManager;
	public int myNumber;
	
	void OnClick(){
		print("test");
		parentManager.OnPressBTN(myNumber);
	}
}

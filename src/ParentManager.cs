/*
 * Steps a page index with the left (0) and right buttons and eases this object to x = -index*1280,
 * hiding whichever button would leave pages 0 to 2.
 */
using UnityEngine;

public class ParentManager : MonoBehaviour {
	int state = 0;
	public GameObject leftBTN;
	public GameObject rightBTN;
	
	void Awake () {
		SetButtons();
	}

	public void OnPressBTN(int _btn){
		if(_btn == 0){
			state--;
		}else{
			state ++;
		}
		iTween.MoveTo(gameObject,iTween.Hash("x",-state*1280f,"easeType",iTween.EaseType.easeInOutQuad,"time",1f,"islocal",true));
		SetButtons();
	}

	void SetButtons(){
		if(state == 0){
			leftBTN.SetActive(false);
			rightBTN.SetActive(true);
		}else if(state == 2){
			leftBTN.SetActive(true);
			rightBTN.SetActive(false);

		}else{
			leftBTN.SetActive(true);
			rightBTN.SetActive(true);
		}
	}
}

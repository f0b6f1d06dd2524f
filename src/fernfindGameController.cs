/*
 * Runs a find-the-object game: a level picked through UISelectLevel.onSelectLevel starts Build,
 * which shuffles spawn points, target sprites and pop-up delays, fills the spawn points and draws
 * the current target's chalk sprite on the school board. Each click reported through
 * fernfindObject.onClickObject is compared with objects[round], and a match advances round and
 * removes objects or respawns a reshuffled set. When round reaches objectsPerLevel[level] the win
 * layer appears and the scene reloads. Level 0 shows every target at once, while any other level
 * shows one target among distractors.
 */
using UnityEngine;
using System.Collections;

public class fernfindGameController : MonoBehaviour {

	public SpriteRenderer[] spawnPoints;
	public Sprite[] objects;
	public Sprite[] objectsChalk;
	/// <summary>
	/// Pop-up delays in seconds, reshuffled and indexed by spawn slot, so objectsPerLevel values
	/// must not exceed these seven entries or the number of spawn points.
	/// </summary>
	private float[] popupOrder = new float[7] {0.1f,0.2f,0.3f,0.4f,0.5f,0.6f,0.7f};
	bool changingObjects;
	int level;
	int round;
	public int[] objectsPerLevel;

	public GameObject winParticle;
	public SpriteRenderer schoolBoard;
	public GameObject chalk;
	public GameObject winLayer;

	public SpriteAnimation Woezel;
	public SpriteAnimation Pip;
	public UILabel scoreLabel;
	public UILabel winScoreLabel;

	// Use this for initialization
	void Start () {
		for(int i = 0;i<spawnPoints.Length;i++){
			spawnPoints[i].sprite = null;
		}
		fernfindObject.onClickObject += objectClicked;
		UISelectLevel.onSelectLevel += startLevel;
		UIMenuItem.onPressMenuItem += onSelectLevel;
	}

	/// <summary>
	/// The handlers sit on static delegates, so they are removed here; reset reloads the scene, and
	/// without this the destroyed controller would stay subscribed.
	/// </summary>
	void OnDestroy(){
		UISelectLevel.onSelectLevel -= startLevel;
		UIMenuItem.onPressMenuItem -= onSelectLevel;
		fernfindObject.onClickObject -= objectClicked;
	}

	void onSelectLevel(string _item, bool _doubleClick){
		if(_item == "level"){
			winScoreLabel.text = "";
		}
	}

	void startLevel(int _level)
	{
		level = _level;
		if(level == 0)
		{
			changingObjects = false;
		}else{
			changingObjects = true;
		}
		StartCoroutine(Build());
	}



	IEnumerator Build(){
		winLayer.SetActive(false);
		winScoreLabel.text = "";
		round = 0;

		scoreLabel.text = round + "/" + objectsPerLevel[level];

		for(int i = 0;i<spawnPoints.Length;i++){
			spawnPoints[i].sprite = null;
			spawnPoints[i].gameObject.GetComponent<Collider>().enabled = false;
		}

		RandomizeSpawnPoints(spawnPoints);
		// Both sprite arrays get the same swaps, so objectsChalk[k] stays the chalk drawing of
		// objects[k].
		RandomizeObjects(objects,objectsChalk);
		RandomizePopUpOrder(popupOrder);
	

		StartCoroutine(changeBoard());

		if(!changingObjects)
		{
			// Slot i gets objects[i], one per frame, so the target for round r always sits in
			// spawnPoints[r]; objectClicked relies on this when it removes spawnPoints[round - 1].
			for(int i = 0;i<objectsPerLevel[level];i++){
				yield return new WaitForEndOfFrame();
				spawnPoints[i].sprite = objects [i];
				spawnPoints[i].gameObject.GetComponent<fernfindObject>().level = level;
				spawnPoints[i].gameObject.GetComponent<fernfindObject>().activate(popupOrder[i]);
				spawnPoints[i].gameObject.GetComponent<Collider>().enabled = true;
			}
		}else{
			StartCoroutine(spawnChanging(0.1f));
		}
	}

	IEnumerator spawnChanging(float startWait){
		yield return new WaitForSeconds(startWait);

		RandomizePopUpOrder(popupOrder);
		// Slot 0 holds the current target, and slots 1 onward take sprites from the end of the
		// shuffled array, e.g. with ten objects slot 1 gets objects[8] and slot 2 gets objects[7].
		spawnPoints[0].sprite = objects [round];
		spawnPoints[0].gameObject.GetComponent<fernfindObject>().level = level;
		spawnPoints[0].gameObject.GetComponent<fernfindObject>().activate(popupOrder[0]);
		spawnPoints[0].gameObject.GetComponent<Collider>().enabled = true;


		for(int i = 1;i<objectsPerLevel[level];i++){
			spawnPoints[i].gameObject.GetComponent<fernfindObject>().level = level;
			spawnPoints[i].sprite = objects [objects.Length - i - 1];
			print(popupOrder[i]);
			spawnPoints[i].gameObject.GetComponent<fernfindObject>().activate(popupOrder[i]);
			spawnPoints[i].gameObject.GetComponent<Collider>().enabled = true;
		}
	}

	/// <summary>
	/// Two-second sequence: the chalk appears at 0.5 s, the score updates and the board clears at 1
	/// s, and objectsChalk[round], the drawing of the next target, appears at 2 s.
	/// </summary>
	IEnumerator changeBoard(){
		print("chalk");
		yield return new WaitForSeconds(0.5f);
		chalk.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		scoreLabel.text = round + "/" + objectsPerLevel[level];
		schoolBoard.sprite = null;
		yield return new WaitForSeconds(1f);
		schoolBoard.sprite = objectsChalk[round];
		chalk.SetActive(false);
	}

	/// <summary>
	/// A wrong sprite leaves round unchanged and only replays the board sequence.
	/// </summary>
	void objectClicked(Sprite _sprite){
				if(_sprite == objects[round]){
					print ("GOEDZO");
					Woezel.playWithKey("woef", false, false, Random.Range(0f, 0.2f), false);
					Pip.playWithKey("woef", false, false, Random.Range(0f, 0.2f), false);
				round++;
				if(changingObjects){
					for(int j = 0;j<objectsPerLevel[level];j++){
						spawnPoints[j].gameObject.GetComponent<fernfindObject>().remove();
						spawnPoints[j].gameObject.GetComponent<Collider>().enabled = false;
					}
					spawnParticle(0);
					 if(round < objectsPerLevel[level]){
						RandomizeSpawnPoints(spawnPoints);
						 StartCoroutine(spawnChanging(2f));
					}
				}else{
					spawnPoints[round - 1].gameObject.GetComponent<fernfindObject>().remove();
					spawnPoints[round - 1].gameObject.GetComponent<Collider>().enabled = false;
					spawnParticle(round - 1);
				}
		 }

		// Fires once round reaches objectsPerLevel[level], e.g. on the third correct click when
		// that value is 3; changeBoard is not restarted then.
		if(round > objectsPerLevel[level] - 1){
			Invoke("SetWin", 1f);
			scoreLabel.text = "";

		}else{
			StartCoroutine(changeBoard());
		}
	}

	void SetWin(){
		winLayer.SetActive(true);
		winScoreLabel.text = objectsPerLevel[level].ToString();
		Invoke("reset",5f);
	}

	void reset(){
		Application.LoadLevel(Application.loadedLevel);
	}

	void spawnParticle(int particleSelectPosition){
		GameObject temp = Instantiate (winParticle,spawnPoints[particleSelectPosition].gameObject.transform.position,Quaternion.Euler(new Vector3(0,180,0)));
		temp.GetComponent<ParticleSystem>().startSize = 0.2f;
		temp.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
	}

	void RandomizeSpawnPoints(SpriteRenderer[] arr)
	{
		// r is drawn from 0 to i - 1, because Unity's integer Random.Range excludes its maximum,
		// so each element is swapped with an earlier one.
		for (int i = (arr.Length - 1); i > 0; i--) {
			int r = Random.Range(0, i);
			SpriteRenderer tmp = arr[i];
			arr[i] = arr[r];
			arr[r] = tmp;
		}
	}

	void RandomizeObjects(Sprite[] arr,Sprite[] arr2)
	{
		for (int i = (arr.Length - 1); i > 0; i--) {
			int r = Random.Range(0, i);
			Sprite tmp = arr[i];
			arr[i] = arr[r];
			arr[r] = tmp;

			Sprite tmp2 = arr2[i];
			arr2[i] = arr2[r];
			arr2[r] = tmp2;
		}
	}

	void RandomizePopUpOrder(float[] arr)
	{
		for (int i = (arr.Length - 1); i > 0; i--) {
			int r = Random.Range(0, i);
			float tmp = arr[i];
			arr[i] = arr[r];
			arr[r] = tmp;
		}
	}
}

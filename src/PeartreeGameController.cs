/*
 * Runs one round of a catching game. A level's counts of pears, gifts and spiders are shuffled
 * into a drop order, and one item is spawned every 2 s through chained Invoke calls until the
 * order is used up. Caught items report back through AddScore, which updates the score label, the
 * tree's pear sprites and the gift streak. The round ends once the score reaches the level's pear
 * count, or else when no item tagged ptItem remains. Face changes go out through the static
 * onChangeFace event: 0 on build, 1 on a catch, and 2 when a spider drops or steals.
 */
using UnityEngine;

public class PeartreeGameController : MonoBehaviour {

	public static changeFace onChangeFace;


	[System.Serializable]
	public class LevelData{
		public string key;
		public int pears;
		public int gifts;
		public int spiders;
	}

	public GameObject itemPrefab;

	public LevelData[] levelData;
	public int level;

	public PeartreeItem.ItemType[] dropOrder;

	private float prevX;
	public int dropCount;

	private bool playing;

	public int score;
	public GameObject flesje;
	private float pearjuiceCounter;

	public UILabel scoreText;

	public UIPanel pearJuice;

	public AudioClip pearJuiceSFX;
	private bool countDown;

	public GameObject winScreen;
	public GameObject winBanner;
	public SpriteRenderer winTaart;
	public Sprite[] winTaartSprites;

	public GameObject[] pears;
	public int pearCounter;

	public AudioClip[] positiveSFX;

	public ParticleSystem twinkel;

	public Transform playerTrans;

	/// <summary>
	/// Counts gifts caught this round; each gift adds this count to the score.
	/// </summary>
	private int cadeauReeks;

	public delegate void changeFace(int _face);

	public GameObject extraPear;
	// Use this for initialization
	void Start () {
		scoreText.text = " ";
		UISelectLevel.onSelectLevel += startLevel;
		UIMenuItem.onPressMenuItem += onSelectLevel;

		// Reloads the whole scene when the end banner finishes.
		pearTreeBanner.onEnded += reload;

	}

	void reload(){

		Application.LoadLevel(Application.loadedLevel);
	}

	void OnDestroy(){
		UISelectLevel.onSelectLevel -= startLevel;
		pearTreeBanner.onEnded -= reload;
		UIMenuItem.onPressMenuItem -= onSelectLevel;

	}

	void onSelectLevel(string _item, bool _doubleClick){
		// Selecting the level menu item mid-round cancels pending drops and clears every spawned
		// item.
		if(_item =="level" && playing){
			stop();
		}
	}

	void stop(){
		// Cancels the pending dropItem, reset and endscore invokes on this component.
		CancelInvoke();
		foreach(GameObject _item in GameObject.FindGameObjectsWithTag("ptItem")){
			Destroy(_item);
		}
		playing = false;
		scoreText.text = " ";
	}
	void startLevel(int _level){
		level = _level;

		Build();
	}
	void Build(){

		if(onChangeFace!=null){
			onChangeFace(0);
		}
		playing = true;
			for(int i=0;i<pears.Length;i++){
				pears[i].SetActive(false);
			}
			pearCounter = 0;
		prevX = 0;
		winScreen.SetActive(false);
		winBanner.SetActive(false);
		cadeauReeks = 0;

		score = 0;
		// The label shows score over the level's pear count, which is the target that ends the
		// round.
		scoreText.text = "0/"+levelData[level].pears;

		buildDropOrder();
		// Items are consumed from the end of dropOrder, so dropCount doubles as the next index.
		dropCount = dropOrder.Length;
		dropItem();
		playerTrans.gameObject.SetActive(true);

		if(level == 0){
			countDown = false;
			pearJuice.enabled = false;
		}else if(level == 1){
			countDown = true;
				pearJuice.enabled = true;
		

		}else{
			countDown = true;
			pearJuice.enabled = true;
		}



	}

	void dropItem(){
		if(dropCount > 0){
			dropCount--;
			float _x = Random.Range(-6f,6f);
			// The first drop of a round has prevX 0 and skips the spacing check. Later drops
			// reroll until they are at least 2 units from both the last drop and the player.
			// Example: prevX 3 and the player at 0 leave only about -6..-2 and 5..6.
			if(prevX!=0){
				while((_x < prevX+2f && _x > prevX-2f)||(_x <playerTrans.position.x+2f && _x > playerTrans.position.x-2f)){
					_x = Random.Range(-6f,6f);
				}
			}
			if(dropOrder[dropCount] == PeartreeItem.ItemType.Spider){
				if(onChangeFace!=null){
					onChangeFace(2);
				}
				print("previousX: "+prevX+" Player X: "+playerTrans.localPosition.x);
				// Spiders ignore the spacing and land midway between the player and the previous
				// drop.
				_x = (playerTrans.localPosition.x + prevX)/2;
			}
			GameObject _gameObject = Instantiate(itemPrefab, new Vector3(_x, 5, 0), Quaternion.Euler(Vector3.zero));
			prevX  = _x;
			_gameObject.transform.parent  = transform;
			_gameObject.GetComponent<PeartreeItem>().type = dropOrder[dropCount];
			_gameObject.GetComponent<PeartreeItem>().ps = this;
			// Chains the next drop. After the last one, reset is scheduled 5 s later.
			Invoke("dropItem", 2f);
		}else{
			Invoke("reset", 5f);
		}

	}


	void reset(){
		// Polls every 2 s until all items are gone, then shows the end screen.
		if(GameObject.FindGameObjectsWithTag("ptItem").Length!=0){
			Invoke("reset", 2f);
		}else{
			showEndScreen();
		}
			
	}

	void showEndScreen(){
		playing = false;
		winScreen.SetActive(true);
		winBanner.SetActive(true);
		winTaart.enabled = true;
		// The fraction of target pears scored picks the cake sprite. Example: 5 of 10 gives 0.5,
		// the middle sprite, and anything below 0.01 hides the cake.
		float _ratio = score*1f/(levelData[level].pears*1f);
		if(_ratio < 0.01f){
			winTaart.enabled = false;
		}else if(_ratio < 0.33f){
			winTaart.sprite = winTaartSprites[0];
		}else if(_ratio < 0.66f){
			winTaart.sprite = winTaartSprites[1];
		}else{
			winTaart.sprite = winTaartSprites[2];
		}
		playerTrans.gameObject.SetActive(false);

	}

	void buildDropOrder(){
		int _amount = levelData[level].pears+levelData[level].gifts+levelData[level].spiders;
		print(_amount);
		// A new array holds Spider, the first enum value, in every slot. dropOrderAdd fills random
		// Spider slots with pears and gifts, so exactly the spider count stays behind.
		dropOrder = new PeartreeItem.ItemType[_amount];

		dropOrderAdd(levelData[level].pears, PeartreeItem.ItemType.Pear);
		dropOrderAdd(levelData[level].gifts, PeartreeItem.ItemType.Gift);
	
	



		checkSpiders();

	}

	void checkSpiders(){
		// Breaks up adjacent spider pairs by swapping the first spider with a random non-spider
		// slot whose neighbours are not spiders either. Random.Range's exclusive upper bound keeps
		// the index in 2..Length-2, so both neighbours exist.
		for(int i=0;i<dropOrder.Length-1;i++){
			if(dropOrder[i] == PeartreeItem.ItemType.Spider && dropOrder[i+1] == PeartreeItem.ItemType.Spider){
				print("SWAP");
				int randomnr = Random.Range(2,dropOrder.Length-1);
				while(dropOrder[randomnr] == PeartreeItem.ItemType.Spider || dropOrder[randomnr+1] == PeartreeItem.ItemType.Spider || dropOrder[randomnr-1] == PeartreeItem.ItemType.Spider ){
					randomnr = Random.Range(2,dropOrder.Length-1);
				}
				PeartreeItem.ItemType _type = dropOrder[randomnr];
				dropOrder[randomnr] = dropOrder[i];
				dropOrder[i] = _type;
			}
		}
	}

	void dropOrderAdd(int amount, PeartreeItem.ItemType itemtype){
		for(int i=amount;i>0;i--){
			int _randomnr = Random.Range(0,dropOrder.Length);
			while(dropOrder[_randomnr] != PeartreeItem.ItemType.Spider){
				_randomnr = Random.Range(0,dropOrder.Length);
			}
			dropOrder[_randomnr] = itemtype;
		}
	}

	public void AddScore(int _type){
		// A theft keeps the scared face that steal set, with no positive sound.
		if(_type != -1){
		GetComponent<AudioSource>().PlayOneShot(positiveSFX[Random.Range(0,positiveSFX.Length)]);
		if(onChangeFace!=null){
			onChangeFace(1);
		}
		}
		// Type -1 is a theft; the others are the ItemType values cast by PeartreeItem.
		if(_type == -1){
			score--;
			scoreText.text = score.ToString()+"/"+levelData[level].pears;
		}
			// Each gift in a round is worth one more point than the last and spawns that many
			// extra pears. Example: the third gift adds 3 points and spawns pears with order 0.3,
			// 0.5 and 0.7.
			if(_type == (int)PeartreeItem.ItemType.Gift){
			cadeauReeks++;
			score = score+cadeauReeks;
			print("spawn "+cadeauReeks+" peertjes");
				for(int i=0;i<cadeauReeks;i++){
					GameObject _go = Instantiate(extraPear, new Vector3(playerTrans.localPosition.x+Random.Range(-1f,1f),playerTrans.localPosition.y+Random.Range(-0.5f,0.5f),playerTrans.localPosition.z), Quaternion.identity);
					_go.GetComponent<pearTreeExtraPear>().order = i*0.2f+0.3f;
					_go.GetComponent<pearTreeExtraPear>().ps = this;
				}
			scoreText.text = score.ToString()+"/"+levelData[level].pears;
			}
			if(_type == (int)PeartreeItem.ItemType.Pear){
			score++;
				
			scoreText.text = score.ToString()+"/"+levelData[level].pears;
				// The tree shows up to four pears. The catch after the fourth collapses them all
				// and restarts the count instead of showing one.
				if(pearCounter > 3){
					pearCounter = 0;
					for(int i=0;i<pears.Length;i++){
						pears[i].GetComponent<pearTreeCollapsePears>().collapse();
					}
				}else{
					pears[pearCounter].SetActive(true);
					pearCounter++;
				}
			}
		// This can fire on several catches before the 1 s delay runs out; endscore's CancelInvoke
		// drops any still pending.
		if(score>=levelData[level].pears){
			print("end game ivm gifts");
			Invoke("endscore",1f);
		}

	
	}

	void endscore(){
		foreach(GameObject _item in GameObject.FindGameObjectsWithTag("ptItem")){
			Destroy(_item);
		}
		CancelInvoke();
		showEndScreen();

	}

	public void steal(){

		if(onChangeFace!=null){
			onChangeFace(2); //ATTACK
		}
		// Only called by a spider when pearCounter is above 0; hides the most recently shown pear.
		pearCounter--;
		pears[pearCounter].SetActive(false);

	}
}

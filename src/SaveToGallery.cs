/*
 * Takes a screenshot when clicked. It shows a flash, swaps the extra items in and the others out,
 * and saves a centred 3:4 strip of the screen as a PNG in persistent storage. Then it restores the
 * scene and shows the capture as a preview.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SaveToGallery : MonoBehaviour {
	public UILabel DebugTekst;
	public GameObject flash;
	public GameObject extraItems;
	public GameObject[] disableAll;
	public UITexture previewUI;
	Texture2D previewTexture;

	void Start () {
		// Width is three quarters of the screen height, so a screen 1920 high gives 1440 wide.
		previewTexture = new Texture2D(Mathf.RoundToInt(Screen.height *0.75f),Screen.height,TextureFormat.RGB24,false);
	}

	void Update () {

	}
	void OnMouseDown() {
		StartCoroutine(saveScreenshotToSDCard());
	}
	void OnClick() {
		StartCoroutine(saveScreenshotToSDCard());
	}
	IEnumerator saveScreenshotToSDCard() {
		
		yield return new WaitForEndOfFrame();
		flash.SetActive(true);
		yield return new WaitForSeconds(0.15f);
		yield return new WaitForEndOfFrame();
		flash.SetActive(false);

		extraItems.SetActive(true);
		for(int i=0;i<disableAll.Length;i++){
			disableAll[i].SetActive(false);
		}
		// Pixels can only be read once the frame has finished rendering, hence this end-of-frame
		// wait.
		yield return new WaitForEndOfFrame();

		previewTexture.ReadPixels(new Rect(Screen.width/2 -previewTexture.width/2,0,previewTexture.width,previewTexture.height),0,0);
		previewTexture.Apply();
		var bytes = previewTexture.EncodeToPNG();

		System.DateTime epochStart = new System.DateTime(2010, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		// Counts tenths of a second since a fixed UTC start, giving each capture a distinct file
		// name.
		long timestamp = (long) ((System.DateTime.UtcNow - epochStart).TotalSeconds*10);
		print(timestamp);

		Debug.Log(System.IO.Path.Combine(Application.persistentDataPath, "ValteBex_"+timestamp.ToString()+".png"));
		System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, "ValteBex_"+timestamp.ToString()+".png"), bytes);
		
		extraItems.SetActive(false);
		previewUI.mainTexture = previewTexture;
		for(int i=0;i<disableAll.Length;i++){
			disableAll[i].SetActive(true);
		}
	}
}

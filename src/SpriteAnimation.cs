using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named run of sprites and its frame rate.
/// </summary>
[System.Serializable]
public class SpriteAnimationClip {
	public string key;
	public Sprite[] frames;
	public float fps = 12f;
}

/// <summary>
/// Frame animation of a SpriteRenderer, the clip picked by key.
/// </summary>
public class SpriteAnimation : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	public List<SpriteAnimationClip> animations = new List<SpriteAnimationClip>();
	/// <summary>
	/// Frames per second used instead of the clip's own when played with useSpriteSpeed.
	/// </summary>
	public float spriteSpeed;
	public bool playing;
	public bool reverse;

	SpriteAnimationClip clip;
	bool loop;
	bool useSpriteSpeed;
	float delay;
	float frameTime;
	int frame;

	public void playWithKey(string key, bool loop){
		playWithKey(key, loop, false, 0f, false);
	}

	public void playWithKey(string key, bool loop, bool reverse, float delay, bool useSpriteSpeed = false){
		clip = animations.Find(c => c.key == key);
		if(clip == null){
			Debug.LogWarning("SpriteAnimation: no clip named " + key + " on " + name);
			playing = false;
			return;
		}
		this.loop = loop;
		this.reverse = reverse;
		this.delay = delay;
		this.useSpriteSpeed = useSpriteSpeed;
		frameTime = 0f;
		frame = reverse ? clip.frames.Length - 1 : 0;
		playing = true;
		if(delay <= 0f){
			show();
		}
	}

	/// <summary>
	/// Switches direction; the current frame stays.
	/// </summary>
	public void playReverse(bool _reverse){
		reverse = _reverse;
	}

	public void Stop(){
		playing = false;
	}

	void Update(){
		if(!playing){
			return;
		}
		if(delay > 0f){
			delay -= Time.deltaTime;
			if(delay <= 0f){
				show();
			}
			return;
		}
		frameTime += Time.deltaTime * (useSpriteSpeed ? spriteSpeed : clip.fps);
		// Whole frames elapsed are stepped one by one, so a slow frame still wraps or ends right.
		while(frameTime >= 1f && playing){
			frameTime -= 1f;
			step();
		}
		show();
	}

	void step(){
		int last = clip.frames.Length - 1;
		frame += reverse ? -1 : 1;
		if(frame > last || frame < 0){
			if(loop){
				frame = reverse ? last : 0;
			}else{
				// A clip played once rests on its end: the last frame, or the first when reversed.
				frame = reverse ? 0 : last;
				playing = false;
			}
		}
	}

	void show(){
		// Looked up here too, as a caller's Awake may start a clip before this Awake would run.
		if(spriteRenderer == null){
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		spriteRenderer.sprite = clip.frames[frame];
	}
}

/*
 * Stores per-level progress in PlayerPrefs in response to game events from the score listener base
 * class: a played counter in Start, a completed counter on victory, and the current or best score
 * and rating. Each key is the prefix chosen by GetPrefix followed by the entry's suffix, so
 * entries with the same prefix and suffix write the same key. Score entries save either on each
 * increase event or when the game ends, and end-of-game saves can be delayed through Invoke. The
 * saved values are read from MZScoreManager.instance, which must exist whenever a save runs.
 */
using UnityEngine;

namespace Garralia.MazeGame.Game {

	public class MZSaveLevelData : MZGameScoreEventListener {

		/// <summary>
		/// Selects the key prefix: nothing, the loaded scene's name, or a maze name stored in
		/// PlayerPrefs under savedMazeKey.
		/// </summary>
		public enum PlayerPrefsPrefixType
		{
			None,
			SceneName,
			SavedMaze
		}

		[System.Serializable]
		public class SaveData
		{
			public bool save = true;
			public bool clearOnGameStart;
			public PlayerPrefsPrefixType playerPrefsPrefixType = PlayerPrefsPrefixType.None;
			public string playerPrefsSuffix = "_ppSuffix";
		}
		
		[System.Serializable]
		public class ScoreSaveData : SaveData
		{
			public enum ScoreSaveType 
			{
				SaveOnUpdated,
				SaveOnLevelComplete
			}
			
			/// <summary>
			/// Left unset, this is SaveOnUpdated, the enum's zero value.
			/// </summary>
			public ScoreSaveType saveType;
		}
		
		public SaveData levelPlayed;
		public SaveData levelCompleted;
		public ScoreSaveData levelScore;
		public ScoreSaveData levelRating;
		public ScoreSaveData levelHighscore;
		public ScoreSaveData levelHighscoreRating;
		public string savedMazeKey = "SavedMazeKey";
		/// <summary>
		/// Seconds to wait before saving at level end; zero or a negative value saves immediately.
		/// </summary>
		public float saveOnLevelCompleteDelay;

		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor; giving each entry
		/// a distinct suffix keeps their keys apart under the same prefix.
		/// </summary>
		void Reset()
		{
			// set suffixes
			levelPlayed.playerPrefsSuffix = "_played";
			levelCompleted.playerPrefsSuffix = "_completed";
			levelScore.playerPrefsSuffix = "_score";
			levelRating.playerPrefsSuffix = "_rating";
			levelHighscore.playerPrefsSuffix = "_highscore";
			levelHighscoreRating.playerPrefsSuffix = "_highscorerating";
		}

		void Start()
		{
			// Save level played status when the scene starts
			if (levelPlayed.save)
			{
				IncrementInt(levelPlayed.playerPrefsPrefixType, levelPlayed.playerPrefsSuffix);
			}
		}

		protected override void OnGameStart ()
		{
			// clear data that should be cleared on start
			ScoreSaveData[] dataArray = new ScoreSaveData[] {levelHighscore, levelHighscoreRating, levelScore, levelRating};
			
			for (int i = 0; i < dataArray.Length; i++)
			{
				if (dataArray[i].clearOnGameStart)
				{
					UpdateInt(dataArray[i].playerPrefsPrefixType, dataArray[i].playerPrefsSuffix, -1, false);
				}
			}
		}

		protected override void OnGameEnded (bool victorious)
		{
			// Save level completed status when the scene ends
			if (levelCompleted.save && victorious)
			{
				IncrementInt(levelCompleted.playerPrefsPrefixType, levelCompleted.playerPrefsSuffix);
			}

			// Save scores on level complete
			if (levelHighscore.saveType == ScoreSaveData.ScoreSaveType.SaveOnLevelComplete)
			{
				// Invoke finds the method by its name string, so renaming SaveHighScore or its
				// siblings breaks the delayed saves without a compile error.
				if(saveOnLevelCompleteDelay > 0.0f)
				{
					Invoke("SaveHighScore", saveOnLevelCompleteDelay);
				}
				else
				{
					SaveHighScore();
				}
			}
			if (levelHighscoreRating.saveType == ScoreSaveData.ScoreSaveType.SaveOnLevelComplete)
			{
				if(saveOnLevelCompleteDelay > 0.0f)
				{
					Invoke("SaveHighScoreRating", saveOnLevelCompleteDelay);
				}
				else
				{
					SaveHighScoreRating();
				}
			}
			if (levelScore.saveType == ScoreSaveData.ScoreSaveType.SaveOnLevelComplete)
			{
				if(saveOnLevelCompleteDelay > 0.0f)
				{
					Invoke("SaveLevelScore", saveOnLevelCompleteDelay);
				}
				else
				{
					SaveLevelScore();
				}
			}
			if (levelRating.saveType == ScoreSaveData.ScoreSaveType.SaveOnLevelComplete)
			{
				if(saveOnLevelCompleteDelay > 0.0f)
				{
					Invoke("SaveLevelRating", saveOnLevelCompleteDelay);
				}
				else
				{
					SaveLevelRating();
				}
			}
		}

		/// <summary>
		/// The score argument is unused; each save reads currentScore from MZScoreManager.
		/// </summary>
		protected override void OnScoreIncreased (int score)
		{
			if(levelHighscore.saveType == ScoreSaveData.ScoreSaveType.SaveOnUpdated)
			{
				SaveHighScore();
			}
			if(levelScore.saveType == ScoreSaveData.ScoreSaveType.SaveOnUpdated)
			{
				SaveLevelScore();
			}
		}

		/// <summary>
		/// The argument is unused; each save reads currentRating from MZScoreManager.
		/// </summary>
		protected override void OnRatingIncreased (int score)
		{
			if(levelHighscoreRating.saveType == ScoreSaveData.ScoreSaveType.SaveOnUpdated)
			{
				SaveHighScoreRating();
			}
			if(levelRating.saveType == ScoreSaveData.ScoreSaveType.SaveOnUpdated)
			{
				SaveLevelRating();
			}
		}

		void SaveLevelScore()
		{
			if(levelScore.save)
			{
				UpdateInt(levelScore.playerPrefsPrefixType, levelScore.playerPrefsSuffix, MZScoreManager.instance.currentScore, false);
			}
		}
		
		void SaveLevelRating()
		{
			// Rating saves are skipped while the score manager has ratings turned off.
			if(levelRating.save && MZScoreManager.instance.scoreRating.useRatings)
			{
				UpdateInt(levelRating.playerPrefsPrefixType, levelRating.playerPrefsSuffix, MZScoreManager.instance.currentRating, false);
			}
		}

		void SaveHighScore()
		{
			if(levelHighscore.save)
			{
				UpdateInt(levelHighscore.playerPrefsPrefixType, levelHighscore.playerPrefsSuffix, MZScoreManager.instance.currentScore, true);
			}
		}
		
		void SaveHighScoreRating()
		{
			if(levelHighscoreRating.save && MZScoreManager.instance.scoreRating.useRatings)
			{
				UpdateInt(levelHighscoreRating.playerPrefsPrefixType, levelHighscoreRating.playerPrefsSuffix, MZScoreManager.instance.currentRating, true);
			}
		}
		
		/// <summary>
		/// A missing key reads as 0, so the first call stores 1. Each call logs the key and writes
		/// PlayerPrefs out.
		/// </summary>
		void IncrementInt(PlayerPrefsPrefixType prefixType, string suffix)
		{
			string key = GetPrefix(prefixType) + suffix;
			Debug.Log(key);
			int val = PlayerPrefs.GetInt(key, 0);
			val += 1;
			PlayerPrefs.SetInt(key, val);
			PlayerPrefs.Save();
		}

		void UpdateInt(PlayerPrefsPrefixType prefixType, string suffix, int amount, bool onlyIfHigher)
		{
			string key = GetPrefix(prefixType) + suffix;
			int val = PlayerPrefs.GetInt(key, -1);
			bool save = true;
			// Only a strictly greater stored value blocks the write. With 120 stored, an amount of
			// 100 keeps 120, and an amount of 120 rewrites the key. A missing key reads as -1, so
			// any amount of -1 or more is written.
			if(onlyIfHigher && val > amount)
			{
				save = false;
			}
			if(save)
			{
				PlayerPrefs.SetInt(key, amount);
				PlayerPrefs.Save();
			}
		}

		string GetPrefix(PlayerPrefsPrefixType ppPrefixType)
		{
			string prefix = "";

			switch (ppPrefixType)
			{
				case PlayerPrefsPrefixType.None: 
					
					prefix = "";
					
					break;
				case PlayerPrefsPrefixType.SceneName: 
					
					// This gives the active scene's name, so keys differ from scene to scene.
					prefix = Application.loadedLevelName;
					
					break;
				case PlayerPrefsPrefixType.SavedMaze: 
					
					// If no saved maze name is stored, the prefix is empty, the same as None.
					prefix = PlayerPrefs.GetString(savedMazeKey, "");
					
					break;
			}

			return prefix;
		}
	}
}

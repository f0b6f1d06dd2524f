/*
 * Runs a countdown that removes time every frame, every N frames or every N seconds, and raises
 * signal senders and static events when it starts, ticks and stops. A tick can also feed score or
 * rating into MZScoreManager from the share of time left, and fires one-off signals as that share
 * drops below set percentages. Game callbacks start, pause and resume the timer and take a final
 * score reading at game end. When time runs out the timer stops and, with endGameOnTimerStopped
 * set, ends the game as a loss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Garralia.MazeGame.Editor;
using Garralia.MazeGame.Serialization;

namespace Garralia.MazeGame.Game
{
    public class MZTimeController : MZGameEventListener, IMZSerializable
    {
        [Serializable]
        public class Timer
        {
            public enum UpdateType
            {
                EveryFrame,
                EveryNFrames,
                EveryNSeconds
            }

            [Serializable]
            public class Update
            {
                public UpdateType type;

                public int intervalFrames;
                public float intervalSeconds;

                /// <summary>
                /// These are properties rather than fields, so Unity does not store them with the
                /// component. They are runtime counters that ResetTimer sets back to zero.
                /// </summary>
                public int currentFrame { get; set; }
                public float elapsedTime { get; set; }
            }

            public Update update;

            [MZSerializeFieldIfTrue("timer.saveTimeInSeconds")]
            public float timeInSeconds = 60f;

            public bool saveTimeInSeconds = true;

            /// <summary>
            /// Not clamped: IncreaseTime can push it above timeInSeconds, which gives percentages
            /// over 100, and DecreaseTime can leave it below zero.
            /// </summary>
            public float timeLeftInSeconds { get; set; }
        }

        [Serializable]
        public class Score
        {
            public enum ScoreType
            {
                AddScore,
                SetRating
            }

            [Serializable]
            public class AddScoreData
            {
                public bool save;

                [MZSerializeFieldIfTrue("score.addScoreData.save")]
                public int amount;

                public bool addScoreOnTimerUpdate;
            }

            [Serializable]
            public class SetRatingData
            {
                [Serializable]
                public class EvenlyData
                {
                    public bool save;

                    [MZSerializeFieldIfTrue("score.setRatingData.setEvenlyData.save")]
                    public int minimumRating;

                    [MZSerializeFieldIfTrue("score.setRatingData.setEvenlyData.save")]
                    public int maximumRating = 3;

                    public bool roundUp;
                }

                [Serializable]
                public class SetFixedData
                {
                    public bool save;

                    [MZSerializeFieldIfTrue("score.setRatingData.setFixedData.save")]
                    public float everyPercentage = 10f;

                    [MZSerializeFieldIfTrue("score.setRatingData.setFixedData.save")]
                    public bool add = true;
                }

                [Serializable]
                public class CustomData
                {
                    public bool save;

                    [MZSerializeFieldIfTrue("score.setRatingData.setCustomData.save")]
                    public float[] percentages;
                }

                public enum Type
                {
                    SetEvenly,
                    SetFixed,
                    SetCustom
                }

                public Type type;

                public int ratingRank;

                public EvenlyData setEvenlyData;
                public SetFixedData setFixedData;
                public CustomData setCustomData;
            }

            public bool enabled;

            public ScoreType type;

            /// <summary>
            /// When false, CheckScoreUpdate runs inside this class only from OnGameEnded.
            /// </summary>
            public bool updateScoreOnTimerUpdate;

            public AddScoreData addScoreData;
            public SetRatingData setRatingData;
        }

        public bool startTimerOnGameStart = true;

        public bool pauseOnGamePause = true;

        public bool endGameOnTimerStopped = true;

        public Timer timer;

        public Score score;

        [Serializable]
        public class SignalSenders
        {
            [Serializable]
            public class OnTimePercentage
            {
                public float percentage;
                public MZSignalSender signalSender;

                [HideInInspector]
                public bool fired;
            }

            public MZSignalSender timerStarted;
            public MZSignalSender timerStopped;
            public MZSignalSender timerUpdated;
            public OnTimePercentage[] onTimePercentages;
        }

        public SignalSenders signalSenders;

        /// <summary>
        /// Gates ResetTimer, StopTimer and the countdown in Update. paused is a separate switch
        /// that halts only Update.
        /// </summary>
        protected bool _timerStarted;

        public bool paused { get; set; }

        public static event Action<MZTimeController, float> TimerStarted;
        public static event Action<MZTimeController, float> TimerUpdated;
        public static event Action<MZTimeController, float> TimerStopped;

        public virtual void StartTimer()
        {
            // While the maze editor is enabled, the timer does not start.
            if (MZMazeEditor.EditorEnabled) return;
            // The flag must be set before ResetTimer, which returns early when the timer is not
            // started.
            _timerStarted = true;
            paused = false;
            ResetTimer();
            signalSenders.timerStarted.SendSignals(this);
            if (TimerStarted != null)
                TimerStarted(this, timer.timeLeftInSeconds);
        }

        public virtual void ResetTimer()
        {
            if (!_timerStarted) { return; }
            timer.timeLeftInSeconds = timer.timeInSeconds;
            timer.update.currentFrame = 0;
            timer.update.elapsedTime = 0f;
        }

        public virtual void StopTimer()
        {
            if (!_timerStarted) { return; }
            _timerStarted = false;
            paused = false;
            signalSenders.timerStopped.SendSignals(this);
            if (TimerStopped != null)
                TimerStopped(this, timer.timeLeftInSeconds);
            // Runs on any stop, including a direct StopTimer call, and always reports a loss.
            if (endGameOnTimerStopped && MZGameManager.instance)
                MZGameManager.instance.EndGame(false);
        }

        public void IncreaseTime(float amountInSeconds)
        {
            timer.timeLeftInSeconds += amountInSeconds;
        }

        public void DecreaseTime(float amountInSeconds)
        {
            timer.timeLeftInSeconds -= amountInSeconds;

            // A further decrease after the timer has stopped calls StopTimer, which returns at
            // once, so the stop events fire only on the first stop.
            if (timer.timeLeftInSeconds <= 0)
                StopTimer();
        }

        protected virtual void Update()
        {
            if (_timerStarted && !paused)
            {
                switch (timer.update.type)
                {
                    case Timer.UpdateType.EveryFrame:
                        DecreaseTime(Time.deltaTime);
                        FireTimerUpdate();
                        break;
                    case Timer.UpdateType.EveryNFrames:
                        // A tick comes every intervalFrames + 1 frames, e.g. every 4th frame for
                        // 3, and subtracts the time of all the frames since the last tick.
                        timer.update.elapsedTime += Time.deltaTime;
                        if (timer.update.currentFrame >= timer.update.intervalFrames)
                        {
                            DecreaseTime(timer.update.elapsedTime);
                            FireTimerUpdate();
                            timer.update.currentFrame = 0;
                            timer.update.elapsedTime = 0f;
                        }
                        else
                        {
                            timer.update.currentFrame++;
                        }
                        break;
                    case Timer.UpdateType.EveryNSeconds:
                        timer.update.elapsedTime += Time.deltaTime;
                        // One long frame can hold several intervals. With interval 1, a
                        // carried-over 0.7 and a 1.6 frame, elapsedTime is 2.3, which gives two
                        // 1-second ticks and leaves 0.3. Time is removed in whole intervals rather
                        // than by the real frame time.
                        while (timer.update.elapsedTime >= timer.update.intervalSeconds)
                        {
                            timer.update.elapsedTime -= timer.update.intervalSeconds;
                            DecreaseTime(timer.update.intervalSeconds);
                            FireTimerUpdate();
                        }
                        break;
                }
            }
        }

        protected virtual void FireTimerUpdate()
        {
            // Here the C# event fires before the signal sender, while StartTimer and StopTimer
            // send their signals first.
            if (TimerUpdated != null)
                TimerUpdated(this, timer.timeLeftInSeconds);

            signalSenders.timerUpdated.SendSignals(this);

            if (score.updateScoreOnTimerUpdate)
                CheckScoreUpdate();

            // This is the share of time left, not of time passed: with 60 seconds set and 15 left
            // it is 25.
            float currentPercentage = timer.timeLeftInSeconds / timer.timeInSeconds * 100f;

            for (int i = 0; i < signalSenders.onTimePercentages.Length; ++i)
            {
                SignalSenders.OnTimePercentage onTimePercentage = signalSenders.onTimePercentages[i];
                // Each entry fires once, on the first tick at or below its percentage. With 25
                // left, unfired entries at 30 and 50 fire on the same tick. Nothing here clears
                // fired, so ResetTimer and StartTimer do not re-arm them.
                if (!onTimePercentage.fired && currentPercentage <= onTimePercentage.percentage)
                {
                    onTimePercentage.fired = true;
                    onTimePercentage.signalSender.SendSignals(this);
                }
            }
        }

        public void CheckScoreUpdate()
        {
            if (score.enabled)
            {
                // Uses the same share of time left as FireTimerUpdate, so finishing with more time
                // remaining gives a higher progress.
                float progress = timer.timeLeftInSeconds / timer.timeInSeconds * 100f;

                switch (score.type)
                {
                    case Score.ScoreType.AddScore:
                        // DecreaseScore drops the sign, so an amount of -5 lowers the score by 5.
                        // An amount of 0 also lands here: the score stays the same, but the
                        // decrease signals and events still fire.
                        if (score.addScoreData.amount > 0)
                            MZScoreManager.instance.IncreaseScore(score.addScoreData.amount);
                        else
                            MZScoreManager.instance.DecreaseScore(score.addScoreData.amount);
                        break;
                    case Score.ScoreType.SetRating:
                        // These are the same three modes as MZPickupController.SaveRating, fed
                        // with time left instead of collection progress.
                        switch (score.setRatingData.type)
                        {
                            case Score.SetRatingData.Type.SetEvenly:
                                float minRating = score.setRatingData.setEvenlyData.minimumRating;
                                float maxRating = score.setRatingData.setEvenlyData.maximumRating;
                                // With 60 seconds set and 45 left, progress is 75. Across a range
                                // of 0 to 3 that is 2.25, which gives 3 with roundUp and 2
                                // without.
                                int applyRating = Mathf.CeilToInt(minRating + (maxRating - minRating) * progress / 100f);
                                if (!score.setRatingData.setEvenlyData.roundUp)
                                    applyRating = Mathf.FloorToInt(minRating + (maxRating - minRating) * progress / 100f);
                                MZScoreManager.instance.SetRating(applyRating, score.setRatingData.ratingRank);
                                break;
                            case Score.SetRatingData.Type.SetFixed:
                                // Counts full steps of everyPercentage in the time left: 75
                                // percent in steps of 10 gives 7, or -7 when add is false. The
                                // result is sent as the rating itself.
                                int modifier = Mathf.FloorToInt(progress / score.setRatingData.setFixedData.everyPercentage);
                                if (!score.setRatingData.setFixedData.add)
                                    modifier *= -1;
                                MZScoreManager.instance.SetRating(modifier, score.setRatingData.ratingRank);
                                break;
                            case Score.SetRatingData.Type.SetCustom:
                                int currentRating = -1;
                                float[] percentages = score.setRatingData.setCustomData.percentages;
                                // The last threshold reached wins, and if none is reached the
                                // rating is -1.
                                for (int i = 0; i < percentages.Length; ++i)
                                    if (progress >= percentages[i])
                                        currentRating = (i + 1);
                                MZScoreManager.instance.SetRating(currentRating, score.setRatingData.ratingRank);
                                break;
                        }
                        break;
                }
            }
        }

        protected override void OnGameStart()
        {
            if (startTimerOnGameStart)
            {
                StartTimer();
            }
        }

        protected override void OnGamePaused()
        {
            if (pauseOnGamePause)
            {
                paused = true;
            }
        }

        protected override void OnGameResumed()
        {
            if (pauseOnGamePause)
            {
                paused = false;
            }
        }

        protected override void OnGameEnded(bool victorious)
        {
            // Set regardless of pauseOnGamePause, so Update stops counting once the game ends. A
            // later OnGameResumed with pauseOnGamePause set would clear it again.
            paused = true;
            // Runs even when updateScoreOnTimerUpdate is false, taking one reading from the final
            // time left. If time ran out, progress is zero or below.
            CheckScoreUpdate();
        }

        #region Serialization

        public string Serialize(out Dictionary<string, object> outDict)
        {
            // The dotted names follow the nesting of the fields and match the paths used in the
            // MZSerializeFieldIfTrue attributes.
            outDict = MZSerialization.Serialize(this, "timer", "timer.update", "score", "score.addScoreData", "score.setRatingData", "score.setRatingData.setFixedData", "score.setRatingData.setCustomData", "score.setRatingData.setEvenlyData");
            return "timecontroller";
        }

        public void Deserialize(Dictionary<string, object> inDict)
        {
            // As in MZPickupController, the value must be a Dictionary<string, object>. Here a
            // missing key is logged in every build.
            if (inDict.ContainsKey("timecontroller"))
                MZSerialization.Deserialize((Dictionary<string, object>)inDict["timecontroller"], this);
            else
                Debug.LogError("Could not find 'timecontroller' key in the deserialized dictionary!");
        }

        #endregion
    }
}

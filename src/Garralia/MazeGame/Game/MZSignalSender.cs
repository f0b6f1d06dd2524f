/*
 * Sends a signal to a list of receiver objects through a coroutine on the calling MonoBehaviour,
 * then runs a finishing action. Receivers are signalled either all at once, followed by a wait for
 * the longest receiver duration, or one after another, each followed by its own duration. A
 * receiver calls OnSignal on its enabled MZModule_Base components, or uses SendMessage with a
 * custom action name. The finishing action can destroy the sender object or component, or send a
 * message to target objects.
 */
using UnityEngine;
using System.Collections;
using Garralia.MazeGame.Game.Modules;

namespace Garralia.MazeGame.Game
{
    [System.Serializable]
    public class MZSignalSender
    {
        public delegate void OnFired(bool fired);

        public bool onlyOnce;
        public SendType sendType;
        public ReceiverItem[] receivers;
        public OnFinished onFinished;

        private bool _hasFired;

        /// <summary>
        /// Returns whether it has ever fired. With onlyOnce set, calls after the first successful
        /// start do nothing; a null or empty receiver list starts nothing and doesn't count as
        /// fired.
        /// </summary>
        public bool SendSignals(MonoBehaviour sender)
        {
            if (_hasFired == false || onlyOnce == false)
            {
                if (receivers != null && receivers.Length > 0)
                {
                    // The coroutine runs on the sender, so destroying it or deactivating its
                    // GameObject stops the sequence and the finishing action.
                    sender.StartCoroutine(RunSendSignals(sender));
                    _hasFired = true;
                }
            }
            return _hasFired;
        }

        IEnumerator RunSendSignals(MonoBehaviour sender)
        {
            float longestDuration = 0;

            switch (sendType)
            {
                case SendType.Immediately:
                    {
                        for (int i = 0; i < receivers.Length; i++)
                        {
                            // Missing or inactive receivers are skipped and add nothing to the
                            // wait.
                            if (receivers[i].receiver && receivers[i].receiver.activeSelf)
                            {
                                longestDuration = Mathf.Max(longestDuration, receivers[i].GetLongestDuration());
                                receivers[i].Send(sender);
                            }
                        }
                        // Example: receiver durations of 1 and 3 give a 3-second wait before the
                        // finishing action.
                        yield return new WaitForSeconds(longestDuration);
                    }
                    break;
                case SendType.Sequential:
                    {
                        for (int i = 0; i < receivers.Length; i++)
                        {
                            if (receivers[i].receiver && receivers[i].receiver.activeSelf)
                            {
                                longestDuration = receivers[i].GetLongestDuration();
                                receivers[i].Send(sender);
                                // Example: receiver durations of 1 and 3 give 4 seconds of waiting
                                // in total here.
                                yield return new WaitForSeconds(longestDuration);
                            }
                        }
                    }
                    break;
            }

            DoFinishedAction(sender);

            yield return null;
        }

        void DoFinishedAction(MonoBehaviour sender)
        {
            switch (onFinished.action)
            {
                case OnFinished.FinishedActionType.DestroySenderGameObject:
                    {
                        Object.Destroy(sender.gameObject);
                    }
                    break;
                case OnFinished.FinishedActionType.DestroySenderMonoBehaviour:
                    {
                        Object.Destroy(sender);
                    }
                    break;
                case OnFinished.FinishedActionType.SendMessage:
                    {
                        for (int i = 0; i < onFinished.sendMessageData.targets.Length; i++)
                        {
                            GameObject target = onFinished.sendMessageData.targets[i];

                            if (onFinished.sendMessageData.includeChildren)
                            {
                                // With children, the target and its direct children get the
                                // message and missing handlers are ignored; without children, only
                                // the target gets it and a missing handler logs an error.
                                target.SendMessage(onFinished.sendMessageData.action, sender, SendMessageOptions.DontRequireReceiver);

                                Transform childrenParent = target.transform;

                                for (int c = 0; c < childrenParent.childCount; c++)
                                {
                                    childrenParent.GetChild(c).gameObject.SendMessage(onFinished.sendMessageData.action, sender, SendMessageOptions.DontRequireReceiver);
                                }
                            }
                            else
                            {
                                target.SendMessage(onFinished.sendMessageData.action, sender);
                            }
                        }
                    }
                    break;

            }
        }

        [System.Serializable]
        public class ReceiverItem
        {
            public GameObject receiver;
            public float delay;

            public string action = "OnSignal";
            private MZModule_Base[] _modules;
            /// <summary>
            /// The modules are looked up on first use and cached; the value stays null while
            /// receiver is unset, so a receiver assigned later is still picked up.
            /// </summary>
            public MZModule_Base[] modules { get { if (_modules == null && receiver) { _modules = receiver.GetComponents<MZModule_Base>(); } return _modules; } }
            /// <summary>
            /// Takes each module's duration plus this item's delay and keeps the largest, or 0 with
            /// no modules. Example: delay 1 with durations 2 and 0.5 gives 3.
            /// </summary>
            public float GetLongestDuration()
            {
                float longestDuration = 0;

                if (modules != null)
                {
                    for (int i = 0; i < modules.Length; i++)
                    {
                        if (modules[i])
                        {
                            longestDuration = Mathf.Max(longestDuration, modules[i].GetDuration() + delay);
                        }
                    }
                }
                return longestDuration;
            }

            /// <summary>
            /// A delayed send runs on its own coroutine, so it proceeds alongside the sender's
            /// wait, which already includes the delay.
            /// </summary>
            public void Send(MonoBehaviour sender)
            {
                if (delay > 0)
                {
                    sender.StartCoroutine(SendWithDelay(sender));
                }
                else
                {
                    SendSignals(sender);
                }
            }

            public IEnumerator SendWithDelay(MonoBehaviour sender)
            {
                yield return new WaitForSeconds(delay);

                SendSignals(sender);
            }

            void SendSignals(MonoBehaviour sender)
            {
                // An empty action or "OnSignal" goes straight to the modules, and disabled modules
                // are skipped.
                if (action == string.Empty || action == "OnSignal")
                {
                    for (int i = 0; i < modules.Length; i++)
                    {
                        if (modules[i] && modules[i].enabled)
                        {
                            modules[i].OnSignal(sender);
                        }
                    }
                }
                else
                {
                    receiver.SendMessage(action, sender);
                }
            }
        }
        [System.Serializable]
        public class OnFinished
        {
            public FinishedActionType action;
            public SendMessageData sendMessageData;

            public enum FinishedActionType
            {
                None,
                DestroySenderGameObject,
                SendMessage,
                DestroySenderMonoBehaviour,
            }

            [System.Serializable]
            public class SendMessageData
            {
                public GameObject[] targets;
                public string action;
                public bool includeChildren;
            }
        }
        private string _ownerFieldName = string.Empty;


        public enum SendType
        {
            Immediately,
            Sequential,
        }
    }
}

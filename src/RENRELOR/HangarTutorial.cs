/*
 * Runs the garage tutorial as an ordered list of steps, each naming a UI element, a text and the
 * window it waits for. It listens to data, UI, store, scene, data-container and profile messages,
 * and sends LayoutRequest to UI and Profile whenever a step should be shown. Ordinary steps
 * advance on TutorialStepComplete, while BuyShell and BuyCamouflage steps advance only on a
 * successful data response. After the last step, or on a skip outside battle, it marks itself
 * completed, announces TutorialComplete and destroys its object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENRELOR
{
    public class HangarTutorial : MonoBehaviour, IHangarTutor
    {
        [Header("Вкл/Выкл")]
        public bool active = true;

        [Space, SerializeField]
        private TutorStep[] steps = new TutorStep[0];

        /// <summary>
        /// Null until Begin; while it is null, every case in Reaction except TutorialRequest and
        /// Button ignores the message.
        /// </summary>
        private TutorStep currentStep;

        /// <summary>
        /// Looks the step up in indexesBySteps, which Start fills, so it works only after Start and
        /// only for steps taken from the steps array.
        /// </summary>
        private int CurrentStepIndex { get { return indexesBySteps[currentStep]; } }

        private TutorStepType CurrentStepType { get { return currentStep.StepType; } }

        private bool completed = false;

        private bool check = false;

        private List<ISubscriber> subscribers;

        /// <summary>
        /// The last window WindowAppeared reported while a step was active; TutorialStepComplete
        /// compares the next step's window with it to decide whether to show that step at once.
        /// </summary>
        private PSYWindow prevWindow = PSYWindow.BattleChat;

        private Dictionary<TutorStep, int> indexesBySteps = new Dictionary<TutorStep, int>();

        private void Awake()
        {
            DontDestroyOnLoad(this);
            SaveInstance();
        }

        private void Start()
        {
            // Dictionary.Add throws if the same TutorStep object appears twice in steps, so every
            // entry must be a distinct object.
            for (int i = 0; i < steps.Length; i++)
            {
                indexesBySteps.Add(steps[i], i);
            }

            StaticType.DataHandler.AddSubscriber(this);
            StaticType.UI.AddSubscriber(this);
            StaticType.Store.AddSubscriber(this);
            StaticType.SceneManager.AddSubscriber(this);
            StaticType.DataContainer.AddSubscriber(this);
            StaticType.Profile.AddSubscriber(this);
            // UI and Profile are added as subscribers so they receive this component's
            // LayoutRequest and TutorialComplete events.
            AddSubscriber(StaticType.UI.Instance());
            AddSubscriber(StaticType.Profile.Instance());
        }

        public void Begin()
        {
            // Needs at least one step; an empty array makes this index throw.
            currentStep = steps[0];
            Event(Message.LayoutRequest, new object[]
            {
                PSYWindow.Tutorial,
                currentStep.ElementID,
                currentStep.Text
            });
        }

        private bool NextStep()
        {
            if (currentStep == null)
            {
                Debug.LogError("[Tutorial] currentStep == NULL", this.gameObject);
                return false;
            }

            // Going past the last index ends the tutorial instead of advancing. With three steps
            // and current index 2, 2 + 1 >= 3, so End runs and false tells callers there is no
            // step to show.
            if (CurrentStepIndex + 1 >= steps.Length)
            {
                End();
                return false;
            }

            currentStep = steps[indexesBySteps[currentStep] + 1];
            Save();
            return true;
        }

        private void End(bool onDestroy = false)
        {
            // Completion is set before the event, so any Reaction the event triggers is ignored
            // from then on. Passing onDestroy as true ends the tutorial without destroying the
            // object.
            completed = true;
            Save();
            Event(Message.TutorialComplete, new object[] { });
            if (!onDestroy)
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Sets the profile's HangarTutorialCompleted flag to true. It runs on every advance as
        /// well as in End, so the flag is already true once the first step has been passed.
        /// </summary>
        private void Save()
        {
            StaticType.Profile.Instance<IProfile>().HangarTutorialCompleted = true;
        }

        public void Reaction(Message message, params object[] parameters)
        {
            if (completed)
            {
                return;
            }

            switch (message)
            {
                case Message.DataResponse:
                    // Only responses whose first bool is true count, and responses for SelectUnit
                    // and the two chat keys are ignored outright.
                    if (currentStep == null ||
                        parameters.Get<bool>(0)== false)
                    {
                        return;
                    }
                    var dataKey = parameters.Get<DataKey>(0);
                    switch (dataKey)
                    {
                        case DataKey.SelectUnit:
                        case DataKey.GetChatMessages:
                        case DataKey.GetClanChatMessages:
                            return;
                        default:
                            // Any other successful response advances a purchase step and shows the
                            // next one; for other step types, data responses do nothing.
                            switch (CurrentStepType)
                            {
                                case TutorStepType.BuyShell:
                                    if (!NextStep())
                                    {
                                        return;
                                    }
                                    Event(Message.LayoutRequest, new object[]
                                    {
                                       PSYWindow.Tutorial,
                                       currentStep.ElementID,
                                       currentStep.Text
                                    });
                                    break;
                                case TutorStepType.BuyCamouflage:
                                    if (!NextStep())
                                    {
                                        return;
                                    }
                                    Event(Message.LayoutRequest, new object[]
                                    {
                                       PSYWindow.Tutorial,
                                       currentStep.ElementID,
                                       currentStep.Text
                                    });
                                    break;

                            }
                            break;
                    }
                    break;
                case Message.TutorialStepComplete:
                    if (currentStep == null)
                    {
                        return;
                    }
                    // Purchase steps do not advance on TutorialStepComplete; they wait for the
                    // data response handled above.
                    switch(CurrentStepType)
                    {
                        case TutorStepType.BuyShell:
                        case TutorStepType.BuyCamouflage:
                            return;
                    }
                    if (!NextStep())
                    {
                        return;
                    }
                    // If the next step's window is not the one seen last, nothing is shown yet,
                    // and the WindowAppeared case shows the step when that window opens.
                    if(currentStep.WaitForWindow == this.prevWindow)
                    {
                        Event(Message.LayoutRequest, new object[]
                        {
                            PSYWindow.Tutorial,
                            currentStep.ElementID,
                            currentStep.Text
                        });
                    }
                    break;
                case Message.WindowAppeared:
                    PSYWindow window = parameters.Get<PSYWindow>(0);
                    if(currentStep == null)
                    {
                        return;
                    }
                    if (currentStep.WaitForWindow == parameters.Get<PSYWindow>(0))
                    {
                        Event(Message.LayoutRequest, new object[] 
                        {
                            PSYWindow.Tutorial,
                            currentStep.ElementID,
                            currentStep.Text
                        });
                    }
                    // Recorded after the comparison so that the next TutorialStepComplete can
                    // check it.
                    prevWindow = window;
                    break;
                    
                case Message.TutorialRequest:
                    // Begins only when no step is active, so a repeated request does not restart a
                    // running tutorial.
                    if (currentStep == null)
                    {
                        Begin();
                    }
                    break;
                case Message.Button:
                    if (parameters.Get<ButtonKey>(0) == ButtonKey.SkipTutor)
                    {
                        // A skip is refused while the scene manager reports a battle; otherwise
                        // the tutorial ends and its object is destroyed.
                        if (StaticType.SceneManager.Instance<ISceneManager>().InBattle) //Don't skip Battle Tutor!
                        {
                            return;
                        }
                        End();
                    }
                    break;
            }
        }

        #region IStatic

        public bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        public StaticType StaticType
        {
            get
            {
                return StaticType.HangarTutor;
            }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(this.StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(this.StaticType, null);
        }
        #endregion

        #region ISubscriber

        public string Description
        {
            get
            {
                return "[HangarTutor] " + base.name;
            }

            set
            {
                base.name = value;
            }
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                {
                    subscribers = new List<ISubscriber>();
                }

                return subscribers;
            }
        }

        public void AddSubscriber(ISubscriber subscriber)
        {
            if (this.Subscribers.Contains(subscriber))
            {
                return;
            }

            this.Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            this.Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] _parameters)
        {
            for (int i = 0; i < this.Subscribers.Count; i++)
            {
                this.Subscribers[i].Reaction(message, _parameters);
            }
        }

        #endregion

        /// <summary>
        /// Undoes the subscriptions made in Start and clears the HangarTutor slot in
        /// StaticContainer.
        /// </summary>
        private void OnDestroy()
        {
            StaticType.Profile.RemoveSubscriber(this);
            StaticType.DataHandler.RemoveSubscriber(this);
            StaticType.UI.RemoveSubscriber(this);
            StaticType.Store.RemoveSubscriber(this);
            StaticType.SceneManager.RemoveSubscriber(this);
            StaticType.DataContainer.RemoveSubscriber(this);
            RemoveSubscriber(StaticType.UI.Instance());
            DeleteInstance();
        }
    }
}

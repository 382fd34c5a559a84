/*
 * The battle tutorial of the battle scene: the map's tutorial targets and check points register
 * with it. A player whose profile has not completed it enters the battle offline (Scenes.EnterBattle)
 * with no unit selection, so the tutorial spawns the hangar's selected tank and then runs its steps
 * in order: each is announced to the UI as a TutorialTask (Begin), ends when the player uses an input
 * the step allows (a greeting when its text has been shown), is announced ended, and after the last
 * one (or a skip) the task window is closed (task -1) and TutorialComplete is sent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class BattleTutorial : MonoBehaviour, IBattleTutorial
    {
        [SerializeField]
        private int[] consumableIds = new int[0];

        [SerializeField]
        private TutorStep[] steps = new TutorStep[0];

        private bool running;
        private TutorStep currentStep;
        private bool stepDone;

        private List<ISubscriber> subscribers;
        private readonly List<ITutorialTarget> targets = new List<ITutorialTarget>();
        private readonly List<ICheckPoint> checkPoints = new List<ICheckPoint>();

        #region IStatic

        public bool IsEmpty
        {
            get { return false; }
        }

        public StaticType StaticType
        {
            get { return StaticType.BattleTutorial; }
        }

        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }

        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        #endregion

        #region ISender

        public string Description
        {
            get { return "[BattleTutorial] " + name; }
            set { name = value; }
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
            if (Subscribers.Contains(subscriber))
            {
                return;
            }
            Subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(ISubscriber subscriber)
        {
            Subscribers.Remove(subscriber);
        }

        public void Event(Message message, params object[] parameters)
        {
            for (int i = 0; i < Subscribers.Count; i++)
            {
                Subscribers[i].Reaction(message, parameters);
            }
        }

        public void Reaction(Message message, params object[] parameters)
        {
            if (currentStep == null)
            {
                return;
            }
            switch (message)
            {
                case Message.Axis:
                    if (parameters.Get<float>(0) != 0f && currentStep.AllowAxises != null
                        && System.Array.IndexOf(currentStep.AllowAxises, parameters.Get<Axis>(0)) >= 0)
                    {
                        stepDone = true;
                    }
                    break;
                case Message.Button:
                    ButtonKey key = parameters.Get<ButtonKey>(0);
                    if (key == ButtonKey.SkipTutor)
                    {
                        running = false;
                        stepDone = true;
                    }
                    else if (currentStep.AllowButtons != null && System.Array.IndexOf(currentStep.AllowButtons, key) >= 0)
                    {
                        stepDone = true;
                    }
                    break;
            }
        }

        #endregion

        public bool IsCompleted
        {
            get { return StaticContainer.Profile.BattleTutorialCompleted; }
        }

        public BattleLessons CurrentBattleLesson { get; set; }

        public int[] ConsumableIds
        {
            get { return consumableIds; }
        }

        public void AddCheckPoint(ICheckPoint checkPoint)
        {
            if (!checkPoints.Contains(checkPoint))
            {
                checkPoints.Add(checkPoint);
            }
        }

        public void AddTutorialTarget(ITutorialTarget target)
        {
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        private void Awake()
        {
            SaveInstance();
            // Read before the loaded map marks the profile's tutorial done.
            running = !IsCompleted && steps.Length > 0;
        }

        private void Start()
        {
            if (running)
            {
                StartCoroutine(Run());
            }
        }

        private IEnumerator Run()
        {
            while (StaticContainer.Master.Stage != Stage.Battle || StaticContainer.GameManager.Team < 0)
            {
                yield return null;
            }
            StaticContainer.Master.Choose(StaticContainer.MainData.SelectedHangarUnit.ID);
            while (StaticContainer.BattleController.CurrentUnit == null)
            {
                yield return null;
            }
            StaticType.Input.AddSubscriber(this);
            AddSubscriber(StaticType.UI.Instance());

            for (int i = 0; i < steps.Length && running; i++)
            {
                TutorStep step = steps[i];
                yield return new WaitForSeconds(step.StartDelay);
                stepDone = false;
                currentStep = step;
                Event(Message.TutorialTask, TaskState.Begin, step.ID, step.TextDuration, step.Text, step.TaskText, step.Dark, step.ElementID, step.Panel);
                float shown = 0f;
                while (!stepDone && !(step.StepType == TutorStepType.Gretings && shown >= step.TextDuration))
                {
                    shown += Time.deltaTime;
                    yield return null;
                }
                currentStep = null;
                if (running)
                {
                    Event(Message.TutorialTask, TaskState.End);
                    yield return new WaitForSeconds(step.CompleteDelay);
                }
            }
            running = false;
            Event(Message.TutorialTask, -1);
            Event(Message.TutorialComplete);
            StaticType.Input.RemoveSubscriber(this);
        }

        private void OnDestroy()
        {
            StaticType.Input.RemoveSubscriber(this);
            DeleteInstance();
        }
    }
}

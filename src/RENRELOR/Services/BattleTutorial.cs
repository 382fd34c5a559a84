/*
 * The battle tutorial of the battle scene: the map's tutorial targets and check points register
 * with it. The lessons that would use them have no driver in the game, so it only keeps them; the
 * tutorial counts as completed as the profile says.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public class BattleTutorial : MonoBehaviour, IBattleTutorial
    {
        [SerializeField]
        private int[] consumableIds = new int[0];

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
        }

        private void OnDestroy()
        {
            DeleteInstance();
        }
    }
}

/*
 * The registry of the game's services, one slot for each StaticType. A service puts itself in its
 * slot in Awake (SaveInstance) and takes itself out in OnDestroy (Set(type, null)). A slot with no
 * service answers the null object Empty, one for each slot, which keeps the subscriptions addressed
 * to that slot: persistent services subscribe at start to battle services that do not exist yet, so
 * a subscription addressed to a slot (StaticType.X.AddSubscriber, or AddSubscriber on what the slot
 * answers while it is empty) is attached to every service that registers in that slot, until it is
 * removed the same way. The slot StaticType.StaticContainer holds a plain sender of the container's
 * own, through which any object can broadcast to whoever subscribed to that slot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRELOR
{
    public static class StaticContainer
    {
        private static readonly Dictionary<StaticType, IStatic> instances = new Dictionary<StaticType, IStatic>();
        private static readonly Dictionary<StaticType, EmptySlot> empties = new Dictionary<StaticType, EmptySlot>();
        private static readonly Dictionary<StaticType, List<ISubscriber>> kept = new Dictionary<StaticType, List<ISubscriber>>();

        static StaticContainer()
        {
            instances[StaticType.StaticContainer] = new ContainerSender();
        }

        #region Slots

        public static void Set(StaticType type, IStatic instance)
        {
            if (instance == null || IsGone(instance))
            {
                instances.Remove(type);
                return;
            }
            instances[type] = instance;
            List<ISubscriber> subscribers;
            if (!kept.TryGetValue(type, out subscribers))
            {
                return;
            }
            subscribers.RemoveAll(IsGone);
            foreach (ISubscriber subscriber in subscribers.ToArray())
            {
                if (!ReferenceEquals(subscriber, instance))
                {
                    instance.AddSubscriber(subscriber);
                }
            }
        }

        /// <summary>The service in the slot, or the slot's Empty when none is there.</summary>
        public static IStatic Get(StaticType type)
        {
            IStatic instance;
            if (instances.TryGetValue(type, out instance))
            {
                if (!IsGone(instance))
                {
                    return instance;
                }
                instances.Remove(type);
            }
            EmptySlot empty;
            if (!empties.TryGetValue(type, out empty))
            {
                empty = new EmptySlot(type);
                empties[type] = empty;
            }
            return empty;
        }

        /// <summary>The slot as T: the service, the slot's Empty when T is one of Empty's interfaces, else default.</summary>
        public static T Get<T>(StaticType type)
        {
            IStatic instance = Get(type);
            return instance is T ? (T)instance : default(T);
        }

        public static bool Contains(StaticType type)
        {
            return !Get(type).IsEmpty;
        }

        #endregion Slots

        #region Subscriptions addressed to a slot

        public static void AddSubscriber(StaticType type, ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }
            List<ISubscriber> subscribers;
            if (!kept.TryGetValue(type, out subscribers))
            {
                subscribers = new List<ISubscriber>();
                kept[type] = subscribers;
            }
            if (!subscribers.Contains(subscriber))
            {
                subscribers.Add(subscriber);
            }
            IStatic instance = Get(type);
            if (!instance.IsEmpty && !ReferenceEquals(instance, subscriber))
            {
                instance.AddSubscriber(subscriber);
            }
        }

        public static void RemoveSubscriber(StaticType type, ISubscriber subscriber)
        {
            List<ISubscriber> subscribers;
            if (kept.TryGetValue(type, out subscribers))
            {
                subscribers.Remove(subscriber);
            }
            IStatic instance = Get(type);
            if (!instance.IsEmpty)
            {
                instance.RemoveSubscriber(subscriber);
            }
        }

        /// <summary>A destroyed Unity object compares equal to null.</summary>
        private static bool IsGone(object value)
        {
            Object unityObject = value as Object;
            return value == null || (!ReferenceEquals(unityObject, null) && unityObject == null);
        }

        #endregion Subscriptions addressed to a slot

        #region Typed slots

        public static IAssetBundlesLoader AssetBundlesLoader { get { return Get<IAssetBundlesLoader>(StaticType.AssetBundlesLoader); } }

        public static IBaseDispatcher BaseDispatcher { get { return Get<IBaseDispatcher>(StaticType.BaseDispatcher); } }

        public static IBattleController BattleController { get { return Get<IBattleController>(StaticType.BattleController); } }

        public static IBattleServer BattleServer { get { return Get<IBattleServer>(StaticType.BattleServer); } }

        public static IBuffDispatcher BuffDispatcher { get { return Get<IBuffDispatcher>(StaticType.BuffDispatcher); } }

        public static IConsole Console { get { return Get<IConsole>(StaticType.Console); } }

        public static IEffects Effects { get { return Get<IEffects>(StaticType.Effects); } }

        public static IGameController GameController { get { return Get<IGameController>(StaticType.GameController); } }

        public static IGameManager GameManager { get { return Get<IGameManager>(StaticType.GameManager); } }

        public static IInput Input { get { return Get<IInput>(StaticType.Input); } }

        public static IItemsFactory ItemsFactory { get { return Get<IItemsFactory>(StaticType.ItemsFactory); } }

        public static ILocalization Localization { get { return Get<ILocalization>(StaticType.Localization); } }

        public static IMainCamera MainCamera { get { return Get<IMainCamera>(StaticType.MainCamera); } }

        public static IMainData MainData { get { return Get<IMainData>(StaticType.MainData); } }

        public static IMaster Master { get { return Get<IMaster>(StaticType.Master); } }

        public static IMusicDispatcher MusicDispatcher { get { return Get<IMusicDispatcher>(StaticType.MusicDispatcher); } }

        public static IOptions Options { get { return Get<IOptions>(StaticType.Options); } }

        public static IPlayerListController PlayerListController { get { return Get<IPlayerListController>(StaticType.PlayerListController); } }

        public static IProfile Profile { get { return Get<IProfile>(StaticType.Profile); } }

        public static IRoutineManager RoutineManager { get { return Get<IRoutineManager>(StaticType.RoutineManager); } }

        public static ISceneManager SceneManager { get { return Get<ISceneManager>(StaticType.SceneManager); } }

        public static ISocialSettings SocialSettings { get { return Get<ISocialSettings>(StaticType.SocialSettings); } }

        public static IStatistics Statistics { get { return Get<IStatistics>(StaticType.Statistics); } }

        public static ITeamManager TeamManager { get { return Get<ITeamManager>(StaticType.TeamManager); } }

        public static IUI UI { get { return Get<IUI>(StaticType.UI); } }

        public static IUnitClassIndicators UnitClassIndicators { get { return Get<IUnitClassIndicators>(StaticType.UnitClassIndicators); } }

        #endregion Typed slots

        /// <summary>What an empty slot answers: Empty, keeping the subscriptions addressed to its slot.</summary>
        internal class EmptySlot : Empty, ISender
        {
            private readonly StaticType slot;

            public EmptySlot(StaticType slot)
            {
                this.slot = slot;
            }

            public new void AddSubscriber(ISubscriber subscriber)
            {
                StaticContainer.AddSubscriber(slot, subscriber);
            }

            public new void RemoveSubscriber(ISubscriber subscriber)
            {
                StaticContainer.RemoveSubscriber(slot, subscriber);
            }

            public new List<ISubscriber> Subscribers
            {
                get
                {
                    List<ISubscriber> subscribers;
                    return kept.TryGetValue(slot, out subscribers) ? subscribers : new List<ISubscriber>();
                }
            }
        }

        /// <summary>The container's own sender, in the slot StaticType.StaticContainer.</summary>
        internal class ContainerSender : IStatic
        {
            private readonly List<ISubscriber> subscribers = new List<ISubscriber>();

            public bool IsEmpty { get { return false; } }

            public StaticType StaticType { get { return StaticType.StaticContainer; } }

            public string Description { get { return "[StaticContainer]"; } set { } }

            public List<ISubscriber> Subscribers { get { return subscribers; } }

            public void SaveInstance()
            {
                Set(StaticType, this);
            }

            public void DeleteInstance()
            {
            }

            public void AddSubscriber(ISubscriber subscriber)
            {
                if (subscriber != null && !subscribers.Contains(subscriber))
                {
                    subscribers.Add(subscriber);
                }
            }

            public void RemoveSubscriber(ISubscriber subscriber)
            {
                subscribers.Remove(subscriber);
            }

            public void Event(Message message, params object[] parameters)
            {
                subscribers.RemoveAll(IsGone);
                foreach (ISubscriber subscriber in subscribers.ToArray())
                {
                    subscriber.Reaction(message, parameters);
                }
            }

            public void Reaction(Message message, params object[] parameters)
            {
            }
        }
    }
}

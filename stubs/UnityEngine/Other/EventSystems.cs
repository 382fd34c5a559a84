// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, AbstractEventData, BaseEventData,
// PointerEventData and the pointer/select handler interfaces; plus the stand-in-only PointerInput,
// through which the host delivers touches the way Unity's event system does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public Vector2 pressPosition { get; set; }

        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    /// <summary>
    /// Stand-in only: the host's touch. Each call builds a PointerEventData and hands it, as Unity's
    /// event system does, to the first object from the target up through its parents that has an
    /// active and enabled component implementing the handler; every such component on that object
    /// gets it. A target under a CanvasGroup that does not block raycasts is not hit. Each returns
    /// whether some component received the event.
    /// </summary>
    public static class PointerInput
    {
        private static GameObject selected;

        public static bool Down(GameObject target, Vector2 position)
        {
            return SendDown(target, NewData(position)) != null;
        }

        /// <summary>Up goes to the object a press on the target would have gone to.</summary>
        public static bool Up(GameObject target, Vector2 position)
        {
            GameObject press = FindHandler<IPointerDownHandler>(target) ?? FindHandler<IPointerClickHandler>(target);
            return SendUp(press, NewData(position));
        }

        /// <summary>Down, Up, then the click, all with one event, as one tap.</summary>
        public static bool Click(GameObject target, Vector2 position)
        {
            PointerEventData data = NewData(position);
            GameObject press = SendDown(target, data) ?? FindHandler<IPointerClickHandler>(target);
            if (press == null)
            {
                return false;
            }
            data.pointerPress = press;
            SendUp(press, data);
            if (FindHandler<IPointerClickHandler>(target) != press)
            {
                return false;
            }
            foreach (IPointerClickHandler h in Receivers<IPointerClickHandler>(press))
            {
                h.OnPointerClick(data);
            }
            return true;
        }

        /// <summary>What Unity's EventSystem.SetSelectedGameObject does: deselect the old, select the new.</summary>
        internal static void Select(GameObject target)
        {
            if (selected == target)
            {
                return;
            }
            BaseEventData data = new BaseEventData();
            GameObject old = selected;
            selected = target;
            if (old != null)
            {
                foreach (IDeselectHandler h in Receivers<IDeselectHandler>(old))
                {
                    h.OnDeselect(data);
                }
            }
            if (target != null)
            {
                foreach (ISelectHandler h in Receivers<ISelectHandler>(target))
                {
                    h.OnSelect(data);
                }
            }
        }

        private static PointerEventData NewData(Vector2 position)
        {
            PointerEventData data = new PointerEventData();
            data.position = position;
            data.pressPosition = position;
            return data;
        }

        /// <summary>A press drops the selection unless it lands on the selected object.</summary>
        private static GameObject SendDown(GameObject target, PointerEventData data)
        {
            if (FindHandler<ISelectHandler>(target) != selected)
            {
                Select(null);
            }
            GameObject handler = FindHandler<IPointerDownHandler>(target);
            if (handler == null)
            {
                return null;
            }
            data.pointerPress = handler;
            foreach (IPointerDownHandler h in Receivers<IPointerDownHandler>(handler))
            {
                h.OnPointerDown(data);
            }
            return handler;
        }

        private static bool SendUp(GameObject press, PointerEventData data)
        {
            List<IPointerUpHandler> receivers = Receivers<IPointerUpHandler>(press);
            foreach (IPointerUpHandler h in receivers)
            {
                h.OnPointerUp(data);
            }
            return receivers.Count > 0;
        }

        private static GameObject FindHandler<T>(GameObject target) where T : class, IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy || !RaycastReaches(target))
            {
                return null;
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (Receivers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static bool RaycastReaches(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                foreach (Component c in ComponentsOf(t.gameObject))
                {
                    CanvasGroup group = c as CanvasGroup;
                    if (group != null && group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static List<T> Receivers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> result = new List<T>();
            if (go == null || !go.activeInHierarchy)
            {
                return result;
            }
            foreach (Component c in ComponentsOf(go))
            {
                T handler = c as T;
                if (handler == null)
                {
                    continue;
                }
                Behaviour behaviour = c as Behaviour;
                if (behaviour != null && !behaviour.enabled)
                {
                    continue;
                }
                result.Add(handler);
            }
            return result;
        }

        private static Component[] ComponentsOf(GameObject go)
        {
            return go.GetComponents<Component>();
        }
    }
}

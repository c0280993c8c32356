// Stand-in for Unity's UI (UnityEngine.UI, .EventSystems, .Events) and scene manager
// (UnityEngine.SceneManagement): the graphics keep their state, buttons run their listeners, and
// the raycaster finds the shown graphics under a screen point.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityStandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }
    public class Text : MaskableGraphic { public string text { get; set; } = ""; public int fontSize { get; set; } = 14; }
    public class Image : MaskableGraphic { }
    public class RawImage : MaskableGraphic { public Texture texture { get; set; } }

    public class Selectable : Behaviour { public bool interactable { get; set; } = true; }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }

    public class Toggle : Selectable { public bool isOn { get; set; } }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    public class GraphicRaycaster : Behaviour
    {
        /// <summary>Every shown raycast target under the pointer in this canvas, topmost (last drawn) first.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) return;
            foreach (Graphic g in GetComponentsInChildren<Graphic>().Reverse())
                if (g.enabled && g.raycastTarget && g.rectTransform != null && g.rectTransform.ScreenRect.Contains(eventData.position))
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        /// <summary>The scene registered under that name is built at the start of the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.LoadSceneAsync(sceneName);
    }
}

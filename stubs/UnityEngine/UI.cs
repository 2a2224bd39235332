// Stand-in for the Unity engine's UI (UnityEngine.UI), event system (UnityEngine.EventSystems),
// scene manager (UnityEngine.SceneManagement) and UnityEngine.Assertions, as far as the game calls
// them. Image and Text have a screen rect, which the host sets, for EventSystem.RaycastAll.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>Where it covers the 1080 × 1920 screen; empty when nothing is hit there.</summary>
        public Rect screenRect;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        float _value;

        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp01(value); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current
        {
            get { return FindObjectOfType<EventSystem>(); }
        }

        /// <summary>The active Images and Texts whose screen rect holds the point.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.AddRange(FindObjectsOfType<UI.Graphic>()
                .Where(g => g.isActiveAndEnabled && g.screenRect.Contains(eventData.position))
                .Select(g => new RaycastResult { gameObject = g.gameObject }));
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadLater(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.sceneName };
        }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

// Stand-in for the Unity engine's UI (UnityEngine.UI), 2D pixel-perfect camera (UnityEngine.U2D),
// analytics (UnityEngine.Analytics), and the scene and ads namespaces that the scripts name but
// call nothing from. The UI types hold the values set on them; analytics logs a line.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.black;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;

        public Image image => GetComponent<Image>();
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution;
    }
}

namespace UnityEngine.U2D
{
    public class PixelPerfectCamera : Behaviour
    {
        public int refResolutionX;
        public int refResolutionY;
    }
}

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        /// <summary>
        /// Writes one log line instead of sending the event to Unity Analytics; LevelFail with
        /// levelName "Easy" and eventData {score=0} logs "Analytics LevelFail: Easy score=0".
        /// </summary>
        static void Send(string name, object what, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics " + name + ": " + what + data);
        }

        public static void Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Send("Custom", customEventName, eventData);
        }

        public static void LevelStart(string levelName, IDictionary<string, object> eventData = null)
        {
            Send("LevelStart", levelName, eventData);
        }

        public static void LevelComplete(string levelName, IDictionary<string, object> eventData = null)
        {
            Send("LevelComplete", levelName, eventData);
        }

        public static void LevelFail(string levelName, IDictionary<string, object> eventData = null)
        {
            Send("LevelFail", levelName, eventData);
        }

        /// <summary>
        /// network and placementId are ignored; only the rewarded flag and eventData reach the log
        /// line.
        /// </summary>
        public static void AdComplete(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
        {
            Send("AdComplete", rewarded ? "rewarded" : "not rewarded", eventData);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
    }
}

using UnityEngine;

public class MainCamera : MonoBehaviour
{
    float devWidth = 18.75f;

    void Start()
    {
        // Sets the background to a dark or light theme colour each time the theme switch message
        // arrives, and now, in case one arrived before this Start.
        WQCallback<bool> updateTheme = isDark =>
        {
            var mainCamera = GetComponent<Camera>(); //获取摄像机
            mainCamera.backgroundColor = isDark ? new Color(24f / 255f, 23f / 255f, 25f / 255f) : new Color(223f / 255f, 224f / 255f, 232f / 255f);
        };
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, updateTheme);
        updateTheme(ThemeManager.instance.isDark);
    }

    void FixedUpdate()
    {
    }
    void Update()
    {

    }
}

using UnityEngine;
using UnityEngine.UI;

public class ThemeSwitchButton : MonoBehaviour
{

    [SerializeField]
    private Sprite light;
    [SerializeField]
    private Sprite dark;

    // Start is called before the first frame update
    void Start()
    {
        // A theme message sent before this Start never reaches the listener, so the current theme
        // is applied here too. No listener is ever removed.
        WQCallback<bool> updateTheme = (isDark) =>
        {
            GetComponent<Button>().image.sprite= isDark ? dark: light;
        };
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, updateTheme);
        updateTheme(ThemeManager.instance.isDark);
    }



}

using UnityEngine;

public class GameScreenBorder : MonoBehaviour
{
    [SerializeField]
    Sprite light;

    [SerializeField]
    Sprite dark;

    void Start()
    {
        // Swaps the border sprite whenever the theme switch notification is sent, and now, in case
        // one was sent before this Start.
        WQCallback<bool> updateTheme = (isDark) => {
            this.GetComponent<SpriteRenderer>().sprite = isDark ? dark : light;
        };
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, updateTheme);
        updateTheme(ThemeManager.instance.isDark);

    }
}

using UnityEngine;
using UnityEngine.UI;

public class ShootButton : MonoBehaviour {

    [SerializeField] private Sprite light;
    [SerializeField] private Sprite pressedLight;
    [SerializeField] private Sprite dark;
    [SerializeField] private Sprite pressedDark;

    void Start()
    {
        // A theme message sent before this Start never reaches the listener, so the current theme
        // is applied here too.
        WQCallback<bool> updateTheme = delegate (bool isDark) {
            GetComponent<Button>().image.sprite = isDark ? dark : light;
            // A new SpriteState leaves the highlighted and disabled sprites unset; only the
            // pressed sprite is replaced.
            SpriteState spriteState = new SpriteState();
            spriteState.pressedSprite = isDark ? pressedDark : pressedLight;
            GetComponent<Button>().spriteState = spriteState;
        };
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, updateTheme);
        updateTheme(ThemeManager.instance.isDark);
    }
}

using UnityEngine;
using UnityEngine.UI;

public class ShootButton : MonoBehaviour {

    [SerializeField] private Sprite light;
    [SerializeField] private Sprite pressedLight;
    [SerializeField] private Sprite dark;
    [SerializeField] private Sprite pressedDark;

    void Start()
    {
        // The listener is added in Start, so a theme message sent before Start runs never reaches
        // this button.
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, delegate (bool isDark) {
            GetComponent<Button>().image.sprite = isDark ? dark : light;
            // A new SpriteState leaves the highlighted and disabled sprites unset; only the
            // pressed sprite is replaced.
            SpriteState spriteState = new SpriteState();
            spriteState.pressedSprite = isDark ? pressedDark : pressedLight;
            GetComponent<Button>().spriteState = spriteState;
        });
    }
}

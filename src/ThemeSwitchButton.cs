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
        // Until the first broadcast, the button keeps the sprite set in the editor. No listener is
        // ever removed.
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, (isDark) =>
        {
            GetComponent<Button>().image.sprite= isDark ? dark: light;
        });
    }



}

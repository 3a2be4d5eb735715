using UnityEngine;

public class BallSahdow : MonoBehaviour
{
    [SerializeField]
    Sprite light;

    [SerializeField]
    Sprite dark;

    WQCallback<bool> themeSwitched;

    void Awake()
    {
        // Swaps this shadow sprite whenever the theme switch notification is sent, until the
        // shadow is destroyed.
        themeSwitched = (isDark) => {
            this.GetComponent<SpriteRenderer>().sprite = isDark ? dark : light;
        };
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, themeSwitched);
    }

    void OnDestroy()
    {
        WQMessenger.RemoveListener<bool>(WQNotification.WQThemeSwitchNotification, themeSwitched);
    }
}

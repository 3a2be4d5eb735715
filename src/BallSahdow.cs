using UnityEngine;

public class BallSahdow : MonoBehaviour
{
    [SerializeField]
    Sprite light;

    [SerializeField]
    Sprite dark;

    void Awake()
    {
        // Swaps this shadow sprite whenever the theme switch notification is sent.
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, (isDark) => {
            this.GetComponent<SpriteRenderer>().sprite = isDark ? dark : light;
        });
    }
}

using UnityEngine;

public class FloorPanel : MonoBehaviour
{
    [SerializeField]
    Sprite light;

    [SerializeField]
    Sprite dark;

    void Start()
    {
        // Swaps the floor sprite whenever the theme switch notification is sent.
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, (isDark) => {
            this.GetComponent<SpriteRenderer>().sprite = isDark ? dark : light;
        });

    }
}

/*
 * Shows a joystick sprite that follows a horizontal drag started on a touch area. It picks one of
 * seven sprites, index 0 to 6, with index 3 as the resting centre, and snaps back to 3 on release
 * or when the theme changes while the stick is idle.
 */
using UnityEngine;

public class JoystickButton : MonoBehaviour {

    [SerializeField]
    GameObject touchAreaGameObject;

    /// <summary>
    /// Pointer x when the drag began; later offsets are measured from it.
    /// </summary>
    float startAxisX;
    bool isTouchDown;

    void Start() {
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, isDark => {
            if (!isTouchDown) {
                GetComponent<MultipleSpriteButton>().currentSpriteIndex = 3;
            }
        });
        // The current set is shown now, in case a theme message came before this Start.
        GetComponent<MultipleSpriteButton>().currentSpriteIndex = 3;
    }

    void Update() {

        // Handle screen touches.
        RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        RaycastHit2D touchAreaHit = new RaycastHit2D();

        foreach (RaycastHit2D hit in hits) {
            if (hit.collider != null && hit.collider.gameObject == touchAreaGameObject) {
                touchAreaHit = hit;
            }
        }

        if (Input.touchCount > 0) {
            if (touchAreaHit.transform != null && Input.GetTouch(0).phase == TouchPhase.Began) {
                isTouchDown = true;
                startAxisX = Input.mousePosition.x;
            } else if (isTouchDown && Input.GetTouch(0).phase == TouchPhase.Moved) {
                float axisX = Input.mousePosition.x - startAxisX;
                // Both divisions truncate toward zero, so 60 pixels make one step. For example,
                // +130 pixels gives 65, then 2, which shows sprite 5; -59 pixels stays at step 0.
                int step = (int)(axisX / 2) / 30;
                // Offsets past three steps leave the sprite at whatever the last in-range index
                // was.
                if (Mathf.Abs(step) <= 3) {
                    step = 3 + step;
                    GetComponent<MultipleSpriteButton>().currentSpriteIndex = step;
                }
            } else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                // Releasing the finger anywhere ends the drag and recentres the sprite.
                isTouchDown = false;
                GetComponent<MultipleSpriteButton>().currentSpriteIndex = 3;
            }
        }
    }
}

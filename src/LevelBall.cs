/*
 * Shows one level as a selectable ball: a sprite for its state and its 1-based number. Clicks are
 * forwarded through levelBallClickHandler only for levels that are enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBall : MonoBehaviour {

    public event LevelBallClickHandler levelBallClickHandler;

    [SerializeField]
    Sprite disabledSpirte;
    [SerializeField]
    Sprite enabledSpirte;
    [SerializeField]
    Sprite completedSpirte;

    ILevel _level;

    public ILevel level {
        get {
            return _level;
        }
        // The assigned level must be non-null, because its state and index are read at once. A
        // state outside the three handled cases keeps the current sprite.
        set {
            _level = value;

            Image image = GetComponent<Image>();
            switch (_level.state) {
                case LevelState.Disabled:
                    image.sprite = disabledSpirte;
                    break;
                case LevelState.Enabled:
                    image.sprite = enabledSpirte;
                    break;
                case LevelState.EnabledAndCompleted:
                    image.sprite = completedSpirte;
                    break;
            }
            Text t = transform.Find("Text").GetComponent<Text>();
            // Indices start at 0, so level index 0 is labelled "1".
            t.text =string.Format("{0}", _level.index + 1);

        }
    }

    void Awake() {

    }   

    public void OnClick() {
        // Clicks on disabled levels are ignored, and the event fires only when something has
        // subscribed.
        if (level.state == LevelState.Enabled || level.state == LevelState.EnabledAndCompleted) {
            if (levelBallClickHandler != null) {
               levelBallClickHandler(this);
           }
        }
    }

    void Start() {}

    // Update is called once per frame
    void Update() {}

    /// <summary>
    /// Receives the clicked ball, so a listener can read its level.
    /// </summary>
    public delegate void LevelBallClickHandler(LevelBall levelBall);
}

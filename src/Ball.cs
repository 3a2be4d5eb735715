/*
 * Drives one ball: it shows its level as text and level-based colors, tracks its velocity, and
 * merges with other balls of the same level. The child "Ball" object's BallCollide reports each
 * ball it touches. When two equal-level balls touch, the slower one turns off its physics, plays a
 * boom, raises the other ball's level by one, raises ballIsBoomEventHandler and destroys itself
 * after a delay. Balls at completeLevel instead both vanish, and the slower one pushes nearby
 * bodies away. show and hide start a 0.4 s scale animation that Update steps.
 */
using System.Linq;
using UnityEngine;

public class Ball : MonoBehaviour
{
    [SerializeField]
    GameObject subObject;

    [SerializeField]
    GameObject trailObject;

    [SerializeField]
    Color[] ballColors;

    [SerializeField]
    Color[] ballShadowColors;

    [SerializeField]
    Color[] ballHighlightColors;

    [SerializeField]
    Sprite ballShadowLight;

    [SerializeField]
    Sprite ballShadowDark;

    /// <summary>
    /// This ball's collider ignores this wall's BoxCollider2D from Start until the ball first
    /// leaves any trigger or collision; null turns this handling off.
    /// </summary>
    public GameObject startIgnoreWallObject;
    public bool isIgnoreBottomWall = true;

    public delegate void BallIsBoomEventHandler(GameObject ballObject, GameObject otherBallObject);
    public event BallIsBoomEventHandler ballIsBoomEventHandler;

    /// <summary>
    /// Compared in the merge check, so two Ball components with the same index never merge.
    /// </summary>
    public int index;
    public bool isShow = true;
    /// <summary>
    /// Velocity sampled in each Update; the merge check and the collision sound read this rather
    /// than the live velocity.
    /// </summary>
    public Vector2 lastVelocity;

    public int level {
        get { return _level;  }
        set
        {
            // Levels above the color count are ignored. An accepted level sets the layer to 20 +
            // level (level 3 goes on layer 23) and picks colors at index level − 1.
            if (value <= ballColors.Count())
            {
                _level = value;

                var levelTextObject = subObject.transform.Find("Text").gameObject;
                levelTextObject.GetComponent<TextMesh>().text = _level.ToString();
                gameObject.layer = 20 + _level;

                UpdateBallColor();
                UpdateTrailColor();
            }
        }
    }
    public int _level = 1;

    public int completeLevel = 11;

    float scale
    {
        get { return _scale; }
        set
        {
            // Keeps scale within 0..1; going past either end stops both animations.
            if (value <= 1 && value >= 0)
            {
                _scale = value;
            }
            else if (value > 1)
            {
                _scale = 1;
                isShowAnimation = false;
                isHideAnimation = false;
            }
            else if (value < 0)
            {
                _scale = 0;

                if (isHideAnimation)
                {
                    // A finished hide animation removes this Ball component.
                    Destroy(this);
                }

                isShowAnimation = false;
                isHideAnimation = false;
            }

            this.transform.localScale = new Vector3(_scale, _scale, 1);
        }
    }
    float _scale = 1;
    bool isShowAnimation = false;
    bool isHideAnimation = false;

    public void UpdateTheme(bool isDark) {
        var ballShadowObject = subObject.transform.Find("BallShadow").gameObject;
        ballShadowObject.GetComponent<SpriteRenderer>().sprite = isDark ? ballShadowDark : ballShadowLight;
    }
    void Start()
    {
        if (isIgnoreBottomWall)
        {
            IgnoreBottomWall(true);
        }

        var ballShadowObject = subObject.transform.Find("BallShadow").gameObject;
        ballShadowObject.GetComponent<SpriteRenderer>().sprite = ThemeManager.instance.isDark ? ballShadowDark : ballShadowLight;

        var ballCollide = transform.Find("Ball").GetComponent<BallCollide>();
        ballCollide.ballIsTargetEventHandler += ballIsTargetEventHandler;

        UpdateBallColor();
        UpdateTrailColor();
    }

    void Update()
    {
        // A merge destroys the Rigidbody2D, so from then on Update returns early and no longer
        // animates.
        var rigidbody2D = gameObject.GetComponent<Rigidbody2D>();
        if (rigidbody2D == null)
        {
            return;
        }

        // Holds the sub object (level text and shadow) upright while the body rotates.
        subObject.transform.eulerAngles = new Vector3(0, 0, 0);

        lastVelocity = rigidbody2D.velocity;

        if (isShowAnimation || isHideAnimation)
        {
            // 0.4 s takes scale from 0 to 1; at 60 fps each frame adds about 0.042.
            scale += Time.deltaTime / 0.4f * (isShowAnimation ? 1 : -1);
        }

        var animator = subObject.GetComponent<Animator>();

        if (!animator.GetBool("IsBoom") && !animator.GetBool("IsBigBoom"))
        {
            // Animation speed follows ball speed: 8 units/s plays at 2×. It is left at 1 once a
            // boom animation starts.
            animator.speed = rigidbody2D.velocity.magnitude / 4;
        }
    }

    void ballIsTargetEventHandler(Ball otherBall)
    {
        if (otherBall && otherBall.index != this.index && otherBall.level == this.level)
        {
            // The slower ball of an equal-level pair is the one absorbed. At exactly equal speeds
            // neither merges unless both are at completeLevel.
            var isBoomThread = this.lastVelocity.magnitude < otherBall.lastVelocity.magnitude;

            // At completeLevel both balls take this branch, since each one's handler runs for the
            // other.
            if (isBoomThread || this.level == completeLevel)
            {
                gameObject.GetComponent<CircleCollider2D>().enabled = false;
                Destroy(gameObject.GetComponent<Rigidbody2D>());

                subObject.transform.Find("BallBorder").gameObject.SetActive(false);
                subObject.transform.Find("BallShadow").gameObject.SetActive(false);
                
                this.isShow = false;

                var animator = subObject.GetComponent<Animator>();
                animator.speed = 1;

                // Two level-3 balls: the slower plays "IsBoom" and the faster becomes level 4.
                if (this.level != completeLevel)
                {
                    animator.SetBool("IsBoom", true);
                    otherBall.level += 1;
                }
                else if (isBoomThread)
                {
                    animator.SetBool("IsBigBoom", true);

                    var ballPosition = gameObject.transform.position;
                    // Every Rigidbody2D within 100 units of the slower ball is pushed outward with
                    // force 700.
                    var colliders = Physics2D.OverlapCircleAll(new Vector2(ballPosition.x, ballPosition.y), 100);

                    foreach (var collider in colliders)
                    {
                        if (collider.GetComponent<Rigidbody2D>())
                        {
                            collider.GetComponent<Rigidbody2D>().AddExplosionForce(700f, ballPosition, 100f);
                        }
                    }
                }
                else
                {
                    // The faster of two completeLevel balls just hides its visuals and leaves the
                    // big boom to the slower one.
                    subObject.SetActive(false);
                }

                subObject.GetComponent<AudioSource>().Play();
                subObject.GetComponent<CircleCollider2D>().enabled = false;

                var trailRenderer = trailObject.GetComponent<TrailRenderer>();
                // Waits for the trail's length in time so the trail can fade out, or 0.5 s when
                // the trail has no time set.
                if (trailRenderer.time > 0)
                {
                    Destroy(gameObject, trailRenderer.time);
                } else
                {
                    Destroy(gameObject, 0.5f);
                }

                ballIsBoomEventHandler(gameObject, otherBall.gameObject);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Any trigger or collision exit restores collision with the start wall, not only leaving
        // that wall.
        IgnoreBottomWall(false);
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        IgnoreBottomWall(false);
    }

    // 碰撞发出声音
    private void OnCollisionEnter2D(Collision2D other)
    {
        // Impacts at speed 1 or below stay silent; the second argument is speed / 5, so a speed of
        // 5 passes 1.
        if (lastVelocity.magnitude > 1) {
            SoundManager.instance.Play(1, lastVelocity.magnitude / 5);
        }
    }

    void UpdateBallColor()
    {
        var spriteRenderer = subObject.GetComponent<SpriteRenderer>();

        // Parallel color arrays are indexed by level − 1, so level 1 uses element 0 of each. All
        // three need as many entries as ballColors.
        spriteRenderer.material.SetColor("_BallColor", ballColors[level - 1]);
        spriteRenderer.material.SetColor("_BallShadowColor", ballShadowColors[level - 1]);
        spriteRenderer.material.SetColor("_BallHighlightColor", ballHighlightColors[level - 1]);
    }

    void UpdateTrailColor()
    {
        var trailRenderer = trailObject.GetComponent<TrailRenderer>();
        trailRenderer.material.SetColor("_Color", ballColors[level - 1]);
    }

    void IgnoreBottomWall(bool ignore)
    {
        if (startIgnoreWallObject == null)
        {
            return;
        }

        var ballCollider = this.gameObject.GetComponent<CircleCollider2D>();
        var wallCollider = this.startIgnoreWallObject.GetComponent<BoxCollider2D>();

        Physics2D.IgnoreCollision(ballCollider, wallCollider, ignore);
    }

    public void show()
    {
        // Starts from zero size; Update grows the ball to full size.
        scale = 0;
        isShowAnimation = true;
        isHideAnimation = false;
    }

    public void hide()
    {
        // Starts from full size; Update shrinks the ball to zero, which then removes this
        // component.
        scale = 1;
        isShowAnimation = false;
        isHideAnimation = true;
    }
}

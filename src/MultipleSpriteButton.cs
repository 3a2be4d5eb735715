/*
 * Sets the sprite on this object's Image by index. It takes the sprite from the dark set when the
 * theme is dark and that set is non-empty, and from the normal set otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultipleSpriteButton : MonoBehaviour
{
    [SerializeField]
    private Sprite[] sprites;

    [SerializeField]
    private Sprite[] darkSprites;

    private Sprite[] currentSprites
    {
        get
        {
            if (darkSprites.Length > 0)
            {
                return ThemeManager.instance.IsDark ? darkSprites : sprites;
            }

            return sprites;
        }
    }

    private int _currentSpriteIndex;
    public int currentSpriteIndex
    {

        set
        {
            // The index must be valid in whichever array is current.
            GetComponent<Image>().sprite = currentSprites[value];
            _currentSpriteIndex = value;


        }
    }



}

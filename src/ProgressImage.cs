/*
 * Shows a fill level by sliding this object left. Progress is clamped to 0..1 and sets local x to
 * -(1 - progress) * (width - 1), so with width 27 a progress of 0.5 puts it at -13.
 */
using UnityEngine;

public class ProgressImage : MonoBehaviour
{
    [SerializeField]
    private float width = 27;

    private float _progress = 1;
    public float progress
    {

        get
        {
            return _progress;

        }

        set
        {
            if (value <= 1 && value >= 0)
            {
                _progress = value;
            }
            else if (value > 1)
            {
                _progress = 1;
            }
            else if (value < 0)
            {
                _progress = 0;
            }

          

            var pos = transform.localPosition;
            transform.localPosition = new Vector3(-(1 - _progress) * (width-1), pos.y, pos.z);
        }
    }



    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Progress rises by 0.5 per second until the setter clamps it at 1, so a bar set to 0
        // refills in two seconds.
        progress = _progress + 0.5f * Time.deltaTime;
    }
}

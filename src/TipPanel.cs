/*
 * Animates a panel in and out with DOTween. Enabling the panel grows it from zero to full size
 * over 0.5 seconds, and hide shrinks it back over 0.5 seconds before destroying or deactivating
 * it. The two events report when each animation finishes.
 */
using DG.Tweening;
using UnityEngine;

public class TipPanel : MonoBehaviour
{
    public bool isAutoDestroy = true;
    public delegate void ShowCompletedEventHandler();
    public delegate void HideEventHandler();
    public event HideEventHandler hideEventHandler;
    public event ShowCompletedEventHandler showCompletedEventHandler;

    private void OnEnable()
    {
        show();
    }

    public void OnDestroyClick()
    {
        hide();
    }

    private void show()
    {
        this.transform.localScale = Vector3.zero;
        Tween t = this.transform.DOScale(1, 0.5f);
        t.onComplete += () =>
        {
            if (showCompletedEventHandler != null)
            {
                showCompletedEventHandler();
            }
        };
    }

    public void hide()
    {
        Tween t = this.transform.DOScale(0, 0.5f);
        t.onComplete += () =>
        {
            if (hideEventHandler != null)
            {
                hideEventHandler();
            }
            // With isAutoDestroy off, the object is only deactivated, so enabling it again replays
            // the show animation through OnEnable.
            if (isAutoDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }

        };
    }

   

}

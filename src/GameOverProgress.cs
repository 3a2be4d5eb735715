/*
 * Runs a four-second linear scale tween to 1 and raises gameOverProgressFinishEventHandler when it
 * completes. startPlay builds the tween once with auto-kill off so it can be reused, then plays it
 * forward. clear jumps back to the start and upend plays in reverse. Both do nothing before the
 * first startPlay.
 */
using UnityEngine;

using DG.Tweening;

public class GameOverProgress : MonoBehaviour
{
    Tween _tweener;
    public bool progressing = false;

    public delegate void GameOverProgressFinishEventHandler();
    public event GameOverProgressFinishEventHandler gameOverProgressFinishEventHandler;

    public void startPlay()
    {
        if (_tweener == null)
        {
            _tweener = transform.DOScale(1, 4);
            _tweener.SetEase(Ease.Linear);
            _tweener.Pause();
            _tweener.SetAutoKill(false);

            _tweener.onComplete += () => {
                if (gameOverProgressFinishEventHandler != null)
                {
                    gameOverProgressFinishEventHandler();
                }
            };
        }

        progressing = true;
        _tweener.PlayForward();
    }

    public void clear()
    {
        if (_tweener == null)
        {
            return;
        }

        progressing = false;
        _tweener.Goto(0, false);
    }

    public void upend()
    {
        if (_tweener == null)
        {
            return;
        }

        progressing = false;
        _tweener.PlayBackwards();
    }
}

/*
 * Sends the shoot button to GManager.shootBall while the game manager object is active. When only
 * the main manager object is active, the click does nothing.
 */
using UnityEngine;

public class ControlManager : MonoBehaviour
{
    [SerializeField]
    GameObject gameMangerObject;

    [SerializeField]
    GameObject mainManagerObject;

    public void OnShootClick()
    {
        if (gameMangerObject.activeSelf)
        {
            var gameMangerScript = gameMangerObject.GetComponent<GManager>();
            gameMangerScript.shootBall();
        }
        else if (mainManagerObject.activeSelf)
        {
        }
    }
}

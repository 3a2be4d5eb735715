/*
 * Keeps its object alive across scene loads, then calls WQMessenger.Cleanup each time Unity
 * reports a newly loaded scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class WQMessengerHelper : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void OnLevelWasLoaded(int unused)
    {
        WQMessenger.Cleanup();
    }
}

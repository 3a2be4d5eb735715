using UnityEngine;

public class Line : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Logs the pointer's screen x and its world x every frame.
        Debug.Log(Input.mousePosition.x);
        Vector3 v = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,1));
        Debug.Log(v.x);


    }


}

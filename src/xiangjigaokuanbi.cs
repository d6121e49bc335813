using UnityEngine;

public class xiangjigaokuanbi : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Fixes the main camera to a 3:2 width-to-height ratio whatever the window size.
        Camera.main.aspect = 1.5f;
    }

    // Update is called once per frame
    void Update()
    {

    }
}

using UnityEngine;

public class Screw : MonoBehaviour
{
    public GameObject Wheel;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    
    /// <summary>
    /// On Player entry, sets its isScrew and enables Wheel's BoxCollider; both components must
    /// exist.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<mask_centre>().isScrew = true;
            Wheel.GetComponent<BoxCollider>().enabled = true;
        }
    }
    
}

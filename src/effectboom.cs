using UnityEngine;

public class effectboom : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Not called from this script; must be invoked from outside, such as an animation event, so
    /// the effect removes its own object.
    /// </summary>
    void destory()
    {

        Destroy(this.gameObject);

    }
}

using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using Manager;

/// <summary>
/// Has no behaviour yet; the pointer and text imports are not used.
/// </summary>
public class PointEnter : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

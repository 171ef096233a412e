/*
 * Gives derived characters a facing direction and a Rigidbody2D, and launches them along their
 * local right axis at a chosen speed.
 */
using Core;
using UnityEngine;

namespace Character
{
    public abstract class BaseCharacter : MonoBehaviour
    {
        public EDirection direction;
        public Rigidbody2D rb;
        public void Awake()
        {
            
        }

        public void Start()
        {
            rb = GetComponent<Rigidbody2D>();
        }

        void Update()
        {
        }

        public void SetShootSpeed(float speed)
        {
            // Looks up the body here too, in case this is called before Start has run.
            if (rb == null)
                rb = GetComponent<Rigidbody2D>();
            // Rotated 90 degrees, transform.right points up, so a speed of 5 moves the body upward
            // at 5 units per second.
            rb.velocity = transform.right * speed;
        }
    }
}

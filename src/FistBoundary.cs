using UnityEngine;

namespace LanleVo
{
    public class FistBoundary : MonoBehaviour
    {
        [SerializeField]
        private Collider2D fistBoundaryCollider;

        void OnCollisionStay2D(Collision2D other)
        {
            // Toggle the trigger off and back on again because Rigidbody physics
            // tend to push an obstacle back inside the boundary box when they
            // bounce
            fistBoundaryCollider.enabled = false;
            // Toggling off and on makes physics re-evaluate the contact, so a body pushed back
            // inside the box is not kept stuck.
            fistBoundaryCollider.enabled = true;
        }
    }
}

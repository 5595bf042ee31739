/*
 * Pushes a boat when the player-hit event names an object tagged "BoatController": the handler
 * stores the hit direction and arms a flag, and the next physics step applies one force along it
 * and disarms the flag.
 */
using UnityEngine;

public class BoatController : MonoBehaviour
{
    [SerializeField] private Rigidbody rb;
    [SerializeField] private float speed;

    private Vector3 direction;
    private bool canMove;

    private void Start()
    {
        GameEvents.Cur.onPlayerHitSomething += (GameObject gameObject, Vector3 direction) =>
        {
            if(gameObject.CompareTag("BoatController"))
            {
                this.direction = direction;
                canMove = true;
            }
        };
    }

    private void FixedUpdate()
    {
        if(canMove)
        {
            rb.AddForce(direction * speed * Time.deltaTime);
            canMove = false;
        }
    }
}

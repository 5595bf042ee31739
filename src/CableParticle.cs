using UnityEngine;

/// <summary>
/// One Verlet particle of the cable. A free particle keeps moving by its last displacement plus
/// gravity; a bound particle sits on its transform.
/// </summary>
public class CableParticle
{
    private Vector3 position;
    private Vector3 oldPosition;
    private Transform boundTo;

    public Vector3 Position { get => position; set => position = value; }

    public CableParticle(Vector3 newPosition)
    {
        position = newPosition;
        oldPosition = newPosition;
    }

    public void Bind(Transform to)
    {
        boundTo = to;
        position = to.position;
        oldPosition = to.position;
    }

    public bool IsFree()
    {
        return boundTo == null;
    }

    public void UpdateVerlet(Vector3 gravityDisplacement)
    {
        if (IsFree())
        {
            Vector3 newPosition = position + (position - oldPosition) + gravityDisplacement;
            oldPosition = position;
            position = newPosition;
        }
        else
        {
            oldPosition = position;
            position = boundTo.position;
        }
    }
}

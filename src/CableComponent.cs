/*
 * Simulates and draws a sagging rope between a start transform and an end transform using Verlet
 * particles. FixedUpdate integrates gravity and then pulls neighbouring particles to the segment
 * length. Update recomputes that length from the current endpoint distance times a slack factor
 * and copies the particle positions into the LineRenderer. Fishing events move the end between a
 * rest position and the real end point and switch the slack between its baiting and catching
 * values. Particles are rebuilt in place by ResetCableParticles whenever the line returns to rest.
 */
using System;
using TMPro;
using UnityEngine;

public class CableComponent : MonoBehaviour
{
    [SerializeField]
    private float cableLength = .5f;

    [SerializeField]
    private float minCableLength = .5f;

    [SerializeField]
    private int totalSegments = 5;
    
    [SerializeField]
    private float segmentsPerUnit = 2;
    
    [SerializeField]
    private float cableWidth = 0.1f;

    [SerializeField]
    private int verletIterations = 1;
    
    [SerializeField]
    private int solverIterations = 1;

    /// <summary>
    /// Multiplies the endpoint distance to give cable length. Values under 1 make the cable shorter
    /// than the gap, so it is pulled taut instead of sagging.
    /// </summary>
    private float slack = 1f;

    [SerializeField]
    [Range(0.9f, 1f)]
    private float slackBaiting = 1f;

    [SerializeField]
    [Range(0.9f, 1f)]
    private float slackCatching = 1f;
    
    [SerializeField]
    private Transform startPoint;

    [SerializeField]
    private Transform restPosition;
    
    [SerializeField]
    private Transform endPoint;

    [SerializeField]
    private Material cableMaterial;
    
    private int segments;

    private float lastSegments;

    private LineRenderer line;

    private CableParticle[] points;

    /// <summary>
    /// Holds the serialized end point, while endPoint itself swaps between this and restPosition.
    /// </summary>
    private Transform realEndPoint;
    
    private void Start()
    {
        realEndPoint = endPoint;
        // The cable starts attached to the rest position, so InitCableParticles lays it toward
        // restPosition.
        endPoint = restPosition; 
        
        lastSegments = segments;
        slack = slackBaiting;
        
        InitCableParticles();
        InitLineRenderer();

        GameEvents.Cur.onFishingStateChanged += (FishingState newState, FishProperties fishProperties) =>
        {
            if (newState != FishingState.Idle)
            {
                if (newState == FishingState.ChargingThrow)
                {
                    endPoint = realEndPoint;
                    slack = slackBaiting;
                    // Rebinds the last particle so the simulation follows the real end point, not
                    // the rest position.
                    points[segments].Bind(endPoint.transform);
                }
            }
            else
            {
                endPoint = restPosition;
                slack = slackBaiting;
                ResetCableParticles();
            }
        }; 
                
        GameEvents.Cur.onFishingStarted += () =>
        {
            endPoint = realEndPoint; 
            slack = slackBaiting;
            points[segments].Bind(endPoint.transform);
        };
        
        GameEvents.Cur.onFishHooked += () =>
        {
            slack = slackCatching;
        };

        GameEvents.Cur.onCaughtAnimationStart += () =>
        {
            endPoint = restPosition;
            slack = slackBaiting;
            ResetCableParticles();
        };        
        
        GameEvents.Cur.onResetState += () =>
        {
            endPoint = restPosition; 
            slack = slackBaiting;
            ResetCableParticles();
        };
    }

    private void InitCableParticles()
    {
        // A positive totalSegments wins, otherwise the count comes from length. For example,
        // cableLength 0.5 times segmentsPerUnit 2 gives 1 segment.
        if (totalSegments > 0)
        {
            segments = totalSegments;
        }
        else
        {
            segments = Mathf.CeilToInt(cableLength * segmentsPerUnit);    
        }

        Vector3 direction = (endPoint.position - startPoint.position).normalized;
        float segmentLength = cableLength / segments;

        // There is one more particle than segments, so both ends get a particle.
        points = new CableParticle[segments + 1];
        
        for (int i = 0; i <= segments; i++)
        {
            Vector3 positionOffset = startPoint.position + direction * (segmentLength * i);
            points[i] = new CableParticle(positionOffset);
        }

        CableParticle startParticle = points[0];
        CableParticle endParticle = points[segments];
        
        startParticle.Bind(startPoint.transform);
        endParticle.Bind(endPoint.transform);
    }
    
    private void ResetCableParticles()
    {
        // On reset the particles are laid along the start point's forward axis, not toward the end
        // point.
        Vector3 direction = (startPoint.forward).normalized;
        float segmentLength = cableLength / segments;

        for (int i = 0; i <= segments; i++)
        {
            Vector3 positionOffset = startPoint.position + direction * (segmentLength * i);
            points[i].Position = positionOffset;
        }

        CableParticle startParticle = points[0];
        CableParticle endParticle = points[segments];
        
        startParticle.Bind(startPoint.transform);
        endParticle.Bind(endPoint.transform);
    }

    private void InitLineRenderer()
    {
        line = gameObject.GetComponent<LineRenderer>();
        line.startWidth = cableWidth; 
        line.endWidth = cableWidth; 
        line.positionCount = segments + 1;
        line.material = cableMaterial;
        line.GetComponent<Renderer>().enabled = true;
    }

    private void Update()
    {
        // For example, endpoints 2 apart with slack 0.95 give length 1.9, which is then raised to
        // at least minCableLength.
        cableLength = Vector3.Distance(startPoint.position, endPoint.position) * slack;
        cableLength = Mathf.Max(minCableLength, cableLength);

        RenderCable();
    }
    
    private void RenderCable()
    {
        for (int i = 0; i < segments + 1; i++)
        {
            line.SetPosition(i, points[i].Position);
        }
    }

    private void FixedUpdate()
    {
        // Each iteration runs one integration step followed by the full constraint solve.
        for (int i = 0; i < verletIterations; i++)
        {
            VerletIntegrate();
            SolveConstraints();
        }
    }

    private void VerletIntegrate()
    {
        // Gravity is applied as a displacement of dt squared times g, the form a Verlet step adds
        // directly to position.
        Vector3 gravityDisplacement = Time.fixedDeltaTime * Time.fixedDeltaTime * Physics.gravity;

        foreach (CableParticle particle in points)
        {
            particle.UpdateVerlet(gravityDisplacement);
        }
    }

    private void SolveConstraints()
    {
        for (int i = 0; i < solverIterations; i++)
        {
            SolveDistanceConstraint();
        }
    }

    private void SolveDistanceConstraint()
    {
        // The segment length follows the cableLength set in Update, so the rope lengthens and
        // shortens live.
        float segmentLength = cableLength / segments;

        for (int i = 0; i < segments; i++)
        {
            CableParticle particleA = points[i];
            CableParticle particleB = points[i + 1];

            SolveDistanceConstraint(particleA, particleB, segmentLength);
        }
    }

    /// <summary>
    /// Moves particles along their joining vector by the fraction of the length error. For example,
    /// target 0.1 at distance 0.2 gives difference 0.5, so each free particle moves a quarter of
    /// the gap and they end 0.1 apart. If only one particle is free, it takes the whole correction.
    /// Particles for which IsFree is false are not moved.
    /// </summary>
    private void SolveDistanceConstraint(CableParticle particleA, CableParticle particleB, float segmentLength)
    {
        Vector3 pointAToPointB = particleB.Position - particleA.Position;
        float currentDistance = pointAToPointB.magnitude;
        float difference = (currentDistance - segmentLength) / currentDistance;
        
        if (particleA.IsFree() && particleB.IsFree())
        {
            particleA.Position += difference * .5f * pointAToPointB;
            particleB.Position -= difference * .5f * pointAToPointB;
        } else if (particleA.IsFree())
        {
            particleA.Position += difference * pointAToPointB;
        } else if (particleB.IsFree())
        {
            particleB.Position -= difference * pointAToPointB;
        }
    }
}

// Stand-in for the engine's animation constraints (UnityEngine.Animations) and the animation
// rigging package (UnityEngine.Animations.Rigging). Plain: constraints keep their weights, targets
// and sources.
using System.Collections.Generic;

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform;
        public float weight;
    }

    public class LookAtConstraint : Behaviour
    {
        public readonly List<ConstraintSource> sources = new List<ConstraintSource>();

        public int AddSource(ConstraintSource source)
        {
            sources.Add(source);
            return sources.Count - 1;
        }
    }
}

namespace UnityEngine.Animations.Rigging
{
    public interface IRigConstraint
    {
        float weight { get; set; }
    }

    public struct WeightedTransform
    {
        public Transform transform;
        public float weight;

        public WeightedTransform(Transform transform, float weight)
        {
            this.transform = transform;
            this.weight = weight;
        }
    }

    public class RigConstraint<TJob, TData, TBinder> : MonoBehaviour, IRigConstraint where TData : struct
    {
        public TData m_Data;
        public float m_Weight = 1f;

        public ref TData data => ref m_Data;
        public float weight { get => m_Weight; set => m_Weight = Mathf.Clamp01(value); }
    }

    public struct ChainIKConstraintJob { }
    public class ChainIKConstraintJobBinder { }

    public struct ChainIKConstraintData
    {
        public Transform target;
    }

    public class ChainIKConstraint : RigConstraint<ChainIKConstraintJob, ChainIKConstraintData, ChainIKConstraintJobBinder> { }

    public struct MultiAimConstraintJob { }
    public class MultiAimConstraintJobBinder { }

    public struct MultiAimConstraintData
    {
        public Transform constrainedObject;
    }

    public class MultiAimConstraint : RigConstraint<MultiAimConstraintJob, MultiAimConstraintData, MultiAimConstraintJobBinder> { }

    public class RigBuilder : MonoBehaviour
    {
        public int buildCount;

        public bool Build()
        {
            buildCount++;
            return true;
        }
    }
}

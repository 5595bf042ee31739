// Stand-in for the camera package (Cinemachine 2.x): virtual cameras with their pipeline
// components, the brain, and target groups. Plain: they keep the values set on them.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        public bool IsBlending => false;
    }

    /// <summary>A pipeline stage of a virtual camera; it sits on the camera's object.</summary>
    public class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineComposer : CinemachineComponentBase { }

    public class CinemachineGroupComposer : CinemachineComposer
    {
        public float m_GroupFramingSize = 0.8f;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        public struct Target
        {
            public Transform target;
            public float weight, radius;
        }

        public List<Target> m_Targets = new List<Target>();

        public void AddMember(Transform t, float weight, float radius) => m_Targets.Add(new Target { target = t, weight = weight, radius = radius });
        public void RemoveMember(Transform t) => m_Targets.RemoveAll(x => x.target == t);
    }
}

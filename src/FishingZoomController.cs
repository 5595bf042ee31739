/*
 * Widens or tightens Cinemachine group framing while a fish is being caught. Start collects the
 * CinemachineGroupComposer of each listed virtual camera. During Catching, each physics step sets
 * their framing size from the fishing component's catch build-up; in other states the default size
 * is applied.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;

public class FishingZoomController : MonoBehaviour
{
    [SerializeField]
    private CinemachineVirtualCamera[] cinemachineCameras;
    [SerializeField]
    private Fishing fishing;
    [SerializeField]
    private float maxFramingSize;
    [SerializeField]
    private float minFramingSize;
    [SerializeField]
    private float defaultFramingSize;
    [SerializeField]
    private float speed;

    private List<CinemachineGroupComposer> groupComposers;
    private bool zoomIsDefault;

    private void Start()
    {
        groupComposers = new List<CinemachineGroupComposer>();
        zoomIsDefault = true;

        foreach (var item in cinemachineCameras)
        {
            groupComposers.Add(item.GetCinemachineComponent<CinemachineGroupComposer>());
        }
    }

    private void FixedUpdate()
    {
        if(fishing.FishingState == FishingState.Catching)
        {
            // The build-up is scaled by speed and clamped to 0..1. With min 10, max 30, speed 1
            // and build-up 0.5, the framing size is 20.
            float newGroupFrameSize = Mathf.Lerp(minFramingSize, maxFramingSize, Mathf.Clamp(fishing.CatchBuildUp * speed, 0, 1));

            foreach (var item in groupComposers)
            {
                item.m_GroupFramingSize = newGroupFrameSize;
            }
        }
        else if(zoomIsDefault)
        {
            zoomIsDefault = true;
            foreach (var item in groupComposers)
            {
                item.m_GroupFramingSize = defaultFramingSize;
            }
        }
    }
}

/*
 * Fish asset made from the Create menu that adds size, catching, movement and leap tuning to the
 * inventory fields, plus size rolling. GetNewSize stores a random scale on the asset itself, so
 * CurSize and GetDescription show the latest roll to everything that references this asset.
 * FishCatchingStage pairs a speed with a precision for one catching stage.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Fish", order = 1)]
public class FishProperties : InventoryProp
{
    [SerializeField] public float size;
    [SerializeField] public float inventoryScale;
    [SerializeField] public float maxScaleVariation;

    [Header("Catching")]
    [SerializeField] public float minBaitTime;
    [SerializeField] public float maxBaitTime;
    [SerializeField] public float catchGap;
    [SerializeField] public int catchingStages;
    [SerializeField] public FishCatchingStage[] catchingStages_1;
    [SerializeField] public float angleThreshold;
    [SerializeField] public float catchingBuildUpRate;
    [SerializeField] public float fleaTime;
    [SerializeField, Range(0.0f, 1.0f)] public float rumbleFeedback;
    [SerializeField] public float bucketAngleThreshold;
    [SerializeField] public float minBucketAngle;
    [SerializeField] public float maxBucketAngle;

    [Header("Movement")]
    [SerializeField] public float speed;
    [SerializeField, Range(0.0f, 1.0f)] public float speedBeingPulled;
    [SerializeField] public float foundRecoilSpeed;
    [SerializeField] public float minSwimRate;
    [SerializeField] public float maxSwimRate;
    [SerializeField] public float minAngleDirectionChange;
    [SerializeField] public float maxAngleDirectionChange;
    [SerializeField] public float pullFeedbackSpeed;
    [SerializeField] public bool canChangeDirectionWithTime;
    [SerializeField] public float changeDirectionTime;

    [Header("Leap")]
    [Range(1f, 4f)] public float leapSpeed;

    /// <summary>
    /// Stays 0 until GetNewSize runs, so CurSize and the description show size 0 before the first
    /// roll.
    /// </summary>
    float curScale;
    public float CurSize => size * curScale;

    /// <summary>
    /// Rolls a scale between 1 and maxScaleVariation, rounds it to two decimals, and returns the
    /// scale rather than the size; with size 10 and a roll of 1.3749, curScale becomes 1.37 and
    /// CurSize 13.7.
    /// </summary>
    public float GetNewSize()
    {
        curScale = (UnityEngine.Random.Range(1f, maxScaleVariation));
        curScale = (float)System.Math.Round(curScale, 2);
        return curScale;
    }

    public string GetDescription()
    {
        return $"{description}.\nName: {propName}, Size: {CurSize}.";
    }
}

[System.Serializable]
public class FishCatchingStage
{
    public float speed;
    public float precision;
}

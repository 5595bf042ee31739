/*
 * Small numeric helpers: mapping a value to and from its 0 to 1 position in a range, and advancing
 * a clamped 0 to 1 build-up by one fixed time step, either back and forth or one way.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DictionaryEditorInput<T, F>
{
    public F value;
    public T key;
}

public class MathUtils
{
    /// <summary>
    /// Example: 5 in the range 0 to 10 gives 0.5; min and max must differ.
    /// </summary>
    public static float GetNormalizedProportion(float value, float min, float max)
    {
        return (value - min) / (max - min);
    }

    public static float GetValueFromPercentage(float percentage, float min, float max)
    {
        return (min + (max - min) * (percentage));
    }

    public static void HandleBuildUpCircular(float factor, ref int direction, ref float buildUp)
    {
        buildUp = buildUp + (factor * Time.fixedDeltaTime * direction);
        buildUp = Mathf.Clamp(buildUp, 0, 1);

        // With factor 1 and a step of 0.02, 0.99 rises to 1.01, clamps to 1, and direction flips
        // to -1.
        if (buildUp == 1 || buildUp == 0)
        {
            direction *= -1;
        }
    }

    public static void HandleBuildUpLinear(float factor, int direction, ref float buildUp)
    {
        buildUp = buildUp + (factor * Time.fixedDeltaTime * direction);
        buildUp = Mathf.Clamp(buildUp, 0, 1);
    }
}

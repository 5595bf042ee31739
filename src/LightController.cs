/*
 * Fades the ManagedLight components found at Start toward a shared day or night level. A
 * time-state event sets that level to 0 for day or 1 for night and turns processing back on.
 * Update then lerps each light toward the level times its own targetIntencity.
 */
using UnityEngine;

public class LightController : MonoBehaviour
{
    [SerializeField]
    private ManagedLight[] lights;
    [SerializeField]
    private float speed;
    private float lightIntencityTarget;

    /// <summary>
    /// Set while any light still has to move. Update clears it and sets it again for each light
    /// that is still short of its goal.
    /// </summary>
    private bool canProcess;

    private void Start() 
    {
        canProcess = true;    
        lights = FindObjectsOfType<ManagedLight>();

        GameEvents.Cur.onTimeStateChanged += (TimeState state) =>
        {
            canProcess = true;
            switch(state)
            {
                case TimeState.DAY :
                    lightIntencityTarget = 0;
                    break;
                case TimeState.NIGHT :
                    lightIntencityTarget = 1;
                    break;
                
            }
        };       
    }

    private void Update()
    {
        // The copy is taken before clearing, so this frame still walks every light while the loop
        // decides whether the next frame must.
        bool processAll = canProcess;
        canProcess = false;
        foreach(ManagedLight managedLight in lights)
        {
            // Once every light has reached its level, only the alwaysUpdate lights are followed
            // until the next time change.
            if(!processAll && !managedLight.alwaysUpdate)
            {
                continue;
            }

            // Example: at night, targetIntencity 2 gives a goal of 2. By day the goal is 0.
            float newIntencity = lightIntencityTarget * managedLight.targetIntencity;
            managedLight.lightObject.intensity = Mathf.Lerp(managedLight.lightObject.intensity, newIntencity, Time.deltaTime * speed);

            // Lerp by deltaTime only approaches the target, so within 0.1 it snaps.
            if(Mathf.Abs(managedLight.lightObject.intensity - newIntencity) < 0.1f)
            {
                managedLight.lightObject.intensity = newIntencity;
            }
            else
            {
                canProcess = true;
            }
        }
    }
}

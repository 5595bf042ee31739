using UnityEngine;

/// <summary>
/// Eases every ManagedLight towards zero by day and towards its own targetIntencity by night.
/// </summary>
public class LightController : MonoBehaviour
{
    [SerializeField]
    private ManagedLight[] lights;
    [SerializeField]
    private float speed;
    private float lightIntencityTarget;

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
        foreach(ManagedLight managedLight in lights)
        {
            // Once canProcess is false the loop stops at the first light that is not alwaysUpdate,
            // so the lights after it are skipped that frame too.
            if(!canProcess && !managedLight.alwaysUpdate)
            {
                break;
            }

            float newIntencity = lightIntencityTarget * managedLight.targetIntencity;
            managedLight.lightObject.intensity = Mathf.Lerp(managedLight.lightObject.intensity, newIntencity, Time.deltaTime * speed);

            // Lerp by deltaTime only approaches the target, so within 0.1 it snaps, and then stops
            // the non-alwaysUpdate lights until the next time change.
            if(Mathf.Abs(managedLight.lightObject.intensity - newIntencity) < 0.1f)
            {
                managedLight.lightObject.intensity = newIntencity;

                canProcess = false;
            }
        }
    }
}

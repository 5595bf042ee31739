using UnityEngine;

public class SplashEffectController : MonoBehaviour
{
    [SerializeField] private ParticleSystem splashEffect;

    // Start is called before the first frame update
    void Start()
    {
        GameEvents.Cur.onFloatHitWater += () =>
        {
            splashEffect.Play();
        };    
    }
   
}

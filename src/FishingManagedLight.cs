/*
 * Turns the light on while fishing is in Baiting, Throw, ThrowReady, Catching or ChargingThrow,
 * and off in any other state.
 */
using UnityEngine;

public class FishingManagedLight : ManagedLight
{
    public override void Start()
    {
        GameEvents.Cur.onFishingStateChanged += (FishingState newState, FishProperties prop) =>
        {
            switch (newState)
            {
                case FishingState.Baiting:
                case FishingState.Throw:
                case FishingState.ThrowReady:
                case FishingState.Catching:
                case FishingState.ChargingThrow:
                    turnOn();
                    break;
                default:
                    turnOff();
                    break;
            }
        };

        // base.Start stores the original target intensity that turnOn restores, and takes the
        // Light component.
        base.Start();
    }
}

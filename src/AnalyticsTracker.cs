using UnityEngine;
using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;

/// <summary>
/// Counts currency picked up since the last death. It subscribes in Start, so events raised before
/// then are not counted.
/// </summary>
public class AnalyticsTracker : MonoBehaviour
{

    int currencyCollectedInRun;

    void Start()
    {
        SingletonClass<GameEventManager>.Instance.Subscribe("OnCurrencyPickup", AddCurrencyEndpoint);
        SingletonClass<GameEventManager>.Instance.Subscribe("OnDeath", OnDeathEndpoint);
    }

    void OnDestroy()
    {
        // The manager outlives this object, so the handlers leave it with this object.
        if (SingletonClass<GameEventManager>.InstanceExists())
        {
            SingletonClass<GameEventManager>.Instance.Unsubscribe("OnCurrencyPickup", AddCurrencyEndpoint);
            SingletonClass<GameEventManager>.Instance.Unsubscribe("OnDeath", OnDeathEndpoint);
        }
    }

    /// <summary>
    /// Adds to the amount of currency the player collected in their run, for later logging
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void AddCurrencyEndpoint(object sender, GameEventArgs args)
    {
        // Arg 0 must be a boxed int, or the unboxing cast throws. The sum wraps silently on
        // overflow.
        currencyCollectedInRun += (int)args.GetArg(0);
    }

    /// <summary>
    /// Resets the amount of currency collected in the player's run
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    void OnDeathEndpoint(object sender, GameEventArgs args)
    {
        currencyCollectedInRun = 0;
    }
}

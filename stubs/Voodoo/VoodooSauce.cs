// Stand-in for the VoodooSauce ad and privacy SDK: GDPR applicability comes from the GdprApplies setting,
// every call is recorded in Calls (cleared on Engine.OnReset), the privacy settings screen closes at once,
// and cross-promo has no game to show (it reports failure).
using System;
using System.Collections.Generic;
using UnityEngine;
using Voodoo.Sauce.Internal.CrossPromo.Models;

namespace Voodoo.Sauce.Internal.CrossPromo.Models
{
    public class GameModel
    {
        public string name;
    }

    public class AssetModel
    {
        public GameModel game;
    }
}

namespace Voodoo.Sauce.Internal.Privacy
{
    internal static class NamespacePlaceholder
    {
    }
}

public static class VoodooSauce
{
    // Setting: whether GDPR applies to this player.
    public static bool GdprApplies;
    // "RequestGdprApplicability", "ShowGDPRSettings", "ShowCrossPromo", "HideCrossPromo", in order.
    public static readonly List<string> Calls = new List<string>();

    static VoodooSauce()
    {
        Engine.OnReset += Calls.Clear;
    }

    public static void RequestGdprApplicability(Action<bool> callback)
    {
        Calls.Add("RequestGdprApplicability");
        callback(GdprApplies);
    }

    public static void ShowGDPRSettings(Action onSettingsClosed)
    {
        Calls.Add("ShowGDPRSettings");
        Debug.Log("VoodooSauce: privacy settings shown");
        // MainMenuPrivacyButton hands over an Action it never sets.
        onSettingsClosed?.Invoke();
    }

    public static void ShowCrossPromo(Action<AssetModel> onSuccess, Action onFailure)
    {
        Calls.Add("ShowCrossPromo");
        onFailure();
    }

    public static void HideCrossPromo()
    {
        Calls.Add("HideCrossPromo");
    }
}

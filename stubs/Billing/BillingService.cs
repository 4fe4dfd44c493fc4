// Stand-in for the platform billing service (in-app purchases) behind Store. No payment is ever taken: every purchase is
// answered as not paid (cancelled), unless a test sets PayForTests; a restore gives back only what was paid through it.
using System.Collections.Generic;

public static class BillingService
{
    // Set only by tests: purchases are then answered as paid
    public static bool PayForTests;

    private static List<string> paid = new List<string>();

    // It sells and restores in-app items; it has no promotions and shows no purchase dialogs of its own
    public static bool CanSupportFeature(Store.Capabilities c)
    {
        return c == Store.Capabilities.InAppPurchasing || c == Store.Capabilities.RestorePurchases;
    }

    // The answer comes a moment later, on a later frame, as the platform's does
    public static void Purchase(string productID, System.Action<bool, string> answer)
    {
        bool pay = PayForTests;
        LANNEVEX.TimedEventDispatcher.AddLevelEvent(0.5f, delegate()
        {
            if (pay)
                paid.Add(productID);
            answer(pay, pay ? null : "No payment was made.");
        });
    }

    public static string[] RestorePurchases()
    {
        return paid.ToArray();
    }
}

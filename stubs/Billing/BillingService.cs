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

    public static bool Purchase(string productID, out string reason)
    {
        if (!PayForTests)
        {
            reason = "No payment was made.";
            return false;
        }
        paid.Add(productID);
        reason = null;
        return true;
    }

    public static string[] RestorePurchases()
    {
        return paid.ToArray();
    }
}

// Stand-in for the app store's billing service: every purchase answers unpaid unless a test's own call sets the product paid.
using System.Collections.Generic;

namespace Store
{
    public static class Billing
    {
        private static readonly HashSet<string> paid = new HashSet<string>();
        private static readonly List<string> owned = new List<string>();

        public static void SetPaid(string productId)
        {
            paid.Add(productId);
        }

        public static void Reset()
        {
            paid.Clear();
            owned.Clear();
        }

        public static string Purchase(string productId)
        {
            if (!paid.Contains(productId))
                return null;
            owned.Add(productId);
            return "receipt:" + productId + ":" + owned.Count;
        }

        public static List<string> Restore()
        {
            return new List<string>(owned);
        }
    }
}

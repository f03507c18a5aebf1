// Stand-in for the store's in-app billing (a payment service, not rebuilt): a purchase answers
// unpaid unless the host's part set it paid.
namespace UnityEngine.Purchasing
{
    public static class Billing
    {
        /// <summary>For the host's part: whether the next purchases are paid.</summary>
        public static bool paid;

        public static bool Pay(int p_nPrice) { return paid; }
    }
}

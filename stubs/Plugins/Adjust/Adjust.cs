// Stand-in for the Adjust SDK (com.adjust.sdk): events are built and tracked nowhere. Not the real library (see README.md).
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        private readonly string eventToken;
        private double revenue;
        private string currency;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }
    }

    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
        }
    }
}

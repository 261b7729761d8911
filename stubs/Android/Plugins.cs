// Stand-in for the Plugin.CurrentActivity, Plugin.InAppBilling and AuditApp packages. Billing connects and
// answers unpaid: no purchases, and a purchase attempt buys nothing. Only a test's own call can mark a product
// bought (MarkBoughtForTest); no start, setting or command of the phone reaches it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; set; }

        public void Init(Application application) { }
    }
}

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType { InAppPurchase = 0, Subscription = 1 }

    public enum PurchaseState { Purchased = 0, Canceled = 1 }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(string message) : base(message) { }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload);
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        static readonly List<string> bought = new List<string>();

        /// <summary>For tests alone: the store reports the product as bought until ClearForTest.</summary>
        public static void MarkBoughtForTest(string productId) { lock (bought) bought.Add(productId); }

        public static void ClearForTest() { lock (bought) bought.Clear(); }

        public static void HandleActivityResult(int requestCode, Result resultCode, Intent data) { }

        public Task<bool> ConnectAsync() { return Task.FromResult(true); }

        public Task DisconnectAsync() { return Task.FromResult(true); }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (bought) return Task.FromResult<IEnumerable<InAppBillingPurchase>>(bought.Select(p => new InAppBillingPurchase { ProductId = p, State = PurchaseState.Purchased }).ToList());
        }

        /// <summary>The store answers unpaid: nothing is bought.</summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
        {
            return Task.FromResult<InAppBillingPurchase>(null);
        }
    }
}

namespace AuditApp.Android
{
    /// <summary>The store-rating prompt: plain, it never prompts.</summary>
    public class AndroidPlaystoreAudit
    {
        public static AndroidPlaystoreAudit Instance { get; } = new AndroidPlaystoreAudit();

        public int UsesUntilPrompt { get; set; }
        public TimeSpan TimeUntilPrompt { get; set; }
        public string RemindLaterButtonText { get; set; }
        public TimeSpan RemindLaterTimeToWait { get; set; }

        public void Run(Activity activity) { }
    }
}

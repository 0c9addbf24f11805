// Stand-in helper for the Heyzap ad kinds: availability, fetch and a shown ad reported to the display listener.
using System;
using UnityEngine;

namespace Heyzap
{
    internal class HZAdStandIn
    {
        internal bool available;
        internal Action<string, string> listener;
        readonly string kind;
        readonly bool refill;
        readonly string[] results;

        // refill: available again at once after a show; results: states reported on the frame after "show".
        internal HZAdStandIn(string kind, bool refill, params string[] results)
        {
            this.kind = kind;
            this.refill = refill;
            this.results = results;
        }

        void Report(string adState)
        {
            if (listener != null) listener(adState, "default");
        }

        internal void Fetch()
        {
            available = true;
            Report("available");
        }

        internal void Show()
        {
            if (!available)
            {
                Report("failed");
                return;
            }
            available = refill;
            Debug.Log("Heyzap: showing " + kind + " ad");
            Report("show");
            PluginFrame.Next(() => { foreach (string adState in results) Report(adState); });
        }
    }
}

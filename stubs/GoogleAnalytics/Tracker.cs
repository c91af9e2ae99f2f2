// Stand-in for the Google Analytics SDK: each hit is printed as one line instead of being sent.
using System;
using GoogleAnalytics.Core;

namespace GoogleAnalytics
{
    public static class EasyTracker
    {
        static readonly Tracker Tracker = new Tracker();

        public static Tracker GetTracker()
        {
            return Tracker;
        }
    }
}

namespace GoogleAnalytics.Core
{
    public sealed class Tracker
    {
        internal Tracker()
        {
        }

        public void StartSession()
        {
            Send("session start");
        }

        public void EndSession()
        {
            Send("session end");
        }

        public void SendException(string description, bool isFatal)
        {
            Send((isFatal ? "fatal exception: " : "exception: ") + description);
        }

        static void Send(string hit)
        {
            Console.WriteLine("analytics: " + hit);
        }
    }
}

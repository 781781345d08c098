// Stand-ins for the analytics service (AnalyticsService.Report) and the device's share sheet
// (Services.API.ShareAPI.ShareImage): neither can be had here, so each records and prints what it
// was asked.
using System.Collections.Generic;
using UnityEngine;

public static class AnalyticsService
{
    public static readonly List<string> Events = new List<string>();

    static AnalyticsService()
    {
        EngineHost.Resetting += Events.Clear;
    }

    public static void Report(string eventName)
    {
        Events.Add(eventName);
        EngineHost.Print("Analytics: " + eventName);
    }
}

namespace Services.API
{
    public static class ShareAPI
    {
        /// <summary>What was shared, as "title | message | WIDTHxHEIGHT".</summary>
        public static readonly List<string> Shared = new List<string>();

        static ShareAPI()
        {
            EngineHost.Resetting += Shared.Clear;
        }

        public static void ShareImage(string title, string message, Texture2D image)
        {
            string entry = title + " | " + message + " | " + image.width + "x" + image.height;
            Shared.Add(entry);
            EngineHost.Print("Share: " + entry);
        }
    }
}

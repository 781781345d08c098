// Stand-in for the Facebook SDK (Facebook.Unity.FB). The service cannot be had here: Init completes
// at once; ShareLink and AppInvite record and print what was shared and answer with a result whose
// Cancelled and Error come from the settings AnswerCancelled and AnswerError (by default completed
// without error).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    public static class FB
    {
        /// <summary>Settings: how the next share or invite ends.</summary>
        public static bool AnswerCancelled;
        public static string AnswerError;
        /// <summary>What was shared or invited to, as "share URI" or "invite URI".</summary>
        public static readonly List<string> Shared = new List<string>();

        static FB()
        {
            EngineHost.Resetting += () =>
            {
                IsInitialized = false;
                AnswerCancelled = false;
                AnswerError = null;
                Shared.Clear();
            };
        }

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            EngineHost.Print("Facebook: app activated");
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            callback(Answer("share " + contentURL + " " + contentTitle));
        }

        static Result Answer(string entry)
        {
            Shared.Add(entry);
            EngineHost.Print("Facebook: " + entry + (AnswerCancelled ? " (cancelled)" : AnswerError != null ? " (error " + AnswerError + ")" : string.Empty));
            return new Result { Cancelled = AnswerCancelled, Error = AnswerError };
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                callback(Answer("invite " + appLinkUrl));
            }
        }

        class Result : IShareResult, IAppInviteResult
        {
            public string Error { get; set; }
            public bool Cancelled { get; set; }
        }
    }
}

// Stand-in for the Cashplay tournament SDK (Cashplay.Client and ErrorCode). Cash play needs a paid entry, which is
// never made here: FindGame answers unpaid. Init joins the game's CashplayAdapter (the object the native SDK sends
// its messages to), so the adapter's messages raise the client's events; a match runs only when something calls
// the adapter's onGameStarted, and ReportGameFinish or ForfeitGame end it through the adapter's onGameFinished.
using System;
using System.Linq;
using UnityEngine;

namespace Cashplay
{
    public enum ErrorCode { Unknown }

    public static class Client
    {
        static CashplayAdapter adapter;
        static string matchId;

        public static event Action<string> OnGameStarted;
        public static event Action<string> OnGameFinished;
        public static event Action OnCanceled;
        public static event Action<ErrorCode> OnError;

        public static void Init()
        {
            adapter = Engine.Live().Select(g => g.GetComponent<CashplayAdapter>()).FirstOrDefault(a => a != null)
                ?? new GameObject("CashplayAdapter").AddComponent<CashplayAdapter>();
            UnityEngine.Object.DontDestroyOnLoad(adapter.gameObject);
            adapter.OnGameStarted += id => { matchId = id; if (OnGameStarted != null) OnGameStarted(id); };
            adapter.OnGameFinished += id => { matchId = null; if (OnGameFinished != null) OnGameFinished(id); };
            adapter.OnCanceled += status => { if (OnCanceled != null) OnCanceled(); };
            adapter.OnError += status => { if (OnError != null) OnError(ErrorCode.Unknown); };
        }

        // No paid entry is made, so the search ends unpaid.
        public static void FindGame()
        {
            Debug.Log("Cashplay: a paid entry is needed; none is made here");
            adapter.onCanceled("unpaid");
        }

        public static void ReportGameFinish(int score)
        {
            Debug.Log("Cashplay: score " + score + " reported for match " + matchId);
            if (matchId != null) adapter.onGameFinished(matchId);
        }

        public static void ForfeitGame()
        {
            Debug.Log("Cashplay: match " + matchId + " forfeited");
            if (matchId != null) adapter.onGameFinished(matchId);
        }
    }
}

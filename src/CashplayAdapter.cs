/*
 * Relays status strings into C# events. Each lower-case public method raises the capitalised event
 * of the same name and passes the string through unchanged. It does nothing when no handler is
 * subscribed.
 */
using UnityEngine;
using System;

public class CashplayAdapter : MonoBehaviour
{
    /// <summary>
    /// Every event starts null, and each relay method checks for null before invoking, so a call
    /// made before anyone subscribes is simply dropped.
    /// </summary>
    public event Action<string> OnGameCreated = null;
    public event Action<string> OnGameJoined = null;
    public event Action<string> OnGameStarted = null;
    public event Action<string> OnGameFinished = null;
    public event Action<string> OnGameResult = null;

    public event Action<string> OnCanceled = null;
    public event Action<string> OnError = null;
    
    public void onGameCreated(string statusString)
    {
        if (OnGameCreated != null)
            OnGameCreated(statusString);
    }

    public void onGameJoined(string statusString)
    {
        if (OnGameJoined != null)
            OnGameJoined(statusString);
    }

    public void onGameStarted(string statusString)
    {
        if (OnGameStarted != null)
            OnGameStarted(statusString);
    }

    public void onGameFinished(string statusString)
    {
        if (OnGameFinished != null)
            OnGameFinished(statusString);
    }

    public void onGameResult(string statusString)
    {        
        if (OnGameResult != null)
            OnGameResult(statusString);
    }

    public void onCanceled(string statusString)
    {
        if (OnCanceled != null)
            OnCanceled(statusString);
    }

    public void onError(string statusString)
    {
        if (OnError != null)
            OnError(statusString);
    }
}

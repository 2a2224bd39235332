using System;
using UnityEngine;

/// <summary>
/// The ad's answer from Android: closed without a reward, or rewarded.
/// </summary>
public class WatchingVedio : AndroidJavaProxy
{
    private Action onClosed;
    private Action onRewarded;

    public WatchingVedio(Action onClosed, Action onRewarded) : base("com.unity3d.player.WatchingVedio")
    {
        this.onClosed = onClosed;
        this.onRewarded = onRewarded;
    }

    void onAdClosed()
    {
        onClosed();
    }

    void onAdRewarded()
    {
        onRewarded();
    }
}

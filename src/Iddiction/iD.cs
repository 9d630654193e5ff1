/*
 * Declares the enums and callback signatures for promotion events, promotion dock sizes, promotion
 * loading, errors and background fetch, with no logic of its own.
 */
using Cashplay;
using UnityEngine;

namespace Iddiction {
    /// <summary>
    /// A uint-backed enum, so the values run from 0 (Default) to 2 (IAB).
    /// </summary>
    public enum XplodePromotionDockDimensions : uint {
        PromotionDockDimensionsDefault,
        PromotionDockDimensionsIAd,
        PromotionDockDimensionsIAB,
    }

    public delegate void XplodeBackgroundFetchCallback(uint result);

    public delegate void XplodeErrorCallback(string error);

    public delegate void XplodeGenericCallback();

    /// <summary>
    /// A handler receives the event kind together with the breakpoint string it relates to.
    /// </summary>
    public delegate void XplodePromotionEventHandler(XplodePromotionEventType eventType, string breakpoint);

    public enum XplodePromotionEventType : uint {
        PromotionWillOpen,
        PromotionDidOpen,
        PromotionWillClose,
        PromotionDidClose,
        PromotionWillLoad,
        PromotionDidLoad,
        PromotionFailLoading,
        PromotionWillShowDock,
        PromotionDidShowDock,
        PromotionWillHideDock,
        PromotionDidHideDock,
        PromotionDidStartPlayback,
        PromotionDidAbortPlayback,
        PromotionDidFinishPlayback,
        PromotionDidClick,
    }

    /// <summary>
    /// Reports whether the promotion can be presented, with an error string alongside.
    /// </summary>
    public delegate void XplodePromotionLoadingCallback(bool isReadyToPresent, string error);
}

// Stand-in for the Xplode promotion SDK (Iddiction.Xplode, XplodeOrientation). There is no promotion service
// here: Initialize answers with an error, and PresentPromotion answers "not available" to its callback and raises
// PromotionFailLoading on PromotionEventHandler.
namespace Iddiction
{
    public enum XplodeOrientation : ulong { LandscapeLeft = 1 << 3 }

    public static class Xplode
    {
        const string NoService = "no promotion service";
        public static System.UInt64 AllowedOrientations;
        public static XplodePromotionEventHandler PromotionEventHandler;

        public static bool IsInitialized() { return false; }

        public static void Initialize(XplodeErrorCallback callback)
        {
            if (callback != null) callback(NoService);
        }

        public static void CachePromotion(string breakpoint) { }

        public static void PresentPromotion(string breakpoint, XplodePromotionLoadingCallback loadingCallback, XplodeGenericCallback dismissCallback = null)
        {
            if (loadingCallback != null) loadingCallback(false, NoService);
            if (PromotionEventHandler != null) PromotionEventHandler(XplodePromotionEventType.PromotionFailLoading, breakpoint);
        }
    }
}

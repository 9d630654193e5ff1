/*
 * Sets up the promotion SDK once when this object starts, and publishes the component through the
 * static XM field so other code can show promotions at named breakpoints. After initialization
 * succeeds, the "interstitial" promotion is cached. When a promotion closes, the title stage's
 * loading display is hidden and AdsManager's loading ends. When a promotion fails to load, an
 * interstitial is requested from AdmobAd instead. PresentPromotion only logs its completion and
 * dismissal callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using Iddiction;


public class XplodeManager : MonoBehaviour {

	private string XplodeAppHandle = "BigDice";
   private string XplodeAppSecret = "YOUR_XPLODE_APP_SECRET";

   private static Iddiction.XplodeErrorCallback errorCallback;
   private static Iddiction.XplodePromotionEventHandler promotionEventHandler;

   public static XplodeManager XM;


   void Start() {

      // Static reference for other scripts; if several instances start, the last one to start
      // wins.
      XM = this.gameObject.GetComponent<XplodeManager>();


      #region Xplode

      // The initializer, orientation and event handler are set only when the SDK isn't already
      // initialized, so a later instance or a scene reload leaves them as they are.
      if (!Xplode.IsInitialized()) {

         Iddiction.Xplode.Initialize((System.String error) =>
         {
            if (error != null)
            {
               Debug.Log("Initialization failed. Reason: " + error);
            }
            else
            {
               Debug.Log("Initialization complete.");
               Xplode.CachePromotion(@"interstitial");
            }
            return;
         });

         // Promotions are limited to landscape-left orientation.
         Iddiction.Xplode.AllowedOrientations = (System.UInt64)Iddiction.XplodeOrientation.LandscapeLeft;


      Iddiction.Xplode.PromotionEventHandler = (Iddiction.XplodePromotionEventType eventType, System.String breakpoint) =>
		{
				Debug.Log("Received event: " + eventType + "; at breakpoint: " + breakpoint);
            // Only close and load-failure events lead to action; every other event is just logged.
            if (eventType == XplodePromotionEventType.PromotionDidClose) {
               BigDiceTitleStage.Instance().HideLoading();
               AdsManager.ADM.EndLoading();
               // if Xplde interstitial is not weel cached or avilible   <i.e. no connection> then present on demand ad <admob>
            }

         // next is admob ads
         else if (eventType == XplodePromotionEventType.PromotionFailLoading)
         {
            Debug.Log("Load xplode failed.");
            AdmobAd.Instance().LoadInterstitialAd();
         }

		   };
      } // if ( ! Xplode.IsInitialized() )

		#endregion

	}	// Start()

	// Update is called once per frame
	void Update () {

	}	// Update()


	public void CallMoreGame() {
      PresentPromotion("MoreGame");
	}	// CallMoreGame()





   private IEnumerator DelayedPromotion() {

      // Waits five seconds, then presents the interstitial breakpoint with no completion callback.
      yield return new WaitForSeconds(5.0f);

      Debug.Log("Wait completed.");
      Iddiction.Xplode.PresentPromotion("interstitial",null);
   }










        public void PresentPromotion(String breakpoint) {

                // Both callbacks capture breakpoint, so each log names the promotion that
                // completed or was dismissed.
                Iddiction.Xplode.PresentPromotion(breakpoint, (System.Boolean isPromotionAvailable, System.String error) =>
            {
                Debug.Log("Completion: breakpoint " + breakpoint + "; promotion available " + isPromotionAvailable + "; Error: " + error);
            },
            delegate()
            {
                Debug.Log("Dismissed: breakpoint " + breakpoint);
            });

        }
}

/*
 * Manages a Google Mobile Ads banner and interstitial. Awake loads the banner, hides it at once
 * and loads an interstitial. Closing an interstitial loads a fresh one through
 * InterstitialOnAdClose. ShowInterstitialAd shows a loaded ad or, on repeated calls, retries the
 * load about once a second.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class BannerAdController : MonoBehaviour
{

	//ADMOD
	private BannerView m_oBannerAd;
	private InterstitialAd m_oInterstitialAd;
	private float m_fInterstitialAdRequestCounter;
	private bool m_bBannerAdLoaded;

	void Awake ()
	{
		m_fInterstitialAdRequestCounter = 0.0f;
		m_bBannerAdLoaded = false;
		LoadBannerAd ();
		HideBannerAd ();
		LoadInterstitialAd ();
	}

	private void LoadBannerAd ()
	{
		string _sAdUnitId = "YOUR_BANNER_AD_UNIT_ID";
		m_oBannerAd = new BannerView (_sAdUnitId, AdSize.Banner, AdPosition.Bottom);
		AdRequest _oRequest = new AdRequest.Builder ().Build ();
		m_oBannerAd.LoadAd (_oRequest);
		// Set right after LoadAd is called, not when loading completes; it only guards Hide.
		m_bBannerAdLoaded = true;
	}

	public void ShowBannerAd ()
	{
		m_oBannerAd.Show ();
	}

	public void HideBannerAd ()
	{
		if (m_bBannerAdLoaded) {
			m_oBannerAd.Hide ();
		}
	}

	private void LoadInterstitialAd()
	{
		// The interstitial it replaces is released first.
		if (m_oInterstitialAd != null) {
			// Removing the handler before Destroy keeps the old ad from calling back into this
			// object.
			m_oInterstitialAd.OnAdClosed -= InterstitialOnAdClose;
			m_oInterstitialAd.Destroy ();
		}
		string _sAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		m_oInterstitialAd = new InterstitialAd (_sAdUnitId);
		m_oInterstitialAd.OnAdClosed += InterstitialOnAdClose;
		AdRequest _oRequest = new AdRequest.Builder ().Build ();
		m_oInterstitialAd.LoadAd (_oRequest);
	}

	private void InterstitialOnAdClose(object p_oObject, EventArgs p_eEvent)
	{
		LoadInterstitialAd ();
	}

	public void ShowInterstitialAd ()
	{
		if (m_oInterstitialAd.IsLoaded ()) {
			m_oInterstitialAd.Show ();
		} else if (m_fInterstitialAdRequestCounter > 1.0f) {
			LoadInterstitialAd ();
			m_fInterstitialAdRequestCounter = 0;
		} else {
			m_fInterstitialAdRequestCounter += Time.deltaTime;
		}
	}
}

using com.adjust.sdk;
using System;
using UnityEngine;

[Serializable]
public class AlvolixSettings : ScriptableObject
{
    [SerializeField]
    private bool m_useAdjust = false;
    [SerializeField]
    private string m_adjustAppToken;
    [SerializeField]
    private AdjustLogLevel m_adjustLogLevel = AdjustLogLevel.Info;
    [SerializeField]
    private AdjustEnvironment m_adjustEnviroment = AdjustEnvironment.Sandbox;
    [SerializeField]
    private bool m_adjustSendInBackground = false;
    [SerializeField]
    private bool m_adjustEvenBufferingEnabled = false;
    [SerializeField]
    private bool m_adjustLaunchDeferredDeeplink = false;

    [SerializeField][Tooltip("Need to add Applovin SDK Key Manualy")]
    private bool m_useApplovin = false;

    [SerializeField]
    private string m_maxSdkKey;

    [SerializeField] [Tooltip("Prints all Applovin SDK logs in the Editor")]
    private bool m_enableVerboseLogging;

    [SerializeField]
    private bool m_showMediationDebuggerOnStart = false;

    [SerializeField]
    private bool m_useInterstitialAd;
    [Tooltip("UNIT_ID | replace on Apploved/Interstitial")]
    private string m_interstitialAdUnitId;
    [SerializeField]
    private string m_interstitialAdUnitId_IOS;
    [SerializeField]
    private string m_interstitialAdUnitId_ANDROID;

    [SerializeField]
    private bool m_useRewardedAd;
    [Tooltip("UNIT_ID | replace on Apploved/Rewarded")]
    private string m_rewardedAdUnitId;
    [SerializeField]
    private string m_rewardedAdUnitId_IOS;
    [SerializeField]
    private string m_rewardedAdUnitId_ANDROID;

    [SerializeField]
    private bool m_useMRECAd;
    [Tooltip("UNIT_ID | replace on Apploved/MREC")]
    private string m_MRECAdUnitId;
    [SerializeField]
    private string m_MRECAdUnitId_IOS;
    [SerializeField]
    private string m_MRECAdUnitId_ANDROID;
    [SerializeField]
    private MaxSdkBase.AdViewPosition m_mrecPosition;

    [SerializeField]
    private bool m_useBannerAd;
    [Tooltip("UNIT_ID | replace on Apploved/Banner")]
    private string m_bannerAdUnitId;
    [SerializeField]
    private string m_bannerAdUnitId_IOS;
    [SerializeField]
    private string m_bannerAdUnitId_ANDROID;
    [SerializeField]
    private bool m_useAdaptiveBanner = false;
    [SerializeField]
    private MaxSdkBase.BannerPosition m_bannerPosition;
    [SerializeField]
    private Color m_bannerBackgroundColor;

    //Initializers
    [SerializeField]
    private bool m_useFacebook = true;
    [SerializeField]
    private bool m_useFirebase = true;

    //versionContoll;
    [SerializeField]
    private string m_sdkVersion;

    [SerializeField]
    private float m_fpsMeasureIntervals = 5.0f;
    [SerializeField]
    private bool m_debugFpsMeasurment = false;
    private bool initWasCalled = false;

    [SerializeField]
    private AlvolixLogLevel m_alvolixEventsLogLevel = AlvolixLogLevel.Info;

    // gdpr
    [SerializeField]
    private bool m_enableGDPR_screen = false;
    [SerializeField]
    private bool m_overrideGDPR_region = false;
    [SerializeField]
    private GDPR_presetObject m_activeGDPR_Preset;
    [SerializeField]
    private GDPR_presetObject m_defaultGDPR_Preset;


    private const string settingsAssetPath = "Assets/Alvolix_SDK/Resources/AlvolixSettings.asset";
    private static AlvolixSettings instance;

    public float FPSmeasueIntervals
    {
        get { return m_fpsMeasureIntervals; }
        set { m_fpsMeasureIntervals = value; }
    }

    public AlvolixLogLevel AlvolixEventsLogLevel
    {
        get { return m_alvolixEventsLogLevel; }
        set { m_alvolixEventsLogLevel = value; }
    }

    public string SdkVersion
    {
        get { return m_sdkVersion; }
    }

    public bool DebugFpsMeasurment
    {
        get { return m_debugFpsMeasurment; }
        set { m_debugFpsMeasurment = value; }
    }

    public bool EnableGDPR_Screen
    {
        get { return m_enableGDPR_screen; }
        set { m_enableGDPR_screen = value; }
    }
    public bool OverrigeGDPR_Region
    {
        get { return m_overrideGDPR_region; }
        set { m_overrideGDPR_region = value; }
    }

    public GDPR_presetObject ActiveGDPR_Preset
    {
        get { return m_activeGDPR_Preset; }
        set { m_activeGDPR_Preset = value; }
    }

    public bool UseAdjust
    {
        get { return m_useAdjust; }
        set { m_useAdjust = value; }
    }

    public string AdjustAppToken
    {
        get { return m_adjustAppToken; }
        set { m_adjustAppToken = value; }
    }

    public AdjustLogLevel AdjustLogLevel
    {
        get { return m_adjustLogLevel; }
        set { m_adjustLogLevel = value; }
    }

    public AdjustEnvironment AdjustEnviroment
    {
        get { return m_adjustEnviroment; }
        set { m_adjustEnviroment = value; }
    }

    public bool AdjustSendInBackground
    {
        get { return m_adjustSendInBackground; }
        set { m_adjustSendInBackground = value; }
    }

    public bool AdjustEventBufferingEnabled
    {
        get { return m_adjustEvenBufferingEnabled; }
        set { m_adjustEvenBufferingEnabled = value; }
    }
    
    public bool AdjustLaunchDeferredDeeplink
    {
        get { return m_adjustLaunchDeferredDeeplink; }
        set { m_adjustLaunchDeferredDeeplink = value; }
    }

    public bool UseApplovin
    {
        get { return m_useApplovin; }
        set { m_useApplovin = value; }
    }

    public string MaxSdkKey
    {
        get { return m_maxSdkKey; }
        set { m_maxSdkKey = value; }
    }
    
    public bool EnableVerboseLogging
    {
        get { return m_enableVerboseLogging; }
        set { m_enableVerboseLogging = value; }
    }
    
    public bool ShowMediationDebuggerOnLoad
    {
        get { return m_showMediationDebuggerOnStart; }
        set { m_showMediationDebuggerOnStart = value; }
    }
    
    public bool UseInterstitialAd
    {
        get { return m_useInterstitialAd; ; }
        set { m_useInterstitialAd = value; }
    }

    public bool UseRewardedAd
    {
        get { return m_useRewardedAd; ; }
        set { m_useRewardedAd = value; }
    }

    public bool UseMRECAd
    {
        get { return m_useMRECAd; ; }
        set { m_useMRECAd = value; }
    }

    public bool UseBannerAd
    {
        get { return m_useBannerAd; ; }
        set { m_useBannerAd = value; }
    }

    public bool UseAdaptiveBanner
    {
        get { return m_useAdaptiveBanner; ; }
        set { m_useAdaptiveBanner = value; }
    }

    public string InterstitialAdUnitID
    {
        get { return m_interstitialAdUnitId; }
        set { m_interstitialAdUnitId = value; }
    }
    public string InterstitialAdUnitID_IOS
    {
        get { return m_interstitialAdUnitId_IOS; }
        set { m_interstitialAdUnitId_IOS = value; }
    }
    public string InterstitialAdUnitID_ANDROID
    {
        get { return m_interstitialAdUnitId_ANDROID; }
        set { m_interstitialAdUnitId_ANDROID = value; }
    }


    public string RewardedAdUnitID
    {
        get { return m_rewardedAdUnitId; }
        set { m_rewardedAdUnitId = value; }
    }
    public string RewardedAdUnitID_IOS
    {
        get { return m_rewardedAdUnitId_IOS; }
        set { m_rewardedAdUnitId_IOS = value; }
    }
    public string RewardedAdUnitID_ANDROID
    {
        get { return m_rewardedAdUnitId_ANDROID; }
        set { m_rewardedAdUnitId_ANDROID = value; }
    }

    public string MRECAdUnitID
    {
        get { return m_MRECAdUnitId; }
        set { m_MRECAdUnitId = value; }
    }
    public string MRECAdUnitID_IOS
    {
        get { return m_MRECAdUnitId_IOS; }
        set { m_MRECAdUnitId_IOS = value; }
    }
    public string MRECAdUnitID_ANDROID
    {
        get { return m_MRECAdUnitId_ANDROID; }
        set { m_MRECAdUnitId_ANDROID = value; }
    }

    public string BannerAdUnitID
    {
        get { return m_bannerAdUnitId; }
        set { m_bannerAdUnitId = value; }
    }
    public string BannerAdUnitID_IOS
    {
        get { return m_bannerAdUnitId_IOS; }
        set { m_bannerAdUnitId_IOS = value; }
    }
    public string BannerAdUnitID_ANDROID
    {
        get { return m_bannerAdUnitId_ANDROID; }
        set { m_bannerAdUnitId_ANDROID = value; }
    }

    public MaxSdkBase.BannerPosition BannerPosition
    {
        get { return m_bannerPosition; }
        set { m_bannerPosition = value; }
    }

    public MaxSdkBase.AdViewPosition MrecPosition
    {
        get { return m_mrecPosition; }
        set { m_mrecPosition = value; }
    }

    public Color BannerBackgroundColor
    {
        get { return m_bannerBackgroundColor; }
        set { m_bannerBackgroundColor = value; }
    }


    public bool UseFacebook
    {
        get { return m_useFacebook; }
        set { m_useFacebook = value; }
    }

    public bool UseFirebase
    {
        get { return m_useFirebase; }
        set { m_useFirebase = value; }
    }

    public static AlvolixSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<AlvolixSettings>("AlvolixSettings");
            }

            return instance;
        }
    }

    private void SetPlatformDependentSettings(AlvolixSettings settingsInstance)
    {
#if UNITY_IOS
        settingsInstance.m_bannerAdUnitId = settingsInstance.m_bannerAdUnitId_IOS;
        settingsInstance.m_MRECAdUnitId = settingsInstance.m_MRECAdUnitId_IOS;
        settingsInstance.m_interstitialAdUnitId = settingsInstance.m_interstitialAdUnitId_IOS;
        settingsInstance.m_rewardedAdUnitId = settingsInstance.m_rewardedAdUnitId_IOS;
#else
        settingsInstance.m_bannerAdUnitId = settingsInstance.m_bannerAdUnitId_ANDROID;
        settingsInstance.m_MRECAdUnitId = settingsInstance.m_MRECAdUnitId_ANDROID;
        settingsInstance.m_interstitialAdUnitId = settingsInstance.m_interstitialAdUnitId_ANDROID;
        settingsInstance.m_rewardedAdUnitId = settingsInstance.m_rewardedAdUnitId_ANDROID;
#endif
    }

    public void SaveSettingsAsync()
    {
#if UNITY_IOS
        m_bannerAdUnitId = m_bannerAdUnitId_IOS;
        m_MRECAdUnitId = m_MRECAdUnitId_IOS;
        m_interstitialAdUnitId = m_interstitialAdUnitId_IOS;
        m_rewardedAdUnitId = m_rewardedAdUnitId_IOS;
#else
        m_bannerAdUnitId = m_bannerAdUnitId_ANDROID;
        m_MRECAdUnitId = m_MRECAdUnitId_ANDROID;
        m_interstitialAdUnitId = m_interstitialAdUnitId_ANDROID;
        m_rewardedAdUnitId = m_rewardedAdUnitId_ANDROID;
#endif
    }
}

using UnityEngine;

public class LinkCompanyController : MonoBehaviour {
    public string g_sAndroidLink;
    public string g_sIOSLink;

    public void GoToLinkCompany() {
        // An iPhone opens the iOS link; any other platform the Android one.
        Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? g_sIOSLink : g_sAndroidLink);
    }
}

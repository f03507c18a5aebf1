using UnityEngine;

public class LinkCompanyController : MonoBehaviour {
    public string g_sAndroidLink;
    public string g_sIOSLink;

    public void GoToLinkCompany() {
        // Only the Android link is opened; the iOS one is not read here.
        Application.OpenURL(g_sAndroidLink);
    }
}

/*
 * Runs a three-character preview carousel. FixedUpdate steers MC1, MC2 and MC3 under the MCPreview
 * object toward targets in m_arMCPosition, indexed by character ID minus one. NextMC and PreviewMC
 * send the current character off one side and pick the neighbouring ID, wrapping around, into the
 * shared ThroughSceneVariables.g_oMCSellected. They target that character at the stand spot 8.5
 * units right of MCPreview. UpdateSelectedMC then places the newcomer on its entry side and
 * redraws the name, count and price, and all of these rely on Start having run LoadList first.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearPreviewController : MonoBehaviour
{
    /// <summary>
    /// Character records from the Database object's MCDbLoader; the neighbour search and the count
    /// label read it.
    /// </summary>
    private MCDb[] m_dbMCList;
    /// <summary>
    /// Target positions for the three characters; with three slots, character IDs are expected to
    /// run 1 to 3.
    /// </summary>
    private Vector3[] m_arMCPosition;

    /// <summary>
    /// Keeps FixedUpdate from steering before Start has filled the targets and the list.
    /// </summary>
    private bool m_bStartCompleted = false;
    /// <summary>
    /// Chooses the entry side for a newly selected character: true puts it at MCPreview's x so it
    /// moves right, false puts it 23 units right so it moves left.
    /// </summary>
    private bool m_bIsNexting = true;

    void Start()
    {
        Transform tfPreviewBG = GameObject.Find("MCPreview").transform;
        Vector3 vecPreviewStandPos = tfPreviewBG.position;

        // All three start targeted at MCPreview's own position; UpdateSelectedMC then moves only
        // the selected one's target to the stand spot.
        m_arMCPosition = new Vector3[3];
        m_arMCPosition[0] = vecPreviewStandPos;
        m_arMCPosition[1] = vecPreviewStandPos;
        m_arMCPosition[2] = vecPreviewStandPos;

        LoadList();
        UpdateSelectedMC();

        m_bStartCompleted = true;
    }

    void FixedUpdate()
    {
        Transform tfPreviewBG = GameObject.Find("MCPreview").transform;
        if (m_bStartCompleted)
        {
            // Velocity proportional to the remaining gap gives an eased approach: a gap of 8.5
            // units gives 42.5 units per second, and the speed falls as the character closes in.
            tfPreviewBG.Find("MC1").GetComponent<Rigidbody2D>().velocity = 
                ((Vector2)m_arMCPosition[0] - (Vector2)tfPreviewBG.Find("MC1").position) * 5f;
            tfPreviewBG.Find("MC2").GetComponent<Rigidbody2D>().velocity =
                ((Vector2)m_arMCPosition[1] - (Vector2)tfPreviewBG.Find("MC2").position) * 5f;
            tfPreviewBG.Find("MC3").GetComponent<Rigidbody2D>().velocity =
                ((Vector2)m_arMCPosition[2] - (Vector2)tfPreviewBG.Find("MC3").position) * 5f;
        }
    }

    public void PreviewMC()
    {
        // Going back: the current character leaves to MCPreview's x, and the new one comes in from
        // the right.
        m_bIsNexting = false;
        Transform tfPreview = GameObject.Find("MCPreview").transform;
        Vector3 vecPreviewStandPos = tfPreview.position;

        m_arMCPosition[ThroughSceneVariables.g_oMCSellected.IDMC - 1] = vecPreviewStandPos;

        foreach (MCDb oDbMC in m_dbMCList)
        {
            // Previous ID with wrap-around: ID 2 gives 1, ID 1 gives 3.
            if (oDbMC.IDMC == (ThroughSceneVariables.g_oMCSellected.IDMC - 1 < 1 ? 3 : ThroughSceneVariables.g_oMCSellected.IDMC - 1))
            {
                ThroughSceneVariables.g_oMCSellected = oDbMC;
                break;
            }
        }

        vecPreviewStandPos = tfPreview.position;
        vecPreviewStandPos.x = vecPreviewStandPos.x + 8.5f;
        // The newly chosen character's target is the stand spot, 8.5 units right of MCPreview.
        m_arMCPosition[ThroughSceneVariables.g_oMCSellected.IDMC - 1] = vecPreviewStandPos;

        UpdateSelectedMC();

        // Check is found by name through Invoke, so renaming it breaks this call; it re-enables
        // both arrow buttons 0.7 seconds later.
        Invoke("Check", 0.7f);
    }

    public void NextMC()
    {
        m_bIsNexting = true;
        Transform tfPreview = GameObject.Find("MCPreview").transform;
        Vector3 vecPreviewStandPos = tfPreview.position;

        // Going forward: the current character leaves to the right, 23 units past MCPreview.
        vecPreviewStandPos.x = vecPreviewStandPos.x + 23f;
        m_arMCPosition[ThroughSceneVariables.g_oMCSellected.IDMC - 1] = vecPreviewStandPos;

        foreach (MCDb oDbMC in m_dbMCList)
        {
            // Next ID with wrap-around: ID 2 gives 3, ID 3 gives 1.
            if (oDbMC.IDMC == (ThroughSceneVariables.g_oMCSellected.IDMC + 1 > 3 ? 1 : ThroughSceneVariables.g_oMCSellected.IDMC + 1))
            {
                ThroughSceneVariables.g_oMCSellected = oDbMC;
                break;
            }
        }

        vecPreviewStandPos = tfPreview.position;
        vecPreviewStandPos.x = vecPreviewStandPos.x + 8.5f;
        m_arMCPosition[ThroughSceneVariables.g_oMCSellected.IDMC - 1] = vecPreviewStandPos;

        UpdateSelectedMC();

        Invoke("Check", 0.7f);
    }

    /// <summary>
    /// The price button: buys the selected character and redraws, which puts a bought one in use.
    /// </summary>
    public void BuyMC()
    {
        GearShopLoader.BuySelectedMC();
        UpdateSelectedMC();
    }

    private void Check()
    {
        transform.Find("ButtonPreviewMC").GetComponent<Button>().interactable = true;
        transform.Find("ButtonNextMC").GetComponent<Button>().interactable = true;
    }

    public void UpdateSelectedMC()
    {
        Transform tfPreview = GameObject.Find("MCPreview").transform;
        string strMC = "MC" + ThroughSceneVariables.g_oMCSellected.IDMC.ToString();

        // Teleports the selected character to its entry side only when it stands more than 0.5
        // units from the stand spot, so redrawing while it is in place leaves it where it is.
        if (Mathf.Abs(tfPreview.Find(strMC).transform.position.x - (tfPreview.position.x + 8.5f)) > 0.5f)
        {
            if (m_bIsNexting)
            {
                tfPreview.Find(strMC).transform.position = tfPreview.position;
            }
            else
            {
                Vector3 vecPreviewStandPos = tfPreview.position;
                vecPreviewStandPos.x = vecPreviewStandPos.x + 23f;
                tfPreview.Find(strMC).transform.position = vecPreviewStandPos;
            }
        }

        Vector3 vecPreviewStandPos2 = tfPreview.position;
        vecPreviewStandPos2.x = vecPreviewStandPos2.x + 8.5f;
        m_arMCPosition[ThroughSceneVariables.g_oMCSellected.IDMC - 1] = vecPreviewStandPos2;

        transform.Find("MCName").GetComponent<Text>().text = ThroughSceneVariables.g_oMCSellected.NameMC;
        // Shows the position in the list, e.g. 2/3 for ID 2 among three records.
        transform.Find("MCCount").GetComponent<Text>().text = ThroughSceneVariables.g_oMCSellected.IDMC + "/" + m_dbMCList.Length;

        GetComponent<Button>().interactable = true;

        // An unlocked character is put in use as soon as it is shown: its ID becomes the player's
        // character, the player data is saved, and the price button is disabled.
        if (ThroughSceneVariables.g_oMCSellected.UnlockStatus == 1)
        {
            transform.Find("Unlocked").gameObject.SetActive(true);
            transform.Find("Value").gameObject.SetActive(false);
            transform.Find("IconGold").gameObject.SetActive(false);
            transform.Find("IconIAP").gameObject.SetActive(false);

            ThroughSceneVariables.g_nIDMC = ThroughSceneVariables.g_oMCSellected.IDMC;
            GameObject.Find("GameInterupt").GetComponent<GameInterruptController>().SavePlayerDb();

            GetComponent<Button>().interactable = false;
        }
        else
        {
            GetComponent<Button>().interactable = true;
            transform.Find("Value").GetComponent<Text>().color = Color.white;

            transform.Find("Unlocked").gameObject.SetActive(false);
            transform.Find("Value").gameObject.SetActive(true);

            if (ThroughSceneVariables.g_oMCSellected.GoldPrice > 0)
            {
                transform.Find("IconGold").gameObject.SetActive(true);
                transform.Find("IconIAP").gameObject.SetActive(false);
                transform.Find("Value").GetComponent<Text>().text = ThroughSceneVariables.g_oMCSellected.GoldPrice.ToString();

                if (ThroughSceneVariables.g_oMCSellected.GoldPrice > ThroughSceneVariables.g_nGold)
                {
                    GetComponent<Button>().interactable = false;
                    transform.Find("Value").GetComponent<Text>().color = Color.red;
                }
            }
            // When both prices are set, this block runs second and its icon and value replace the
            // gold ones, which matches GearShopLoader.BuySelectedMC charging the IAP price first.
            if (ThroughSceneVariables.g_oMCSellected.IAPPrice > 0)
            {
                transform.Find("IconGold").gameObject.SetActive(false);
                transform.Find("IconIAP").gameObject.SetActive(true);
                transform.Find("Value").GetComponent<Text>().text = ThroughSceneVariables.g_oMCSellected.IAPPrice.ToString();

                // Unaffordable: the price turns red and the button is disabled, e.g. a price of
                // 500 against a balance of 300.
                if (ThroughSceneVariables.g_oMCSellected.IAPPrice > ThroughSceneVariables.g_nIAP)
                {
                    GetComponent<Button>().interactable = false;
                    transform.Find("Value").GetComponent<Text>().color = Color.red;
                }
            }
        }
    }

    private void LoadList()
    {
        GameObject goDatabase = GameObject.Find("Database");

        m_dbMCList = goDatabase.GetComponent<MCDbLoader>().m_oMCDbList.MCDbList;

        // Selects the record whose ID matches the player's current character; with no match,
        // g_oMCSellected keeps its previous value.
        foreach (MCDb oMC in m_dbMCList)
        {
            if (oMC.IDMC == ThroughSceneVariables.g_nIDMC)
            {
                ThroughSceneVariables.g_oMCSellected = oMC;
            }
        }
    }
}

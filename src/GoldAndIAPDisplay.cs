/*
 * Animates a Text counter toward the player's gold, or toward the IAP currency when g_bGold is
 * false. It reads the shown number back from the Text each frame, so the Text must start out
 * holding an integer.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldAndIAPDisplay : MonoBehaviour
{
    public bool g_bGold;

    void Update()
    {
        if (g_bGold)
        {
            int nGoldDisplay = int.Parse(gameObject.GetComponent<Text>().text);

            if (nGoldDisplay != ThroughSceneVariables.g_nGold)
            {
                int nDistance = ThroughSceneVariables.g_nGold - nGoldDisplay;

                // When far from the target it steps a seventh of the gap, rounded toward zero:
                // going from 0 toward 700 it shows 100, then 185, and so on. Any gap above 7 gives
                // a step of at least 1, and a gap of 7 or less jumps straight to the target.
                if (Mathf.Abs(nDistance) > 7)
                {
                    nGoldDisplay += nDistance / 7;
                }
                else
                {
                    nGoldDisplay += nDistance;
                }
            }

            gameObject.GetComponent<Text>().text = nGoldDisplay.ToString();
        }
        else
        {
            int nIAPDisplay = int.Parse(gameObject.GetComponent<Text>().text);

            if (nIAPDisplay != ThroughSceneVariables.g_nIAP)
            {
                int nDistance = ThroughSceneVariables.g_nIAP - nIAPDisplay;

                if (Mathf.Abs(nDistance) > 7)
                {
                    nIAPDisplay += nDistance / 7;
                }
                else
                {
                    nIAPDisplay += nDistance;
                }
            }

            gameObject.GetComponent<Text>().text = nIAPDisplay.ToString();
        }
    }
}

/*
 * Shows the scroll arrows by the normalized scroll value: below 0.1 the bottom arrow hides, above
 * 0.9 the top arrow hides, and in between both show.
 */
using UnityEngine;

public class ScrollHandleArrowController : MonoBehaviour
{
    public void UpdateArrow(float p_fScrollValue)
    {
        if (p_fScrollValue < 0.1f)
        {
            transform.Find("ArrowBottom").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("ArrowBottom").gameObject.SetActive(true);
        }

        if (p_fScrollValue > 0.9f)
        {
            transform.Find("ArrowTop").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("ArrowTop").gameObject.SetActive(true);
        }
    }
}

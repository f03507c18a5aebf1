/*
 * Scales this sprite background at Start so it covers the orthographic camera's view. Each frame
 * it then scrolls the textures of its mesh children by the parent's x position, which gives a
 * parallax effect.
 */
using UnityEngine;

public class ParallaxController : MonoBehaviour
{
    private Transform m_tfParent;

    void Start()
    {
        m_tfParent = transform.parent;

        SetupBackgroundFitScreen();
    }

    void Update()
    {
        foreach (Transform tfChild in GetComponentInChildren<Transform>())
        {
            if (tfChild.GetComponent<MeshRenderer>())
            {
                Vector2 vecOffset = Vector2.zero;
                // The offset grows with the child's local z: with the parent at x 10, a child at z
                // 5 gets -0.05 and one at z 20 gets -0.2.
                vecOffset.x = m_tfParent.position.x * tfChild.localPosition.z * -1 / 1000;

                tfChild.GetComponent<MeshRenderer>().material.mainTextureOffset = vecOffset;
            }
        }
    }

    private void SetupBackgroundFitScreen()
    {
        float fWidthInUnits = Camera.main.orthographicSize * 2 * Screen.width / Screen.height;
        float fHeightInUnits = Camera.main.orthographicSize * 2;

        float fSpriteWidth = GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        float fSpriteHeight = GetComponent<SpriteRenderer>().sprite.bounds.size.y;

        float fScaleWidth = fWidthInUnits / fSpriteWidth;
        float fScaleHeight = fHeightInUnits / fSpriteHeight;

        Vector3 vecPosition = transform.position;

        // Takes the larger of the two scales so the sprite covers the whole view. For example, a
        // 10x10 sprite on a 17.8x10 view scales by 1.78 and is raised 3.9 units, half its extra
        // height.
        if (fScaleWidth > fScaleHeight)
        {
            transform.localScale = new Vector3(fScaleWidth, fScaleWidth, fScaleWidth);

            vecPosition.y = (fSpriteHeight * fScaleWidth - fHeightInUnits) / 2;
        }
        else
        {
            transform.localScale = new Vector3(fScaleHeight, fScaleHeight, fScaleHeight);

            vecPosition.y = (fSpriteHeight * fScaleHeight - fHeightInUnits) / 2;
        }

        transform.position = vecPosition;
    }
}

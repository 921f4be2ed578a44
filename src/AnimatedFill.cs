/*
 * Copies the ranged fill value into the sibling UISprite's fillAmount each LateUpdate, in edit
 * mode as well as play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedFill : MonoBehaviour
{
    private UISprite mSprite;

    [Range(0f, 1f)]
    public float fill = 1f;

    private void OnEnable()
    {
        mSprite = GetComponent<UISprite>();
        LateUpdate();
    }

    private void LateUpdate()
    {
        if (mSprite != null)
        {
            mSprite.fillAmount = fill;
        }
    }
}

/// <summary>
/// Manages the visual display of a badge icon on the UI.
/// </summary>
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows either the badge image, with its optional overlay, or the empty-slot image, depending on
/// BadgeDisplayed.
/// </summary>
public class UIBadge : MonoBehaviour {

    [SerializeField, Header("Objects")]
    Image Image_EmptySlot;
    [SerializeField]
    Image Image_Badge;
    [SerializeField]
    Image Image_Overlay;

    [SerializeField, Header("Properties")]
    BadgeType BadgeType;
    [SerializeField]
    bool BadgeDisplayed = false;

    ///////////////////////////////
    // Private methods
    ///////////////////////////////

    void Redraw() {

        // Set as opposites so exactly one of the two shows. The overlay follows the badge and may
        // be left unassigned.
        Image_Badge.enabled = BadgeDisplayed;
        Image_EmptySlot.enabled = !BadgeDisplayed;
        
        if (Image_Overlay != null) {
            Image_Overlay.enabled = BadgeDisplayed;
        }
    }
    
    ///////////////////////////////
    // Public methods
    ///////////////////////////////

    public void SetDisplayed(bool isDisplayed) {
        // Redraw runs only through this call, so the serialized starting value is not applied by
        // this class on its own.
        BadgeDisplayed = isDisplayed;
        Redraw();
    }
}

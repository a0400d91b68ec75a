using UnityEngine;

/// <summary>
/// A popup (the promo popup, the exit popup): startPopup shows it.
/// </summary>
public class EvlaRixPromoBanner : MonoBehaviour
{
    public void startPopup()
    {
        gameObject.SetActive(true);
    }
}

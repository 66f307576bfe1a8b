/*
 * Shows a sale's price on a button, using the store's localized price when possible and otherwise
 * a dollar price from the sale itself; callers attach click handlers through it.
 */
using System;
using Zaltanix.Rings.Sales;
using zaltanix.inapp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class BuySaleButtonController : MonoBehaviour {
    [SerializeField] private TextMeshProUGUI priceText;
    [SerializeField] private ParticleSystem particles;

    [Inject]
    private INativeInAppSystem _nativeInAppSystem;
    
    /// <summary>
    /// Set in Awake, so AddListener and RemoveListener work only after Awake has run.
    /// </summary>
    private Button button;

    void Awake() {
        button = GetComponent<Button>();
    }

    public void Init(IRingsSale sale) {
        particles.Play();
        // Store data is used only when it has loaded and holds this sale's SKU; otherwise the
        // sale's own Price is shown after a dollar sign, e.g. "$ 4.99".
        if (_nativeInAppSystem.areNativeInAppsLoaded && _nativeInAppSystem.nativeInApps.ContainsKey(sale.InApp.Sku)) {
            NativeInApp nativeInApp = _nativeInAppSystem.nativeInApps[sale.InApp.Sku];
            if (String.IsNullOrEmpty(nativeInApp.currencySymbol)) {
                priceText.text = nativeInApp.price;
            }
            else {
                priceText.text = nativeInApp.currencySymbol + " " + nativeInApp.priceValue; 
            }
        }
        else {
            priceText.text = "$ " + sale.Price;
        }
    }

    public void AddListener(UnityEngine.Events.UnityAction onClickAction) {
        button.onClick.AddListener(onClickAction);
    }
    
    public void RemoveListener(UnityEngine.Events.UnityAction onClickAction) {
        button.onClick.RemoveListener(onClickAction);
    }
}

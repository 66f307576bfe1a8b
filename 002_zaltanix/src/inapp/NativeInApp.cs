/*
 * Holds one store product's display and pricing data, all of it set at once through SetData. The
 * currencySymbol getter turns a known currency code into its glyph, or into an empty string when
 * the price text already contains that glyph.
 */
using System;
using System.Collections.Generic;

namespace zaltanix.inapp
{
    public class NativeInApp
    {
        /// <summary>
        /// Static lookup from currency code to display glyph, shared by every instance; codes not
        /// listed pass through currencySymbol unchanged.
        /// </summary>
        public static Dictionary<string, string> symbolToSymbol = new Dictionary<string, string>()
        {
            { "EUR", "€" },
            { "USD", "$" },
            { "JPY", "¥" },
            { "GBP", "£" },
        };

        private string currentSymbol;

        public NativeInApp() { }

        public NativeInApp(string newId, string newTitle, string newDescription, string newPrice, string newCurrencySimbol, string newCurrencyCode, float newPriceValue)
        {
            this.SetData(newId, newTitle, newDescription, newPrice, newCurrencySimbol, newCurrencyCode, newPriceValue);
        }

        public string sku { get; private set; }
        
        public string title { get; private set; }

        public string description { get; private set; }

        public string price { get; private set; }

        /// <summary>
        /// If the stored value is "EUR" and price is "4,99 €", this returns an empty string so the
        /// symbol is not shown twice. If price is "4.99", it returns "€", and a stored "CHF" is
        /// returned as is. The stored value must be non-null, because Dictionary.ContainsKey throws
        /// on a null key.
        /// </summary>
        public string currencySymbol
        {
            get
            {
                string symbol = currentSymbol;
                if (symbolToSymbol.ContainsKey(symbol))
                {
                    if (price.Contains(symbolToSymbol[symbol]))
                    {
                        symbol = string.Empty;
                    }
                    else
                    {
                        symbol = symbolToSymbol[symbol];
                    }
                }

                return symbol;
            }
            set { currentSymbol = value; }
        }
        
        public string currencyCode { get; private set; }

        public float priceValue { get; private set; }
        
        /// <summary>
        /// Overwrites every field. The currency goes through the currencySymbol setter, so the raw
        /// code is kept and the glyph mapping happens only on read.
        /// </summary>
        public void SetData(string newId, string newTitle, string newDescription, string newPrice, string newCurrencySimbol, string newCurrencyCode, float newPriceValue)
        {
            this.sku = newId;
            this.title = newTitle;
            this.description = newDescription;
            this.price = newPrice;
            this.currencySymbol = newCurrencySimbol;
            this.currencyCode = newCurrencyCode;
            this.priceValue = newPriceValue;
        }

    }
}

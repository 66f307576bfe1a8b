using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.converter
{
	// Converts store prices to US dollars for the analytics, by a table of exchange rates.
	public class CurrencyConverter
	{
		private readonly Dictionary<string, float> usdPerUnit = new Dictionary<string, float>
		{
			{ "USD", 1f },
			{ "EUR", 1.08f },
			{ "GBP", 1.27f },
			{ "JPY", 0.0067f }
		};

		// defaultValue is given back for a currency the table does not have.
		public float ConvertToUSD(float amount, string currencyCode, int defaultValue)
		{
			float rate;
			if (currencyCode == null || !usdPerUnit.TryGetValue(currencyCode.ToUpperInvariant(), out rate))
			{
				Debug.LogWarning("CurrencyConverter: no exchange rate for '" + currencyCode + "'");
				return defaultValue;
			}
			return amount * rate;
		}
	}
}

// Stand-in for the Soomla store SDK: a product of the platform's market.
using System.Globalization;

namespace Soomla.Store
{
	/// <summary>
	/// A market product and its price. The stand-in market sells in US dollars.
	/// </summary>
	public class MarketItem
	{
		public double Price { get; private set; }

		public MarketItem(double price)
		{
			this.Price = price;
		}

		public string MarketCurrencyCode
		{
			get { return "USD"; }
		}

		/// <summary>
		/// The price as the market shows it, e.g. "$9.99".
		/// </summary>
		public string MarketPriceAndCurrency
		{
			get { return "$" + Price.ToString("0.00", CultureInfo.InvariantCulture); }
		}
	}
}

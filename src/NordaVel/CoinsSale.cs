/*
 * Plain data for one coins sale offer: the product, its coin amount, and the price, original price
 * and percentage as text.
 */
namespace NordaVel
{
	public class CoinsSale
	{
		public string product;
		public uint amount;
		public string price;
		public string originalPrice;
		public string percentage;

		public CoinsSale(string product, uint amount, string price, string originalPrice, string percentage)
		{
			this.product = product;
			this.amount = amount;
			this.price = price;
			this.originalPrice = originalPrice;
			this.percentage = percentage;
		}
	}
}

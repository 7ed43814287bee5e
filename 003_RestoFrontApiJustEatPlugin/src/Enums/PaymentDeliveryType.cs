namespace Resto.Front.Api.JustEatPlugin.Enums
{
	/// <summary>
	/// COD: the courier collects the payment on delivery; PREPAID: the order is paid already.
	/// </summary>
	enum PaymentDeliveryType
	{
		COD,
		PREPAID
	}
}

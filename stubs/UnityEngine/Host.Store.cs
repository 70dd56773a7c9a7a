// Stand-in host control for the billing plugin: the player keeps the payment dialog open, so a purchase gets no answer.
namespace UnityEngine
{
	public static partial class Host
	{
		public static bool BillingWaits;
	}
}

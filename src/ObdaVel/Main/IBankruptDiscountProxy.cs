/*
 * Exposes only an Init method for the bankrupt discount proxy.
 */
namespace ObdaVel.Main
{
	public interface IBankruptDiscountProxy
	{
		void Init();
	}
}

/*
 * Exposes only an Init method for the first-pay proxy.
 */
namespace ObdaVel.Main
{
	public interface IFristPayProxy
	{
		void Init();
	}
}

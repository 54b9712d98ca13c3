/*
 * Declares a service message handler contract with only Init and Clear, neither taking arguments
 * nor returning a value.
 */
using GG_GameMsg;
using strange.extensions.dispatcher.eventdispatcher.api;
namespace Gaple.Table
{
	public interface IServiceMsgHandler
	{
		void Init ();


		void Clear ();
	}
}

/*
 * Declares the table session service: Init, Clear, creating a network session, connecting by ip
 * and port, user token, reconnect flag.
 */
using GG_GameMsg;
using ObdaVel.Public;

namespace Gaple.Table
{
	public interface ITableService : ISessionService
	{
		void Init ();
		void Clear ();
		int CreateNetworkSession ();
		int NetworkSessionConnect (string ip, ushort uPort);
		string UserToken{ get; }
		bool IsServiceOpenByReconnect { get; set; }
	}

}

/*
 * Mutable record of one seated player: user id, seat, chips, name, avatar and effect. The default
 * constructor calls clear, which uses -1 for no user, seat or join position and empty or zero for
 * the rest.
 */
using ObdaVel.Public;

namespace Gaple.Table
{
	public class UserInfo
	{
		public int userid;
		public int idInTable;// position in one table
		public int joinGamePosId;
		public long amount;
		public string userName;
		public int headid;
		public string headurl;
		public int effect_id;

		public UserInfo()
		{
			clear ();
		}

		public UserInfo (int userid, int idInTable, long amount = 0, string userName = "", int headid = 0, string url = "", int effectid = 0) {
			this.userid = userid;
			this.idInTable = idInTable;
			this.amount = amount;
			this.userName = userName;
			this.headid = headid;
			this.headurl = url;
			this.effect_id = effectid;
		}

		public UserInfo (UserInfo other)
		{
			copy (other);
		}

		/// <summary>
		/// joinGamePosId is not copied, so the copy constructor leaves it at 0, not -1.
		/// </summary>
		public void copy (UserInfo other)
		{
			userid = other.userid;
			idInTable = other.idInTable;
			amount = other.amount;
			userName = other.userName;
			headid = other.headid;
			headurl = other.headurl;
			effect_id = other.effect_id;
		}

		public bool isSame (UserInfo other)
		{
			// Matches by userid alone, so two cleared instances match each other on -1.
			return other.userid == userid;
		}

		public void clear ()
		{
			userid = -1;
			idInTable = -1;
			amount = 0;
			userName = string.Empty;
			headid = 0;
			headurl = string.Empty;
			effect_id = 0;
			joinGamePosId = -1;
		}
	}
}

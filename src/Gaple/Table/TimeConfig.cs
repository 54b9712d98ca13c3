/*
 * Holds the wait durations for the prepare, draw-card, post-card, loser-declare and scoring phases
 * of a table, each starting from the default in its field. The properties store whatever they are
 * given, with no range checks.
 */
namespace Gaple.Table
{
	public class TimeConfig
	{
		/// <summary>
		/// Prepare and scoring waits are integers; the other three are floats.
		/// </summary>
		private int _waitPrepareTime = 5; 
		private float _waitDrawCardTime = 10.0f; 
		private float _waitPostCardTime = 10.0f; 
		private float _waitLoserDeclareTime = 10.0f; 
		private int _waitScoringTime = 6; 

		public TimeConfig () {  }

		public int WaitPrepareTime {
			set {
				_waitPrepareTime = value;
			}
			get {
				return _waitPrepareTime;
			}
		}

		public float WaitDrawCardTime {
			set {
				_waitDrawCardTime = value;
			}
			get {
				return _waitDrawCardTime;
			}
		}

		public float WaitPostCardTime {
			set {
				_waitPostCardTime = value;
			}
			get {
				return _waitPostCardTime;
			}
		}

		public float WaitLoserDeclareTime {
			set {
				_waitLoserDeclareTime = value;
			}
			get {
				return _waitLoserDeclareTime;
			}
		}

		public int WaitScoringTime {
			set {
				_waitScoringTime = value;
			}
			get {
				return _waitScoringTime;
			}
		}
	}
}

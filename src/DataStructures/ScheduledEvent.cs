/*
 * Holds one scheduled run as four integers: a zone index, a program index, a start-time index and
 * a start-time offset, with no checks or behaviour of its own.
 */
namespace Welnedor.DataStructures
{
	#region Using Directives


	#endregion
	#region ScheduledEvent
	public class ScheduledEvent
	{
		#region Public Instance Properties

		public int ZoneIndex
		{
			get
			{
				return zoneIndex;
			}
			set
			{
				zoneIndex = value;
			}
		}

		public int ProgramIndex
		{
			get
			{
				return programIndex;
			}
			set
			{
				programIndex = value;
			}
		}

		public int StartTimeIndex
		{
			get
			{
				return startTimeIndex;
			}
			set
			{
				startTimeIndex = value;
			}
		}

		public int StartTimeOffset
		{
			get
			{
				return startTimeOffset;
			}
			set
			{
				startTimeOffset = value;
			}
		}
		#endregion
		#region Constructors
		/// <summary>
		/// The arguments go to ZoneIndex, ProgramIndex, StartTimeIndex and StartTimeOffset in that
		/// order; none of them is range-checked.
		/// </summary>
		public ScheduledEvent(int zI, int pI, int sI, int sO)
		{
			zoneIndex = zI;
			programIndex = pI;
			startTimeIndex = sI;
			startTimeOffset = sO;
		}
		#endregion
		#region Private Instance Fields
		private int zoneIndex;
		private int programIndex;
		private int startTimeIndex;
		private int startTimeOffset;
		#endregion
	}
	#endregion		
		
		
}

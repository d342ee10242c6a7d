using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Welnedor.DataStructures;

namespace Welnedor
{
	/// <summary>
	/// Payload for Globals.SelectedZoneChanged; the zone may be null.
	/// </summary>
	public class SelectedZoneChangedEventArgs : EventArgs
	{
		#region Properties

		/// <summary>
		/// Zone custom event args
		/// </summary>
		public Zone Zone { get; private set; }
		#endregion

		/// <summary>
		/// Standard c'tor
		/// </summary>
		/// <param name="zone"></param>
		public SelectedZoneChangedEventArgs(Zone zone)
		{
			this.Zone = zone;
		}
	}

	/// <summary>
	/// Payload for Globals.SelectedProgramChanged.
	/// </summary>
	public class SelectedProgramChangedEventArgs : EventArgs
	{
		#region Properties

		/// <summary>
		/// Program custom event args
		/// </summary>
		public Program Program { get; private set; }
		#endregion

		/// <summary>
		/// Standard c'tor
		/// </summary>
		/// <param name="program"></param>
		public SelectedProgramChangedEventArgs(Program program)
		{
			this.Program = program;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Welnedor.DataStructures;
namespace Welnedor.Controls {
	// Warning! The methods in this class modify data. DO NOT call any method, unless you are sure about its semantics.
	class OverlapHandler
	{

		/// <summary>
		/// Finds a start time for the selected event's start slot so the program's full run does
		/// not overlap the program's other enabled start times. Times are minutes after midnight, 0
		/// to 1439; the returned DateTime carries today's date. ScheduleIsFull is set once the
		/// search has been clamped at a day edge twice in the while loop below.
		/// </summary>
		public DateTime GetAvailableStartTime(ScheduledEvent SelectedEvent, Direction direction, out bool ScheduleIsFull)
		{
			ScheduleIsFull = false;
			int start, end;
			bool directionSet;
			DateTime startTimePreference = Globals.SelectedProgram.StartTimes[SelectedEvent.StartTimeIndex];
			int startTimeAvailable = startTimePreference.Hour * 60 + startTimePreference.Minute;
			int endTimeAvailable = 0;
			int MaxDuration = 0;

			// An Up request counts as already decided, so it holds at the first conflict. Down,
			// despite its name, leaves the direction open, and the first conflict picks it.
			directionSet = direction != Direction.Down;


			//calculate the end time preference based on the values gathered above...
			foreach (Zone zoneCounter in Globals.CurrentSite.ZoneList)
			{
				if (Globals.SelectedProgram.SubscribedZoneList.Contains(zoneCounter.Index))
				{
					// The run length is the sum of every subscribed zone's runtime in this
					// program. Zones 10, 20 and 15 give 45 minutes.
					MaxDuration += zoneCounter.Runtimes[Globals.SelectedProgram.Index];
				}
			}

			endTimeAvailable = startTimeAvailable + MaxDuration;

			// The run length of every program, summed the same way, for the scheduled events below.
			int[] programRunLengths = Globals.CurrentSite.ProgramList.Select(p => Globals.CurrentSite.ZoneList.Where(z => p.SubscribedZoneList.Contains(z.Index)).Sum(z => z.Runtimes[p.Index])).ToArray();


			//first check if the preferences are within bounds
			int StartBound = 0;

			if (startTimeAvailable < StartBound)
			{
				//move the start time to 00:00:00...
				startTimeAvailable = StartBound;
				endTimeAvailable = StartBound + MaxDuration;
			}

			// StartBound is zero, so this repeats the check above. Only this branch also fixes the
			// direction to Down.
			if (startTimeAvailable < 0)
			{
				startTimeAvailable = 0 ;
				endTimeAvailable = startTimeAvailable + MaxDuration;
				direction = Direction.Down;	//if forced to move due to boundary restriction...
				directionSet = true;				//then no need to denote the intended direction further..
			}


			// Clamping the end pulls the start back by the full run, but never before midnight: a
			// run longer than 1439 minutes starts at 00:00.
			if (endTimeAvailable > 1439)
			{
				endTimeAvailable = 1439;	//move the start time to 23:59:00...
				startTimeAvailable = Math.Max(endTimeAvailable - MaxDuration, StartBound);
				direction = Direction.Up;
				directionSet = true;
			}

			int onTime, offTime;
			// the boundary condition check ends here...

			//now check the conflicting events given that max duration program is assumed to begin at the startTimeAvailable
			for (int stc = 0; stc < Globals.SelectedProgram.StartTimes.Count; stc++)
			{
				// The event's own slot and disabled slots are never treated as conflicts.
				if (stc != SelectedEvent.StartTimeIndex && Globals.SelectedProgram.IsStartTimeEnabled[stc])
				{
					onTime = Globals.SelectedProgram.StartTimes[stc].Hour * 60 + Globals.SelectedProgram.StartTimes[stc].Minute;
					offTime = onTime + MaxDuration;
					start = Math.Max(startTimeAvailable, onTime);
					end = Math.Min(endTimeAvailable, offTime);

					if (start < end)	//i.e. if overlap exists ...
					{
						// Free direction: if the proposed start is at or after the overlap start,
						// the other run began first, so the block moves later. Otherwise it moves
						// earlier.
						if (!directionSet)
						{
							//decide which position to prefer...
							if (startTimeAvailable >= start)
								direction = Direction.Down;
							else
								direction = Direction.Up;

							directionSet = true;
						}
						if (direction == Direction.Down)
						{
							// Moving Down places the block right after the overlap ends. Moving Up
							// ends it where the overlap begins.
							startTimeAvailable = end;
							endTimeAvailable = startTimeAvailable + MaxDuration;
						}
						if (direction == Direction.Up)
						{
							endTimeAvailable = start;
							startTimeAvailable = endTimeAvailable - MaxDuration;
						}
						// A day-edge clamp flips the direction, so the next conflict pushes the
						// other way.
						if (startTimeAvailable < StartBound)
						{
							startTimeAvailable = StartBound;
							endTimeAvailable = startTimeAvailable + MaxDuration;
							direction = Direction.Down;
						}
						if (endTimeAvailable > 1439)
						{
							endTimeAvailable = 1439;
							startTimeAvailable = Math.Max(endTimeAvailable - MaxDuration, StartBound);
							direction = Direction.Up;
						}
					}
				}
			}
			
			
			// Check for remaining conflicts until the day boundaries have been hit twice. This prevents the infinite loops we were previously observing.
			int iterations = 0;
			// Each edge clamp inside the loop increments iterations. After two clamps the loop
			// stops, even if overlaps remain.
			while (AllowedOverlapsExceeded(SelectedEvent, startTimeAvailable, endTimeAvailable) && iterations < 2)
			{
				start = 0;
				end = 1439;
                
				// Only the last conflict in the list decides start and end. With no conflicts they
				// stay at the whole day, 0 to 1439.
				foreach (int eventIndex in ConflictList(SelectedEvent, startTimeAvailable, endTimeAvailable))
				{
					int onTimeConflicts = Globals.SelectedProgram.StartTimes[eventIndex].Hour * 60 + Globals.SelectedProgram.StartTimes[eventIndex].Minute;
					int offTimeConflicts = onTimeConflicts + MaxDuration;
					start = Math.Max(startTimeAvailable, onTimeConflicts);
					end = Math.Min(endTimeAvailable, offTimeConflicts);
				}

				if (!directionSet)
				{
					//decide the direction..
					if (startTimeAvailable >= start)
					{
						direction = Direction.Down;
						directionSet = true;
					}
					else
					{
						direction = Direction.Up;
						directionSet = true;
					}
				}
				if (direction == Direction.Down)
				{
					startTimeAvailable = end;
					endTimeAvailable = startTimeAvailable + MaxDuration;
				}

				if (direction == Direction.Up)
				{
					endTimeAvailable = start;
					startTimeAvailable = endTimeAvailable - MaxDuration;
				}


				if (startTimeAvailable < StartBound)
				{
					startTimeAvailable = StartBound;
					endTimeAvailable = startTimeAvailable + MaxDuration;
					direction = Direction.Down;
					++iterations;
				}
				if (endTimeAvailable > 1439)
				{
					endTimeAvailable = 1439;
					startTimeAvailable = Math.Max(endTimeAvailable - MaxDuration, StartBound);
					direction = Direction.Up;
					++iterations;
				}

                

				// Also moves away from other scheduled events for the same zone. Their times are
				// read from the start slots of each event's own program, using that program's run
				// length.
				foreach (ScheduledEvent e in Globals.CurrentSite.ScheduledEvents)
				{
					Program eventProgram = Globals.CurrentSite.ProgramList[e.ProgramIndex];
					int onTimeScheduled = eventProgram.StartTimes[e.StartTimeIndex].Hour * 60 + eventProgram.StartTimes[e.StartTimeIndex].Minute;
					int offTimeScheduled = onTimeScheduled + programRunLengths[e.ProgramIndex];
					if (e.ZoneIndex == SelectedEvent.ZoneIndex && e != SelectedEvent)
					{
						start = Math.Max(startTimeAvailable, onTimeScheduled);
						end = Math.Min(endTimeAvailable, offTimeScheduled);
						if (start < end)
						{
							//assuming max duration program can start from the "tryStart"
							if (direction == Direction.Down)
							{
								startTimeAvailable = end;
								endTimeAvailable = startTimeAvailable + MaxDuration;
							}
							if (direction == Direction.Up)
							{
								endTimeAvailable = start;
								startTimeAvailable = endTimeAvailable - MaxDuration;
							}
							if (startTimeAvailable < StartBound)
							{
								startTimeAvailable = StartBound;
								endTimeAvailable = startTimeAvailable + MaxDuration;
								direction = Direction.Down;
								++iterations;
							}
							if (endTimeAvailable > 1439)
							{
								endTimeAvailable = 1439;
								startTimeAvailable = Math.Max(endTimeAvailable - MaxDuration, StartBound);
								direction = Direction.Up;
								++iterations;
							}
						}
					}
				}
			}

			// Two clamps without a conflict-free slot mean the day is full. The last tried time is
			// still returned.
			if (iterations >= 2)
			{
				ScheduleIsFull = true;
			}

			DateTime today = DateTime.Now;
			return new DateTime(today.Year, today.Month, today.Day, startTimeAvailable / 60, startTimeAvailable % 60, 0);
		}
		/// <summary>
		/// True when at least one enabled start slot overlaps the given window.
		/// </summary>
		public bool AllowedOverlapsExceeded(ScheduledEvent editedEvent, int newStart, int newEnd)
		{
			List<int> overlapList = OverlappingIntervals(editedEvent, newStart, newEnd);
			if (Overlaps(newStart, newEnd, overlapList) > 0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns the chain of mutually overlapping start slots, sorted by clock time, as built by
		/// OverlapList.
		/// </summary>
		public List<int> ConflictList(ScheduledEvent editedEvent, int newStart, int newEnd)
		{
			List<int> overlapList = OverlappingIntervals(editedEvent, newStart, newEnd);

			overlapList.Sort(
				delegate(int event1, int event2)
				{
					return Globals.SelectedProgram.StartTimes[event1].CompareTo(Globals.SelectedProgram.StartTimes[event2]);
				});

			List<int> setOfOverlaps = new List<int>();
			return OverlapList(newStart, newEnd, overlapList, setOfOverlaps, 0);
		}

		/// <summary>
		/// Gives the depth of nested overlaps, meaning how many slots all overlap one shared
		/// interval. Each level narrows to the intersection and drops the slot already used. Every
		/// other slot's run is assumed to be as long as end minus start.
		/// </summary>
		private int Overlaps(int start, int end, List<int> events)
		{
			int overlaps = 0;
			// At deeper levels, end minus start is the shrinking intersection, not the program
			// run.
			int MaxDuration = end - start;	//given ...

			foreach (int eventIndex in events)
			{
				int onTime = Globals.SelectedProgram.StartTimes[eventIndex].Hour * 60 + Globals.SelectedProgram.StartTimes[eventIndex].Minute;
				int offTime = onTime + MaxDuration;
				int tstart = Math.Max(start, onTime);
				int tend = Math.Min(end, offTime);
				if (tstart < tend)
				{
					List<int> newOverlaps = new List<int>();
					foreach (int otherEvent in events)
					{
						if (otherEvent != eventIndex)
							newOverlaps.Add(otherEvent);
					}
					overlaps = Math.Max(Overlaps(tstart, tend, newOverlaps) + 1, overlaps);
				}
			}
			return overlaps;
		}

		/// <summary>
		/// The count guard limits recursion to one level below the first call. Any deeper call
		/// returns the shared returnEvents list unchanged.
		/// </summary>
		private List<int> OverlapList(double start, double end, List<int> EventsToBeChecked, List<int> returnEvents, int count)
		{
			if (count > 0)
			{
				return returnEvents;
			}
			List<int> longestList = new List<int>();
			int MaxDuration = 0;
			
			foreach (Zone zoneCounter in Globals.CurrentSite.ZoneList)
			{
				if (Globals.SelectedProgram.SubscribedZoneList.Contains(zoneCounter.Index))
				{
					MaxDuration += zoneCounter.Runtimes[Globals.SelectedProgram.Index];
				}
			}

			foreach (int eventIndex in EventsToBeChecked)
			{
				int onTime = Globals.SelectedProgram.StartTimes[eventIndex].Hour * 60 + Globals.SelectedProgram.StartTimes[eventIndex].Minute;
				int offTime = onTime + MaxDuration;
				double tstart = Math.Max(start, onTime);
				double tend = Math.Min(end, offTime);
				
				if (!(tstart >= tend))
				{
					// returnEvents is shared by every call, so slots are appended across branches.
					returnEvents.Add(eventIndex);
					List<int> otherEvents = new List<int>();
					foreach (int otherEvent in  EventsToBeChecked)
					{
						if (otherEvent != eventIndex)
							otherEvents.Add(otherEvent);
					}
					// The returned list is returnEvents itself, so its count includes the slot
					// just added. The recursive call runs twice, adding nothing the second time.
					List<int> tempList = OverlapList(tstart, tend, otherEvents, returnEvents, count + 1);
					if (tempList.Count > longestList.Count)
					{
						longestList = OverlapList(tstart, tend, otherEvents, returnEvents, count + 1);
						break;
					}
				}
			}
			return longestList;
		}

		//experimental function to determine whether the given start and end times conflict and what the overlapped zones are...
		private List<int> OverlappingIntervals(ScheduledEvent editedEvent, int start, int end)
		{
			int cycleStart;
			List<int> overlapList = new List<int>();
			int newDuration = end - start;

			for (int i = 0; i < Globals.SelectedProgram.StartTimes.Count; i++)
			{
				if (i != editedEvent.StartTimeIndex && Globals.SelectedProgram.IsStartTimeEnabled[i])
				{
					// The other slot's run is taken as the same length as the window being tested.
					cycleStart = Globals.SelectedProgram.StartTimes[i].Hour * 60 + Globals.SelectedProgram.StartTimes[i].Minute ;

					int cycleEnd = cycleStart + newDuration;
					int tstart = Math.Max(start, cycleStart);
					int tend = Math.Min(end, cycleEnd);
					
					if (tstart < tend)
					{
						overlapList.Add(i);
					}
				}
			}

			List<int> returnEvents = new List<int>();

			// Every schedule type keeps all overlapping slots. A schedule type not listed in the
			// switch returns an empty list, which means no conflicts.
			ScheduleTypes sType = Globals.CurrentSite.ProgramList[editedEvent.ProgramIndex].ScheduleType;

			switch (sType)
			{
				case ScheduleTypes.WateringDays:
					// add all
					foreach (int indx in overlapList)
					{
						returnEvents.Add(indx);
					}
					break;
				case ScheduleTypes.IntervalDays:
					// add all
					foreach (int indx in overlapList)
					{
						returnEvents.Add(indx);
					}
					break;
				case ScheduleTypes.OddDays:
				case ScheduleTypes.EvenDays:
					// Add all         
					foreach (int indx in overlapList)
					{
						returnEvents.Add(indx);
					}                  
					break;                 
			}
			return returnEvents;
		}
		
		//experimental function to determine the maximum runtime for a zone...
		public int MaxRuntimeWithoutOverlap(ScheduledEvent selectedEvent)
		{
			int subtract = 0;
			int maxRuntime = 1439;

			foreach (Zone zoneCounter in Globals.CurrentSite.ZoneList)
			{
				if (Globals.SelectedProgram.SubscribedZoneList.Contains(zoneCounter.Index))
				{
					if (zoneCounter.Index != selectedEvent.ZoneIndex)
					{
						subtract += zoneCounter.Runtimes[Globals.SelectedProgram.Index];
					}
				}
			}
			
			
			for(int i = 0; i < Globals.SelectedProgram.StartTimes.Count; i++)
			{
				if (Globals.SelectedProgram.IsStartTimeEnabled[i])
				{
					int start = Globals.SelectedProgram.StartTimes[i].Hour * 60 + Globals.SelectedProgram.StartTimes[i].Minute;
					// Example: a slot at 22:00 is minute 1320. With 30 minutes for other zones,
					// 1439 - 1320 - 30 = 89 minutes remain for this zone.
					int temp = 1439 - start - subtract;

					for (int j = 0; j < Globals.SelectedProgram.StartTimes.Count; j++)
					{
						if (Globals.SelectedProgram.IsStartTimeEnabled[j] && j != i)
						{
							int cycTime = Globals.SelectedProgram.StartTimes[j].Hour * 60 + Globals.SelectedProgram.StartTimes[j].Minute;

							if (start < cycTime)
							{
								// Only slots that start later limit the runtime. A slot at the
								// same minute is ignored.
								temp = Math.Min(temp, cycTime - start - subtract);
							}
						}
					}
					maxRuntime = Math.Min(maxRuntime, temp);
				}
			}
			// The result can be negative when other zones already fill the gap.
			return Math.Min(maxRuntime, 255);
		}

	}
}

/*
 * Static temple config that decides, from a list of weekday names, whether the temple is open at a
 * given time and how its current run of open days is placed around that time. The names are turned
 * into DayOfWeek values on first use and cached. IsActive, GetTimeleft and GetElapsedTime all read
 * that cache, so later changes to days are not seen.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace Zaltanix.Rings.Battle
{
	public class TempleStaticModel
	{
        public string id;
        public string name;
        public int duration;
        public string weekly;
        public string[] days;
        public string background;

        private List<DayOfWeek> availableDays;

        private List<DayOfWeek> GetAvailableDays()
        {
	        if (this.availableDays == null)
			{
				this.availableDays = new List<DayOfWeek>();
				
	            for (int i = 0; i < this.days.Length; i++)
	            {
		            this.availableDays.Add(this.days[i].ToEnum(DayOfWeek.Sunday));
	            }
			}

            return this.availableDays;
        }

        /// <summary>
        /// Only the weekday of the given time matters, not the hour.
        /// </summary>
        public bool IsActive(DateTime _currentTime)
        {
	        DateTime currentTime = _currentTime;
	        return GetAvailableDays().Contains(currentTime.DayOfWeek);
        }

        /// <summary>
        /// Seconds from now to midnight at the start of the first closed day after today. For
        /// example, with days Mon and Tue and now Mon 22:00, Tue is open and Wed is closed, so the
        /// result is Wed 00:00 minus Mon 22:00 = 93600. The result is 0 when today is closed and
        /// Int32.MaxValue when all seven days are open.
        /// </summary>
        public int GetTimeleft(DateTime _currentTime)
        {
	        DateTime currentTime = _currentTime;
	        if (this.IsActive(currentTime))
	        {
	            DateTime nextDate = currentTime.Date;
		        for (int i = 0; i < 7; i++)
		        {
			        nextDate = nextDate.AddDays(1);
		            if (GetAvailableDays().Contains(nextDate.DayOfWeek) == false)
					{
						return (int) (nextDate - currentTime).TotalSeconds;
					}
				}

                return Int32.MaxValue;
	        }
			return 0;
        }

        /// <summary>
        /// Seconds since midnight at the start of the current run of open days: it walks back to
        /// the last closed day and measures from the day after it. For example, with days Mon and
        /// Tue and now Tue 03:00, Mon is open and Sun is closed, so it measures from Mon 00:00,
        /// giving 97200. The result is 0 when today is closed and Int32.MaxValue when every day is
        /// open.
        /// </summary>
        public int GetElapsedTime(DateTime _currentTime)
        {
	        DateTime currentTime = _currentTime;
	        if (this.IsActive(currentTime))
	        {
		        DateTime previousDate = currentTime.Date;
		        for (int i = 0; i < 7; i++)
		        {
			        previousDate = previousDate.AddDays(-1);
		            if (GetAvailableDays().Contains(previousDate.DayOfWeek) == false)
					{
						return (int) (currentTime - previousDate.AddDays(1)).TotalSeconds;
					}
				}

                return Int32.MaxValue;
	        }
			return 0;
        }
	}
}

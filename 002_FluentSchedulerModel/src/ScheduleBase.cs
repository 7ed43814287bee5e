/*
 * Abstract base that holds a schedule's name and next run time, both publicly settable.
 */
using System;

namespace FluentScheduler.Model
{
    public abstract class ScheduleBase
    {
        public DateTime NextRunTime { get; set; }
        public string Name { get; set; }
    }
}

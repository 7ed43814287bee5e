// Stand-in for the FluentScheduler library (not served by any registry here): the members the
// auto-open cafe session plug-in calls, on real timers. Schedule derives from part 002's ScheduleBase.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using FluentScheduler.Model;

namespace FluentScheduler
{
    public class Registry
    {
        internal readonly List<Schedule> Schedules = new List<Schedule>();

        public Schedule Schedule(Action job)
        {
            var schedule = new Schedule(job);
            Schedules.Add(schedule);
            return schedule;
        }
    }

    /// <summary>
    /// Every step of the fluent chain returns the schedule itself. A weekly job runs on its weekday at
    /// its time every interval weeks (0 counts as 1); a once-job runs once after its delay.
    /// </summary>
    public class Schedule : ScheduleBase
    {
        internal readonly Action Job;
        private int interval, hours, minutes;
        private bool once;
        private DayOfWeek day;
        private TimeSpan delay;
        internal Timer Timer;

        internal Schedule(Action job)
        {
            Job = job;
            Name = job.Method.Name;
        }

        public Schedule ToRunEvery(int interval) { this.interval = interval; return this; }
        public Schedule ToRunOnceIn(int interval) { this.interval = interval; once = true; return this; }
        public Schedule Weeks() => this;
        public Schedule On(DayOfWeek day) { this.day = day; return this; }
        public Schedule At(int hours, int minutes) { this.hours = hours; this.minutes = minutes; return this; }
        /// <summary>
        /// In this stub, Seconds only sets a once-job's delay, so ToRunEvery(n).Seconds() still
        /// runs weekly; FluentScheduler runs such a job every n seconds.
        /// </summary>
        public Schedule Seconds() { delay = TimeSpan.FromSeconds(interval); return this; }

        internal DateTime First(DateTime now)
        {
            if (once)
                return now + delay;
            var next = now.Date.AddDays(((int)day - (int)now.DayOfWeek + 7) % 7).AddHours(hours).AddMinutes(minutes);
            return next > now ? next : next.AddDays(7);
        }

        internal DateTime? After(DateTime run) => once ? (DateTime?)null : run.AddDays(7 * Math.Max(1, interval));
    }

    public class JobStartInfo { public string Name { get; internal set; } }

    public class JobEndInfo
    {
        public string Name { get; internal set; }
        public TimeSpan Duration { get; internal set; }
        public DateTime? NextRun { get; internal set; }
    }

    public class JobExceptionInfo
    {
        public string Name { get; internal set; }
        public Exception Exception { get; internal set; }
    }

    public static class JobManager
    {
        private static readonly object sync = new object();
        private static List<Schedule> schedules = new List<Schedule>();

        public static event Action<JobStartInfo> JobStart;
        public static event Action<JobEndInfo> JobEnd;
        public static event Action<JobExceptionInfo> JobException;

        /// <summary>Replaces any earlier registry; its timers are stopped.</summary>
        public static void Initialize(Registry registry)
        {
            // Unlike FluentScheduler, whose Initialize also starts the jobs, this stub only sets
            // first run times, and nothing runs until Start is called.
            Stop();
            lock (sync)
            {
                schedules = new List<Schedule>(registry.Schedules);
                var now = DateTime.Now;
                foreach (var schedule in schedules)
                    schedule.NextRunTime = schedule.First(now);
            }
        }

        public static void Start()
        {
            lock (sync)
                foreach (var schedule in schedules)
                    Arm(schedule);
        }

        public static void Stop()
        {
            lock (sync)
                foreach (var schedule in schedules)
                {
                    schedule.Timer?.Dispose();
                    schedule.Timer = null;
                }
        }

        private static void Arm(Schedule schedule)
        {
            schedule.Timer?.Dispose();
            var wait = schedule.NextRunTime - DateTime.Now;
            schedule.Timer = new Timer(_ => Run(schedule), null, wait < TimeSpan.Zero ? TimeSpan.Zero : wait, Timeout.InfiniteTimeSpan);
        }

        private static void Run(Schedule schedule)
        {
            JobStart?.Invoke(new JobStartInfo { Name = schedule.Name });
            var watch = Stopwatch.StartNew();
            try
            {
                schedule.Job();
            }
            catch (Exception ex)
            {
                JobException?.Invoke(new JobExceptionInfo { Name = schedule.Name, Exception = ex });
            }
            DateTime? next;
            lock (sync)
            {
                next = schedule.After(schedule.NextRunTime);
                if (schedule.Timer == null || !schedules.Contains(schedule))
                    return;
                if (next.HasValue)
                {
                    schedule.NextRunTime = next.Value;
                    Arm(schedule);
                }
                else
                {
                    schedule.Timer.Dispose();
                    schedule.Timer = null;
                }
            }
            JobEnd?.Invoke(new JobEndInfo { Name = schedule.Name, Duration = watch.Elapsed, NextRun = next });
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using FrontHost;
using Resto.Front.Api;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Talrodex.AutoOpenCafeSessionPlugin;
using Resto.Front.Api.Talrodex.AutoOpenCafeSessionPlugin.Helpers;
using Resto.Front.Api.Talrodex.AutoOpenCafeSessionPlugin.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class AutoOpenCafeSessionTests
    {
        /// <summary>
        /// Forces the module initializer of the plug-in's assembly to run before any test. The last
        /// test relies on FluentScheduler then loading from an embedded resource, since no such
        /// file sits beside the tests.
        /// </summary>
        static AutoOpenCafeSessionTests() =>
            RuntimeHelpers.RunModuleConstructor(typeof(RestoFrontApiExtensions).Module.ModuleHandle);

        /// <summary>The host stand-in's restaurant as PluginContext, with every weekday empty.</summary>
        internal static Operations Host(Action<Restaurant> change = null)
        {
            // Every call loads restaurant.json anew, so changes one test makes to its restaurant
            // never reach the next.
            var operations = new Operations(Restaurant.Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "restaurant.json"))));
            // The change runs before the host is published to PluginContext, so the plug-in only
            // ever sees the altered restaurant.
            change?.Invoke(operations.Restaurant);
            PluginContext.Operations = operations;
            PluginContext.Log = operations;
            // Reload drops values that earlier tests wrote into Settings.Default, such as
            // DebugMode or Auth. The loop then blanks all seven weekday times, so nothing is
            // scheduled unless the test sets a day.
            Settings.Default.Reload();
            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                Settings.Default[day.ToString()] = "";
            return operations;
        }

        private static Operations OpenByButton(Action<Restaurant> change = null)
        {
            var host = Host(change);
            // The plug-in lives only while the button is pressed. Callers assert on the log after
            // Dispose, so they rely on the button's work finishing inside PressMenuButton.
            using (new AutoOpenCafeSessionPlugin())
                host.PressMenuButton("Auto-open TS");
            return host;
        }

        /// <summary>
        /// Searches a copy taken with ToList, as scheduled jobs may still be appending to Lines.
        /// </summary>
        internal static bool Has(Operations host, string text) => host.Lines.ToList().Any(l => l.Contains(text));

        internal static bool WaitFor(Operations host, string text, int seconds)
        {
            // Polls every 100 ms, so seconds = 10 gives at most 100 checks, about ten seconds. The
            // final Has after the loop decides the result, so a line that arrives during the last
            // sleep still counts.
            for (var i = 0; i < seconds * 10 && !Has(host, text); i++)
                Thread.Sleep(100);
            return Has(host, text);
        }

        [Fact]
        public void Schedule_WeekdaySettings_TodayPastTimeRunsOnceSoonAndBadDaysAreSkipped()
        {
            var host = Host();
            var today = DateTime.Now.DayOfWeek;
            // Midnight today has already passed, so today's job is expected to run once shortly
            // after start instead of a week later.
            Settings.Default[today.ToString()] = "0:00";
            // The modulo wraps the week: for Saturday (6) the next two days are Sunday (0) and
            // Monday (1). 24:00 is out of range and 12-30 uses the wrong separator, so both days
            // are rejected.
            Settings.Default[((DayOfWeek)(((int)today + 1) % 7)).ToString()] = "24:00";
            Settings.Default[((DayOfWeek)(((int)today + 2) % 7)).ToString()] = "12-30";

            using (new AutoOpenCafeSessionPlugin())
            {
                Assert.True(Has(host, $"SetTasks :: OpenSession {today} at 0:00 added to sheduler."));
                Assert.True(Has(host, "at 24:00 has bad format in open time please check.(Correct, eg. 13:21)"));
                Assert.True(Has(host, "at 12-30 has bad format in open time please check.(Correct, eg. 14:45)"));
                // Exactly three lines at start: one scheduled day and two rejected ones; the four
                // blank weekdays log nothing.
                Assert.Equal(3, host.Lines.Count);

                // Up to ten seconds for the job to finish; both points of sale then hold cafe
                // sessions numbered 1 and 2.
                Assert.True(WaitFor(host, "JobManager.JobEnd OpenSession", 10));
                Assert.True(Has(host, "JobManager.JobStart OpenSession start"));
                Assert.Equal(new[] { 1, 2 }, host.Restaurant.PointsOfSale.Select(p => p.CafeSession.Number));
            }
        }

        [Fact]
        public void OpenSession_ByDebugButton_OpensPersonalAndCafeSessions()
        {
            var host = OpenByButton();

            Assert.True(host.Restaurant.Users[0].IsSessionOpen);
            Assert.True(Has(host, "Personal session of Manager opened by Manager with role Manager."));
            Assert.True(Has(host, "[NOTIFICATION] (AOCS) User: Manager can open CafeSession."));
            Assert.True(Has(host, "[NOTIFICATION] (AOCS) OpenCafeSession operation completed."));
            Assert.All(host.Restaurant.PointsOfSale, p => Assert.NotNull(p.CafeSession));
        }

        [Fact]
        public void OpenSession_Refusals_OpenNoCafeSession()
        {
            // Each refusal runs on its own fresh host with one change: a user PIN the Auth setting
            // no longer matches, a role without permissions, a terminal that is not main, and a
            // second register whose session is already open.
            var wrongPin = OpenByButton(r => r.Users[0].Pin = "9999");
            Assert.True(Has(wrongPin, "[ERROR] Invalid user  AuthenticationException: Wrong PIN."));
            Assert.False(wrongPin.Restaurant.Users[0].IsSessionOpen);

            var noRight = OpenByButton(r => r.Users[0].Roles[0].Permissions.Clear());
            Assert.True(Has(noRight, "[ERROR MESSAGE] (AOCS) User: Manager can't open CafeSession. 'Check F_OCS' right."));

            var notMain = OpenByButton(r => r.IsMainTerminal = false);
            Assert.True(Has(notMain, "OpenCafeSession this terminal is not main."));

            // One open session on the second register refuses the whole operation, so the first
            // register also stays without a session.
            var oneOpen = OpenByButton(r => r.PointsOfSale[1].CafeSession = new CafeSession { CashRegister = r.PointsOfSale[1].CashRegister, Number = 7 });
            Assert.True(Has(oneOpen, "\"Cash register 2\" session already open no.7"));
            Assert.True(Has(oneOpen, "not completed because one or more CashRegister has open shift."));

            foreach (var host in new[] { wrongPin, noRight, notMain, oneOpen })
                Assert.Null(host.Restaurant.PointsOfSale[0].CafeSession);
        }

        [Fact]
        public void OpenSession_PersonalRoles_DecideWhichPermissionsCount()
        {
            // With personal roles off, the role's permissions are not consulted: clearing them
            // still opens the session, logged as role none. With roles on, clearing the user's own
            // permissions only draws a warning, and the session still opens.
            var rolesOff = OpenByButton(r => { r.UsePersonalRoles = false; r.Users[0].Roles[0].Permissions.Clear(); });
            Assert.True(Has(rolesOff, "with role none."));
            Assert.NotNull(rolesOff.Restaurant.PointsOfSale[0].CafeSession);

            var rolesOn = OpenByButton(r => r.Users[0].Permissions.Clear());
            Assert.True(Has(rolesOn, "[WARN] User Manager Roles: Manager"));
            Assert.NotNull(rolesOn.Restaurant.PointsOfSale[0].CafeSession);
        }

        [Fact]
        public void DebugModeOff_AddsNoMenuButton()
        {
            var host = Host();
            Settings.Default["DebugMode"] = false;
            using (new AutoOpenCafeSessionPlugin())
                Assert.Throws<InvalidOperationException>(() => host.PressMenuButton("Auto-open TS"));
        }

        [Fact]
        public void Dispose_StopsSchedulerAndRemovesButton()
        {
            var host = Host();
            // Today's time is set so the job would fire almost at once if the scheduler outlived
            // Dispose; seven seconds without JobStart shows that it was stopped.
            Settings.Default[DateTime.Now.DayOfWeek.ToString()] = "0:00";
            new AutoOpenCafeSessionPlugin().Dispose();

            Assert.Throws<InvalidOperationException>(() => host.PressMenuButton("Auto-open TS"));
            Assert.False(WaitFor(host, "JobStart", 7));
        }

        [Fact]
        public void Extensions_ParseAndActUnderPluginCredentials()
        {
            // DecimalDigits 3 sets the scale ToDecimal applies to a digit string: "12345" becomes
            // 12.345, while a string with its own point gives null.
            var host = Host(r => r.DecimalDigits = 3);

            Assert.Equal(12.345m, "12345".ToDecimal());
            Assert.Null("1.5".ToDecimal());
            Assert.True("True".ToBool());
            Assert.False("yes".ToBool());
            // Unparsable or negative input gives 0 from ToInt but null from ToUlong, and
            // ulong.MaxValue itself still parses.
            Assert.Equal(0, "x".ToInt());
            Assert.Null("-1".ToUlong());
            Assert.Equal(18446744073709551615UL, "18446744073709551615".ToUlong());

            // Debug lines are written as INFO with a (DEBUG) tag only while DebugMode is on,
            // checked at each call.
            PluginContext.Log.Debug("shown");
            Settings.Default["DebugMode"] = false;
            PluginContext.Log.Debug("hidden");
            Assert.True(Has(host, "[INFO] (DEBUG) shown"));
            Assert.False(Has(host, "hidden"));

            // GetCredentials authenticates with the PIN in the Auth setting, and changes submitted
            // with those credentials are logged under that user's name.
            Assert.Equal("Manager", host.GetUser(host.GetCredentials()).Name);
            Assert.NotNull(host.SubmitChanges(new EditSession()));
            Assert.True(Has(host, "Changes submitted by Manager."));

            // A PIN that does not match makes GetCredentials throw AuthenticationException and log
            // a warning.
            Settings.Default["Auth"] = "9999";
            Assert.Throws<AuthenticationException>(() => host.GetCredentials());
            Assert.True(Has(host, "[WARN] Cannot authenticate. Check pin for plugin user."));
        }

        private class EditSession : Resto.Front.Api.Editors.IEditSession { }

        [Fact]
        public void OneFileDeployment_FluentSchedulerComesFromTheEmbeddedResource()
        {
            Host();
            new AutoOpenCafeSessionPlugin().Dispose();

            // No FluentScheduler.dll on disk and an empty Location show that the scheduler was
            // loaded from bytes. A name not packed into the resources gets null from the resolver.
            Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FluentScheduler.dll")));
            var scheduler = AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "FluentScheduler");
            Assert.Equal("", scheduler.Location);
            Assert.Null(Costura.AssemblyLoader.ResolveAssembly(null, new ResolveEventArgs("NotPacked, Version=1.0.0.0")));
        }
    }
}

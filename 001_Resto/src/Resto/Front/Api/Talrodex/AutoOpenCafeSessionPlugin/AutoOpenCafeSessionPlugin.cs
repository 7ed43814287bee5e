/*
 * Runs a weekly job that authenticates with the PIN from settings and opens that user's personal
 * session if it is not already open. Then, on the main terminal, the job opens the cafe session
 * when no point of sale has one open. The plugin constructor builds ShedulerRegistry, whose
 * constructor reads one "HH:mm" setting per weekday and registers OpenSession jobs. It then passes
 * the registry to FluentScheduler's JobManager, starts it and attaches handlers that only log. In
 * debug mode, a plugins-menu button calls OpenSession directly on the same registry. Dispose stops
 * the scheduler, detaches the handlers and releases the menu button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Attributes.JetBrains;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Talrodex.AutoOpenCafeSessionPlugin.Helpers;
using Resto.Front.Api.Talrodex.AutoOpenCafeSessionPlugin.Properties;
using Registry = FluentScheduler.Registry;

namespace Resto.Front.Api.Talrodex.AutoOpenCafeSessionPlugin
{
    [PluginLicenseModuleId(21083401)]
    public sealed class AutoOpenCafeSessionPlugin : IFrontPlugin, IDisposable
    {
        /// <summary>
        /// Holds the disposables returned by the front API; here that is only the debug menu
        /// button, and Dispose releases it.
        /// </summary>
        private Stack<IDisposable> subscribtions;
        /// <summary>
        /// Kept as a field so that the debug button runs OpenSession on the same instance the
        /// scheduler was given.
        /// </summary>
        private ShedulerRegistry tasks;

        public AutoOpenCafeSessionPlugin()
        {
            // The jobs are added inside this constructor, so they already exist when Initialize
            // receives the registry.
            tasks = new ShedulerRegistry();

            FluentScheduler.JobManager.Initialize(tasks);
            FluentScheduler.JobManager.Start();
            FluentScheduler.JobManager.JobException += JobManager_JobException;
            FluentScheduler.JobManager.JobStart += JobManager_JobStart;
            FluentScheduler.JobManager.JobEnd += JobManager_JobEnd;

            subscribtions = new Stack<IDisposable>();

            // The button is added only in debug mode; its handler ignores the view manager and
            // printer it is passed.
            if (Settings.Default.DebugMode)
                subscribtions.Push(PluginContext.Operations.AddButtonToPluginsMenu("Auto-open TS", AddButtonToPluginsMenu));
        }

        private void AddButtonToPluginsMenu(
          (Resto.Front.Api.UI.IViewManager, IReceiptPrinter) obj)
        {
            tasks.OpenSession();
        }

        private void JobManager_JobEnd(FluentScheduler.JobEndInfo obj)
        {
            PluginContext.Log.Info($"AutoOpenCafeSessionPlugin :: JobManager.JobEnd {obj.Name} ({obj.Duration})finished. Next start at {obj.NextRun}.");
        }

        private void JobManager_JobStart(FluentScheduler.JobStartInfo obj)
        {
            PluginContext.Log.Info("AutoOpenCafeSessionPlugin :: JobManager.JobStart " + obj.Name + " start ");
        }

        private void JobManager_JobException(FluentScheduler.JobExceptionInfo obj)
        {
            PluginContext.Log.Error("AutoOpenCafeSessionPlugin :: JobManager error " + obj.Name, obj.Exception);
        }

        public void Dispose()
        {
            FluentScheduler.JobManager.Stop();
            // JobManager's events are static, so removing the handlers stops them from keeping
            // this instance reachable.
            FluentScheduler.JobManager.JobException -= JobManager_JobException;
            FluentScheduler.JobManager.JobStart -= JobManager_JobStart;
            FluentScheduler.JobManager.JobEnd -= JobManager_JobEnd;
            if (subscribtions != null && subscribtions.Any())
                foreach (var subscribtion in subscribtions)
                    subscribtion.Dispose();
        }            
    }

    /// <summary>
    /// All jobs are defined in the constructor; a day's schedule changes only when a new registry
    /// is built.
    /// </summary>
    internal class ShedulerRegistry : Registry
    {
        public ShedulerRegistry()
        {
            // Each weekday is looked up by its enum name, from Sunday through Saturday. An empty
            // value disables that day, and a missing setting throws from the indexer, which is
            // logged without affecting the other days.
            foreach (DayOfWeek item in Enum.GetValues(typeof(DayOfWeek)))
            {
                try
                {
                    string opencloseTime = (string)Settings.Default[item.ToString()];

                    if (string.IsNullOrEmpty(opencloseTime))
                        continue;

                    SetTasks(item, opencloseTime);

                }
                catch (Exception)
                {                   
                    PluginContext.Log.Error($"ShedulerRegistry :: Information to {item} not found");
                }                              
            }
        }

        /// <summary>
        /// Вызывается по рассписанию
        /// </summary>
        public void OpenSession()
        {
            try
            {
                // Rereads the configuration, so edits to the PIN or debug flag apply to this run.
                Settings.Default.Reload();
                bool usePersonalRole = PluginContext.Operations.GetHostRestaurant().UsePersonalRoles;
                PluginContext.Log.Info($"UsePersonalRoles : {usePersonalRole}");
                try
                {
                    // Authentication failures are expected as AuthenticationException and are
                    // logged as an invalid user by the first handler below.
                    var user = PluginContext.Operations.GetUser(PluginContext.Operations.AuthenticateByPin(Settings.Default.Auth));

                    Data.Security.IRole role = null;

                    var userRoles = PluginContext.Operations.GetUserRoles(user);

                    if (usePersonalRole)
                    {                        
                        if (userRoles.Any())
                        {
                            if (Settings.Default.DebugMode)
                                foreach (var item in userRoles)
                                    PluginContext.Log.Warn("User " + user.Name + " Roles: " + item.Name);
                            // The first role is taken. When personal roles are off or the user has
                            // no roles, role stays null for both the session call and the
                            // permission check.
                            role = userRoles[0];
                        }
                        else if(Settings.Default.DebugMode)
                        {
                            PluginContext.Log.Warn("User " + user.Name + " Roles: null");
                        }
                    }

                    if (!user.IsSessionOpen)
                    {                        
                        // GetCredentials is the helper extension, which authenticates again with
                        // the same PIN.
                        if (PluginContext.Operations.OpenPersonalSession(PluginContext.Operations.GetCredentials(), role, user))
                        {
                            PluginContext.Log.Info("Personal session is open to user: " + user.Name);
                            PluginContext.Operations.AddNotificationMessage("Personal session is open to user: " + user.Name, "AOCS");
                        }
                        else
                        {
                            PluginContext.Operations.AddErrorMessage("Something wrong when plugin try open personal session to user " + user.Name + ".", "AOCS");
                            // Throwing after the on-screen error skips the cafe-session step; the
                            // generic inner catch logs it.
                            throw new Exception("Something wrong when plugin try open personal session to user " + user.Name + ".");
                        }
                    }
                    else
                    {
                        PluginContext.Operations.AddWarningMessage("Personal session is open to user: " + user.Name + " already opened.", "AOCS");
                        PluginContext.Log.Info("Personal session is open to user: " + user.Name + " already opened.");
                    }


                    if(PluginContext.Operations.CheckPermission(user, "F_OCS", role))
                    {
                        PluginContext.Operations.AddNotificationMessage("User: " + user.Name + " can open CafeSession.", "AOCS");
                        PluginContext.Log.Info("User: " + user.Name + " can open CafeSession.");

                        // Only the main terminal opens the cafe session; other terminals show a
                        // warning and stop.
                        if (PluginContext.Operations.GetHostTerminalSettings().IsMainTerminal)
                        {
                            // Starts true and turns false if any point of sale on this terminal
                            // has a cafe session. The loop does not stop early, so every open
                            // session is reported.
                            var isSheftNoOpen = true;
                            foreach (var item in PluginContext.Operations.GetHostTerminalPointsOfSale())
                            {
                                if(item is not null)
                                {
                                    var cafeSession = PluginContext.Operations.TryGetCafeSessionByCashRegister(item.CashRegister);
                                    if (cafeSession is not null)
                                    {
                                        isSheftNoOpen = false;
                                        PluginContext.Operations.AddWarningMessage($"OpenCafeSession \"{cafeSession.CashRegister.Name}\" session already open no.{cafeSession.Number} at {cafeSession.OpenTime}", "AOCS");
                                        PluginContext.Log.Warn($"OpenCafeSession \"{cafeSession.CashRegister.Name}\" session already open no.{cafeSession.Number} at {cafeSession.OpenTime}");
                                    }
                                }                                
                            }

                            if (isSheftNoOpen)
                            {
                                // Opened with credentials from the configured Auth PIN.
                                PluginContext.Operations.OpenCafeSession(PluginContext.Operations.AuthenticateByPin(Settings.Default.Auth));
                                PluginContext.Operations.AddNotificationMessage("OpenCafeSession operation completed.", "AOCS");
                                PluginContext.Log.Info("OpenCafeSession operation completed.");
                            }
                            else
                            {
                                PluginContext.Operations.AddWarningMessage("OpenCafeSession operation not completed because one or more CashRegister has open shift.", "AOCS");
                                PluginContext.Log.Warn("OpenCafeSession operation not completed because one or more CashRegister has open shift.");
                            }
                                                        
                        }
                        else
                        {
                            PluginContext.Operations.AddWarningMessage($"OpenCafeSession this terminal is not main.", "AOCS");
                            PluginContext.Log.Warn($"OpenCafeSession this terminal is not main.");
                        }
                    }
                    else
                    {
                        PluginContext.Operations.AddErrorMessage("User: " + user.Name + " can't open CafeSession. 'Check F_OCS' right." , "AOCS");
                        // Throws so the missing right is logged by the inner catch as well as
                        // shown on screen.
                        throw new Exception("User: " + user.Name + " can't open CafeSession. 'Check F_OCS' right.");
                    }
                                        
                }
                catch (AuthenticationException ae)
                {
                    PluginContext.Log.Error("Invalid user ", ae);                    
                }
                catch (Exception ex)
                {                  
                    PluginContext.Log.Error("Exception user", ex);
                }
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error("OpenCafeSession operation failed.", ex);                
            }
        }

        private void SetTasks(DayOfWeek dayOfWeek, string opencloseTime)
        {            
            try
            {
                // Example: "13:21" splits into 13 and 21, both in range, so a weekly job is added.
                // "24:00" fails the range check and is logged, and "9" fails the two-part check
                // and is logged.
                var strs = opencloseTime.Split(':');
                if (strs.Length == 2)
                {
                    if (int.TryParse(strs[0], out int timeHours) && int.TryParse(strs[1], out int timeMins))
                    {
                        if (timeHours >= 0 && timeHours <= 23 && timeMins >= 0 && timeMins <= 59)
                        {
                            // Schedules the weekly run on this weekday at the given hour and
                            // minute.
                            Schedule(OpenSession).ToRunEvery(0).Weeks().On(dayOfWeek).At(timeHours, timeMins);
                            PluginContext.Log.Info($"SetTasks :: OpenSession {dayOfWeek} at {opencloseTime} added to sheduler.");

                            // DateTime.Parse of "HH:mm" gives today's date at that time. If today
                            // is this weekday and the time has passed, OpenSession also runs once
                            // five seconds after startup. Example: with Tuesday "11:33" and a
                            // start at 12:00 on Tuesday, the catch-up run fires.
                            if (DateTime.Now >= DateTime.Parse(opencloseTime))
                                if (DateTime.Now.DayOfWeek == dayOfWeek)
                                {
                                    Schedule(OpenSession).ToRunOnceIn(5).Seconds();
                                }
                        }
                        else
                            PluginContext.Log.Error($"SetTasks :: {dayOfWeek} at {opencloseTime} has bad format in open time please check.(Correct, eg. 13:21)");
                    }
                }
                else
                    PluginContext.Log.Error($"SetTasks :: {dayOfWeek} at {opencloseTime} has bad format in open time please check.(Correct, eg. 14:45)");
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"SetTasks :: something wrong in item " + opencloseTime, ex);
            }
        }
    }
}

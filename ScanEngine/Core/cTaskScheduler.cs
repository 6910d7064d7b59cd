/*
 * Wraps the managed Task Scheduler library to build, register and delete scheduled tasks and to
 * read the state of the Windows scheduler service. ApplySchedule is the full path: it works out a
 * run time iPostponeMins from now and fills TriggerSettings for a single run. It then builds a
 * task that launches cGlobal.ASP_MANAGER_PATH with the given parameters, lets CreateSchedule add
 * the trigger, and registers the task in the root folder. Daily and weekly triggers take their
 * start from the static timePicker, so it must be set before CreateSchedule handles those kinds.
 * Errors are logged through CUtils.WriteToFile and reported as false results, not thrown.
 */
using System;
using System.ServiceProcess;
using Microsoft.Win32.TaskScheduler;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    public partial class cTaskScheduler
    {
        private CUtils oUtils;
        /// <summary>
        /// Static, so every instance and every call shares the one start time that the daily and
        /// weekly branches read.
        /// </summary>
        public static DateTime timePicker;

        public static ServiceControllerStatus GetSchedulerServiceStatus()
        {
            // Stopped is also what the caller gets when the service lookup or status query throws,
            // for instance if the service is absent.
            ServiceControllerStatus sTatus = ServiceControllerStatus.Stopped;
            try
            {
                ServiceController oSc = new ServiceController(SettingsKeys.TransformString("PbjWgzhY_UFXPFOLJHagTpgvDfIyOX1bz", 0xB188));
                sTatus = oSc.Status;
            }
            catch (Exception)
            {
            }
            return sTatus;
        }

        public cTaskScheduler()
        {
            oUtils = new CUtils();
        }

        public bool DeleteSchedule(string strTaskName)
        {
            bool blOk = true;
            try
            {
                using (TaskService ts = new TaskService())
                {
                    TaskCollection tcollection = ts.RootFolder.Tasks;
                    // Only the root folder is searched, and names are compared case-sensitively.
                    // If no task matches, nothing is deleted and the method still returns true.
                    foreach (Microsoft.Win32.TaskScheduler.Task tkTask in tcollection)
                    {
                        if (tkTask.Name == strTaskName)
                        {
                            ts.RootFolder.DeleteTask(strTaskName);
                            // Leaving the loop right after the delete avoids enumerating a
                            // collection that has just changed.
                            break;
                        }
                    }
                    tcollection.Dispose();
                    tcollection = null;
                }
            }
            catch (Exception ex)
            {
                blOk = false;
                oUtils.WriteToFile(string.Format(SettingsKeys.TransformString("Zradujo_wguiLXwyyHXAAheAdnQw2zq2u3o1U3cGw"
                                                                                                            , 0xB188), ex.Message));
            }
            return blOk;
        }

        /// <summary>
        /// The trigger is added to the passed-in definition in place. If none of the three flags is
        /// set, nothing is added and the method returns true.
        /// </summary>
        public bool CreateSchedule(ref TriggerSettings oTriggerSettings, ref TaskDefinition oTaskDefinition
                                                                                            , bool nIsAllowRepetition = false)
        {
            bool blOk = true;
            try
            {
                if (oTriggerSettings.b_Daily)
                {
                    using (DailyTrigger trigger = new DailyTrigger())
                    {
                        try
                        {
                            if (nIsAllowRepetition)
                            {
                                // Each daily run repeats every 12 hours within a 13-hour window.
                                // For example, a 09:00 start fires at 09:00 and 21:00, and the
                                // window closes at 22:00.
                                trigger.Repetition.Interval = TimeSpan.FromMinutes(720);
                                trigger.Repetition.Duration = TimeSpan.FromMinutes(780);
                            }

                            trigger.StartBoundary = timePicker;
                            oTaskDefinition.Triggers.Add(trigger);
                        }
                        catch (Exception ex)
                        {
                            // A failure in the daily branch is logged here and turns the result
                            // false without reaching the outer handler.
                            blOk = false;
                            oUtils.WriteToFile(string.Format(SettingsKeys.TransformString("12\"nOEM0AcNEKxy+)!C0//@zis\")iD$CfA?/*4yB@6h?Rcs"
                                                                                                , 0xB185), ex.Message));
                        }
                    }
                }
                else if (oTriggerSettings.b_Once)
                {
                    using (TimeTrigger trigger = new TimeTrigger())
                    {
                        trigger.Enabled = oTriggerSettings.OneTimeOnly.Active;
                        trigger.StartBoundary = oTriggerSettings.OneTimeOnly.Date;

                        oTaskDefinition.Triggers.Add(trigger);
                    }
                }
                else if (oTriggerSettings.b_Weekly)
                {
                    using (WeeklyTrigger trigger = new WeeklyTrigger())
                    {
                        trigger.StartBoundary = timePicker;
                        // The mask is narrowed to short before the enum cast; see iWeekCount for
                        // the bit values.
                        trigger.DaysOfWeek = (DaysOfTheWeek)((short)oTriggerSettings.iWeekCount);
                        oTaskDefinition.Triggers.Add(trigger);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(SettingsKeys.TransformString("eau!2H!_GV!F87?14!i_mr#8,>5?_t6&5s_R<4ztxr%YZ@~pwvql<gn$"
                                                                                                        , 0xB179), ex.Message));
                blOk = false;
            }
            return blOk;
        }

        public bool ApplySchedule(int iPostponeMins, string Params)
        {
            try
            {
                cTaskScheduler ntScheduler = new cTaskScheduler();
                TriggerSettings trSettings = new TriggerSettings();

                // For example, iPostponeMins = 30 at 14:10:25 gives 14:40:25.
                DateTime dt = DateTime.Now.AddMinutes(iPostponeMins);
                string dateTmp = dt.ToShortDateString();
                // The short time string drops the seconds, so after parsing the run time becomes
                // 14:40. Convert.ToDateTime reads the joined text using the current culture.
                string timeTmp = dt.ToShortTimeString();

                trSettings.b_Once = true;

                TriggerSettingsOneTimeOnly oneTimeSettings = new TriggerSettingsOneTimeOnly();

                oneTimeSettings.Active = true;
                oneTimeSettings.Date = Convert.ToDateTime(dateTmp + SettingsKeys.TransformString("lnU2F1zydnP63a_LmQc6M.FgxaNqcSzRg^x"
                                                                                                                            , 0xB17C) 
                                                                                                                            + timeTmp);
                trSettings.OneTimeOnly.Date = oneTimeSettings.Date;
                trSettings.OneTimeOnly.Active = oneTimeSettings.Active;

                // Setting the shared timePicker here keeps it in step with the one-time date.
                timePicker = oneTimeSettings.Date;

                TaskService ts = new TaskService();
                TaskDefinition td = ts.NewTask();
                // With an interactive token, the task runs only while the user is logged on, in
                // that user's session.
                td.Principal.LogonType = TaskLogonType.InteractiveToken;

                // Major version 6 and later support the highest run level; earlier systems keep
                // the default level.
                if (Environment.OSVersion.Version.Major > 5)
                {
                    td.Principal.RunLevel = TaskRunLevel.Highest;
                }

                td.RegistrationInfo.Description = SettingsKeys.TransformString("aFg]q.BG5&b2E%^228o$]s4C&D$tav<^h4]xyU%s4cdqCyx%?x2`oc@B16rZ6yoJ#5P/vW!t[n}7#"
                                                                                                    , 0xB16D);
                td.Actions.Add(new ExecAction(cGlobal.ASP_MANAGER_PATH, Params));

                // This adds the one-time trigger to td before the definition is registered.
                ntScheduler.CreateSchedule(ref trSettings, ref td, false);
                // The task name is the scheduler name plus a fixed suffix. Registering under an
                // existing name replaces that task, so repeated calls keep a single pending run.
                ts.RootFolder.RegisterTaskDefinition(cGlobal.GetSchedulerName()
                                                        + SettingsKeys.TransformString("][.@f@[{|{})(|)[x-a!k\\oM"
                                                                                                        , 0xB18C),
                                                        td);

                return true;
            }
            catch (Exception ex)
            {
                // The format arguments are this instance, the exception message and the postpone
                // minutes, in that order.
                oUtils.WriteToFile(String.Format(SettingsKeys.TransformString("$Kon6Jn6\"._&Q_=_s0@Qu49S_q]?S*K+.>^&L<3K2%l1"
                                                                                                , 0xB182),
                        this, ex.Message, iPostponeMins));

                return false;
            }
        }

        public bool IsSchedulerService()
        {
            // This is true only in the Running state. Any other state, or a failed lookup, gives
            // false.
            return GetSchedulerServiceStatus() == ServiceControllerStatus.Running;
        }
    }
}

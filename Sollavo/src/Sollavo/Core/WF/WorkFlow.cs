/*
 * Runs a state-machine workflow over business entities stored in other modules. A process names a
 * state property on the entity, its states, the activities that leave each state and the activity
 * users who decide or are notified. SetInProcess runs NextActivityStart on a background task.
 * NextActivityStart resolves the business object, reloads the item, finds its current state
 * through GetCurrentState and records waiting users, then SendNotifications builds the messages. A
 * decision goes through SetActivityState, which logs it, moves the item to the yes or no state or
 * holds it for the next ordered approver, then calls NextActivityStart again. GetMyActivityActions
 * reads the same configuration and logs to show history and pending steps, and all of these
 * methods change UseMode and CustomQuery on the ContextRequest they share.
 */
using SOLLAVO.Core.Apps;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Data;
using SOLLAVO.Core.Entities;
using SOLLAVO.Core.Globalization;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Net;
using SOLLAVO.Core.Resources;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace SOLLAVO.Core.WF
{

    /// <summary>
    /// Groups the workflow operations. Everything except the OnActivationRequest event is static,
    /// so no instance state is carried between calls.
    /// </summary>
    public class WorkFlow
    {
        public delegate void ActivatorRequestHandler(object sender, WorkFlowEventArgs e);
        /// <summary>
        /// Returns the processes attached to the business object with this key inside this module.
        /// With includeTasks the query also loads states, activities and the waiting-user business
        /// object, which NextActivityStart and GetCurrentState read. GetCurrentState queries the
        /// states itself only when secWFStates comes back empty.
        /// </summary>
        public static List<secWFProcess> GetProcesses(string entityKey, string moduleKey, ContextRequest contextRequest, bool includeTasks = false)
        {
            var lst = new List<secWFProcess>();
            if (!includeTasks)
                lst = secWFProcessesBR.Instance.GetBy(p => p.secBusinessObject.BusinessObjectKey == entityKey && p.secBusinessObject.secModule.ModuleKey == moduleKey, contextRequest);
            else
            {
                lst = secWFProcessesBR.Instance.GetBy(p => p.secBusinessObject.BusinessObjectKey == entityKey && p.secBusinessObject.secModule.ModuleKey == moduleKey, contextRequest,
                    i => i.secWFStates, i => i.secWFActivities, i => i.secBizObjUsersWaiting
                );
                foreach (var item in lst)
                {
                    // Only the query with tasks included clears UseModeQuery on each loaded
                    // business object; the plain query returns the objects as loaded.
                    item.secBusinessObject.UseModeQuery = null;
                }
            }
            return lst;
        }

        /// <summary>
        /// Uses the same filter as GetProcesses. The second include expression reaches through the
        /// activities and their user logs to the logged user, for callers that show who acted.
        /// </summary>
        public static List<secWFProcess> GetProcessesWithHistory(string entityKey, string moduleKey, ContextRequest contextRequest)
        {
            var lst = new List<secWFProcess>();
            return secWFProcessesBR.Instance.GetBy(p => p.secBusinessObject.BusinessObjectKey == entityKey && p.secBusinessObject.secModule.ModuleKey == moduleKey, contextRequest,
                     i => i.secWFStates, i => i.secWFActivities.First().secWFActivityUserLogs.First().secUser);
        }


        /// <summary>
        /// The only instance member of the class; handlers use the ActivatorRequestHandler
        /// signature declared above.
        /// </summary>
        public event ActivatorRequestHandler OnActivationRequest;

        /// <summary>
        /// Overload without forceStart. Passing null means a missing or unknown state falls back to
        /// the start state only when the process has AutoStart set.
        /// </summary>
        public static void NextActivityStart(string moduleKey, string entityKey, string usemode, object item, secWFActivity activityParent, int? actUserOrderNext, ContextRequest contextRequest)
        {
            NextActivityStart(moduleKey, entityKey, usemode, item, activityParent, actUserOrderNext, null, contextRequest);
        }

        /// <summary>
        /// For each process on the item's business object, works out which activities leave the
        /// item's current state and which users must act on them, records waiting users, and then
        /// builds notifications. actUserOrderNext limits the activity users to one OrderDecision
        /// value; SetActivityState passes it when an ordered approval moves to the next approver.
        /// The whole body sits in one try block, so any failure is logged together with the trace
        /// gathered so far and is not rethrown.
        /// </summary>
        public static void NextActivityStart(string moduleKey, string entityKey, string usemode, object item, secWFActivity activityParent, int? actUserOrderNext, bool? forceStart, ContextRequest contextRequest)
        {
            // Collects numbered trace lines. They are written as one Info entry after a normal
            // run, or appended to the error entry when an exception is caught.
            StringBuilder sb = new StringBuilder();
            try
            {
                secBusinessObject businessObject = null;
                sb.AppendLine("NextActivityStart: start forceStart:" + (forceStart.HasValue ? forceStart.ToString() : "null") + " item " + (item != null ? item.ToString() : ""));

                // When a use mode is given and is not already part of the key, the business object
                // is the variant keyed entityKey + "_" + usemode. For example, "Invoice" with
                // "approval" becomes "Invoice_approval". A variant without its own entity set
                // takes the parent's set, because items are read through the entity set name.
                if (!string.IsNullOrEmpty(usemode) && !entityKey.Contains(usemode))
                {
                    businessObject = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == entityKey + "_" + usemode, contextRequest, i => i.secModule).FirstOrDefault();
                    if (string.IsNullOrEmpty(businessObject.EntitySetName))
                    {
                        businessObject.EntitySetName = businessObject.secParent.EntitySetName;
                    }
                }
                else
                {
                    businessObject = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == entityKey, contextRequest, i => i.secModule).FirstOrDefault();
                }

                // From here on the business object is dereferenced directly, so an unknown key
                // ends in the catch block.
                sb.AppendLine("NextActivityStart: 1 search processes bo:" + businessObject.BusinessObjectKey + " app:" + businessObject.secModule.ModuleKey);

                // Processes are looked up by the resolved key, so a use-mode variant has its own
                // processes. includeTasks loads the states that the current-state lookup needs.
                var processes = GetProcesses(businessObject.BusinessObjectKey, businessObject.secModule.ModuleKey, contextRequest, true);
                sb.AppendLine("NextActivityStart: 2 finding processes " + processes.Count);
                //Finding Processes

                if (processes.Count > 0)
                {

                    // The entity's EntityInfo attribute names its key property, and the key value
                    // is cast to Guid. An entity with a non-Guid key makes the cast throw, which
                    // ends in the catch block.
                    var entInfo = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());
                    Guid? ItemGuid = null;
                    ItemGuid = (Guid)item.GetType().GetProperty(entInfo.PropertyKeyName).GetValue(item);
                    if (ItemGuid != null)
                    {
                        // Reloads the item from its module in the "wf" use mode with a fresh
                        // CustomQuery, so the state and user properties come from stored data
                        // rather than from the instance passed in. These two assignments stay on
                        // the shared contextRequest for the rest of the run.
                        contextRequest.UseMode = "wf";
                        contextRequest.CustomQuery = new CustomQuery();
                        item = Integration.GetItemFromApp(businessObject.BusinessObjectKey, businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, ItemGuid.Value, contextRequest);
                    }

                    foreach (var process in processes)
                    {
                        // Each process is handled independently and builds its own WFProcess
                        // result for the notifications.
                        sb.AppendLine("NextActivityStart: 3 Process " + process.Title);

                        var processResult = new WFProcess();
                        processResult.ObjProcess = process;
                        processResult.Title = process.Title;
                        processResult.GuidProcess = process.GuidProcess;

                        // The state property named by the process is read here only to decide
                        // whether this is a first start; GetCurrentState reads the same property
                        // again.
                        object currentStateId = null;
                        string stateAttributeName = process.secBizObjProperty.Name;
                        if (item != null)
                            currentStateId = item.GetType().GetProperty(stateAttributeName).GetValue(item);

                        bool isFirstState = false;
                        sb.AppendLine("NextActivityStart: 3.9 currentStateId " + (currentStateId != null ? currentStateId.ToString() : "null") + " forceStart: " + (forceStart.HasValue ? forceStart.ToString() : "null"));

                        // A first start needs an empty state property and forceStart explicitly
                        // true. With AutoStart alone the start state is used for the activities
                        // below but is not written to the item.
                        if (currentStateId == null && forceStart == true)
                        {
                            isFirstState = true;
                        }
                        sb.AppendLine("NextActivityStart: 4 setFirstState " + isFirstState.ToString());
                        var currentState = GetCurrentState(null, item, process, forceStart);
                        // On a first start the start state is written through SetActivityState
                        // with no decision. That call logs a waiting entry, stores the state and
                        // calls NextActivityStart again for the item, which now has a state. The
                        // return ends this call at the first such process: later processes in the
                        // list are not examined and the Info trace is not written here.
                        if (isFirstState && currentState != null)
                        {
                            sb.AppendLine("NextActivityStart: 5 SetActivityState cuurentState " + currentState.Title);

                            SetActivityState(null, null, null, ItemGuid.Value, currentState, businessObject, contextRequest);
                            return;
                        }


                        // Set only when no current state resolves, so an item outside every state
                        // sends nothing. With a state but no item key, the process result still
                        // goes to SendNotifications, with no activities added.
                        bool preventSendNotifications = false;
                        if (currentState != null && ItemGuid != null)
                        {
                            processResult.CurrentState = new WFState();
                            processResult.CurrentState.GuidState = currentState.GuidWFState;
                            processResult.CurrentState.Title = currentState.Title;

                            // Each activity whose from-state is the current state is a candidate
                            // next step; its activity users are included.
                            var activitiesNext = secWFActivitiesBR.Instance.GetBy(p => p.secFromState_WFState.GuidWFState == currentState.GuidWFState, contextRequest, i => i.secWFActivityUsers);

                            sb.AppendLine("NextActivityStart: 6 activities " + activitiesNext.Count);

                            foreach (var activityNext in activitiesNext)
                            {
                                sb.AppendLine("NextActivityStart: 7 activity " + activityNext.Title);

                                // Re-reads the same activity by its Guid with no includes. The
                                // loop body works on this copy, and the activity users come from
                                // their own query below.
                                var nextActivities = secWFActivitiesBR.Instance.GetBy(p => p.GuidWFActivity == activityNext.GuidWFActivity, contextRequest);
                                sb.AppendLine("NextActivityStart: 8 activity " + nextActivities.Count);
                                foreach (var nextActivity in nextActivities)
                                {
                                    sb.AppendLine("NextActivityStart: 9 activity " + nextActivities.Count);


                                    // ActivityType carries the ValueString of the reusable
                                    // activity type, such as "user-decision" or
                                    // "user-notification". SendNotifications switches on this
                                    // value.
                                    var activityResult = new WFActivity();
                                    activityResult.ObjActivity = nextActivity;
                                    if (nextActivity.secReusable_ActivityType != null)
                                    {
                                        activityResult.ActivityType = nextActivity.secReusable_ActivityType.ValueString;
                                    }
                                    if (entInfo != null)
                                    {
                                        activityResult.Completed = false;
                                    }
                                    activityResult.Title = nextActivity.Title;
                                    activityResult.GuidActivity = nextActivity.GuidWFActivity;
                                    var currentUser = contextRequest.User.GuidUser;
                                    // Activity users are fetched with a string filter on the
                                    // activity Guid, with secUser included, because the fixed-user
                                    // branch reads activityUser.secUser.
                                    var activityUsersFiler = secWFActivityUsersBR.Instance.GetBy("GuidWFActivity = Guid(\"" + nextActivity.GuidWFActivity.ToString() + "\")", contextRequest, "secUser");
                                    sb.AppendLine("NextActivityStart: 10 activityusers " + activityUsersFiler.Count);

                                    // existWaiting becomes true once one activity user has been
                                    // put in the waiting state. Activity users after it in
                                    // OrderDecision order are then skipped, so only one step of an
                                    // ordered approval is opened at a time.
                                    int actUserOrder = 1;
                                    bool existWaiting = false;
                                    // SetActivityState passes the next OrderDecision when a
                                    // sequential approval moves on. For example, with orders 1, 2
                                    // and 3 configured and order 1 approving, only the users with
                                    // order 2 remain in the list.
                                    if (actUserOrderNext != null)
                                    {
                                        sb.AppendLine("NextActivityStart: 11 next " + actUserOrderNext.Value);
                                        activityUsersFiler = activityUsersFiler.Where(p => p.OrderDecision == actUserOrderNext.Value).ToList();
                                    }
                                    // Activity users are visited in ascending OrderDecision, so
                                    // the lowest pending order is opened first.
                                    foreach (var activityUser in activityUsersFiler.OrderBy(p => p.OrderDecision))
                                    {
                                        sb.AppendLine("NextActivityStart: 12 activityuser " + activityUser.Title);
                                        if (!existWaiting)
                                        {
                                            sb.AppendLine("NextActivityStart: 13 existWaiting false ");
                                            // Dynamic users: the users come from a property of the
                                            // item, whose name is configured on the activity user,
                                            // instead of from a fixed secUser.
                                            if (activityUser.GetUsersFromBizObj == true && activityUser.secBizObjProperty != null)
                                            {
                                                sb.AppendLine("NextActivityStart: 14 GetUSersFromBizObj " );
                                                // Reads a separate copy of the item and takes the
                                                // configured property from it. The value is treated
                                                // as a comma-separated list of user Guids.
                                                var itemFromEntity = Integration.GetItemFromApp(entityKey, businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, ItemGuid.Value, "wf", contextRequest);
                                                var guidUsersObject = item.GetType().GetProperty(activityUser.secBizObjProperty.Name).GetValue(itemFromEntity);
                                                if (guidUsersObject != null)
                                                {
                                                    sb.AppendLine("NextActivityStart: 13 existWaiting false ");
                                                    var guidUsersText = guidUsersObject.ToString();
                                                    if (!string.IsNullOrEmpty(guidUsersText))
                                                    {
                                                        sb.AppendLine("NextActivityStart: 14 guidUsersText " + guidUsersText);
                                                        var secUsersBRs = new secUsersBR(true);
                                                        var activityUserResult = new WFActivityUser();
                                                        activityUserResult.Completed = false;
                                                        activityUserResult.Title = activityUser.Title;
                                                        var lstGuidUsers = new List<string>();

                                                        // Splits on commas and drops repeats, so "A,B,A"
                                                        // gives the two entries A and B, each processed
                                                        // once. Every entry goes through Guid.Parse, which
                                                        // throws on text that is not a Guid.
                                                        foreach (var guidUser in guidUsersText.Split(char.Parse(","), StringSplitOptions.None))
                                                        {
                                                            if (!lstGuidUsers.Contains(guidUser))
                                                            {
                                                                lstGuidUsers.Add(guidUser);
                                                            }
                                                        }

                                                        foreach (var guidUserString in lstGuidUsers)
                                                        {
                                                            sb.AppendLine("NextActivityStart: 15 guidUserString " + guidUserString);

                                                            Guid guidUser2 = Guid.Parse(guidUserString);
                                                            // A user with a completed log for this activity,
                                                            // activity user and item has already acted and is
                                                            // skipped.
                                                            if (secWFActivityUserLogsBR.Instance.GetBy(
                                                                p => p.secWFActivity.GuidWFActivity == nextActivity.GuidWFActivity &&
                                                                p.secWFActivityUser.GuidWFActivityUser == activityUser.GuidWFActivityUser &&
                                                                p.OrigId == ItemGuid && p.Completed == true && p.secUser.GuidUser == guidUser2, contextRequest, i => i.secUser).FirstOrDefault() == null)
                                                            {
                                                                sb.AppendLine("NextActivityStart: 16 activityUserLog  null");
                                                                // Waiting rows are created only when the process
                                                                // names a business object for waiting users. Without
                                                                // one, dynamic users are neither recorded nor added
                                                                // as recipients.
                                                                if (process.secBizObjUsersWaiting != null)
                                                                {
                                                                    sb.AppendLine("NextActivityStart: 17 process.secBizObjUsersWaiting != null " + process.secBizObjUsersWaiting.Name);
                                                                    // Looks the user up through a separate secUsersBR
                                                                    // instance with a limited field list; an unknown
                                                                    // Guid leaves that user out.
                                                                    var userForWaitingFinded = secUsersBRs.GetBy("GuidUser == Guid(\"" + guidUserString + "\")", contextRequest, "Email,GuidUser,DisplayName,FirstName")
                                                                        .FirstOrDefault();

                                                                    if (userForWaitingFinded != null)
                                                                    {
                                                                        sb.AppendLine("NextActivityStart: 18 userForWaitingFinded " + userForWaitingFinded.UserName);
                                                                        // Repeats the completed-log check with the Guid of
                                                                        // the user actually found.
                                                                        if (secWFActivityUserLogsBR.Instance.GetBy(
                                                                        p => p.secWFActivity.GuidWFActivity == nextActivity.GuidWFActivity && p.OrigId == ItemGuid && p.Completed == true &&
                                                                        p.secUser.GuidUser == userForWaitingFinded.GuidUser && p.secWFActivityUser.GuidWFActivityUser == activityUser.GuidWFActivityUser, contextRequest, i => i.secUser).FirstOrDefault() == null)
                                                                        {
                                                                            sb.AppendLine("NextActivityStart: 19 activityUserLog2 = null ");
                                                                            //crear la entidad donde se pone el usuario  y la workflowTask
                                                                            var bizObjItemNew = Integration.GetNewInstanceItemFromApp(process.secBizObjUsersWaiting.BusinessObjectKey, process.secBizObjUsersWaiting.EntitySetName, businessObject.secModule.ModuleNamespace, contextRequest);
                                                                            bizObjItemNew.GetType().GetProperty("GuidUser").SetValue(bizObjItemNew, guidUser2);
                                                                            bizObjItemNew.GetType().GetProperty(entInfo.PropertyKeyName).SetValue(bizObjItemNew, ItemGuid.ToString());
                                                                            if (bizObjItemNew.GetType().GetProperty("CreatedDate") != null)
                                                                            {
                                                                                bizObjItemNew.GetType().GetProperty("CreatedDate").SetValue(bizObjItemNew, DateTime.UtcNow);
                                                                            }
                                                                            if (bizObjItemNew.GetType().GetProperty("GuidWFActivityUser") != null)
                                                                            {
                                                                                bizObjItemNew.GetType().GetProperty("GuidWFActivityUser").SetValue(bizObjItemNew, activityUser.GuidWFActivityUser);
                                                                            }
                                                                            if (bizObjItemNew.GetType().GetProperty("GuidCompany") != null)
                                                                            {
                                                                                bizObjItemNew.GetType().GetProperty("GuidCompany").SetValue(bizObjItemNew, activityUser.GuidCompany);
                                                                            }
                                                                            Integration.CreateItemFromApp(process.secBizObjUsersWaiting.BusinessObjectKey, process.secBizObjUsersWaiting.EntitySetName, businessObject.secModule.ModuleNamespace, bizObjItemNew, contextRequest);


                                                                            // The found user becomes a dynamic recipient for
                                                                            // SendNotifications. existWaiting is raised, but the
                                                                            // loop over Guids carries on, so every listed user
                                                                            // gets a row; only later activity users are skipped.
                                                                            activityUserResult.DynamicUsers.Add(userForWaitingFinded);

                                                                            existWaiting = true;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        // The activity user entry and its activity are added
                                                        // even when no Guid produced a dynamic user.
                                                        sb.AppendLine("NextActivityStart: 20 ActivityUsers.Add(activityUserResult) " + activityUserResult.Title);

                                                        activityResult.ActivityUsers.Add(activityUserResult);
                                                        processResult.Activities.Add(activityResult);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Fixed user: a completed log for this activity,
                                                // item and user means this user has already decided.
                                                // Unlike the dynamic branch, the activity user is
                                                // not part of the match.
                                                var activityUserLog = secWFActivityUserLogsBR.Instance.GetBy(
                                                p => p.secWFActivity.GuidWFActivity == nextActivity.GuidWFActivity && p.OrigId == ItemGuid && p.Completed == true &&
                                                p.secUser.GuidUser == activityUser.GuidUser, contextRequest, i => i.secUser).FirstOrDefault();

                                                if (activityUserLog == null)
                                                {
                                                    sb.AppendLine("NextActivityStart: 21.01 activityUserLog");
                                                    // A pending fixed user is added as a recipient of
                                                    // this activity.
                                                    var activityUserResult = new WFActivityUser();
                                                    activityUserResult.User = activityUser.secUser;
                                                    activityUserResult.GuidActivityUser = activityUser.GuidWFActivityUser;
                                                    activityUserResult.Completed = false;
                                                    activityUserResult.Title = activityUser.Title;
                                                    activityResult.ActivityUsers.Add(activityUserResult);

                                                    // When the process names a property for the waiting
                                                    // user, the user's Guid is written into the item and
                                                    // only that property is saved. A use-mode variant
                                                    // saves through its parent's key so that the update
                                                    // reaches the base entity.
                                                    if (process.secPropertyUserWaiting != null)
                                                    {
                                                        sb.AppendLine("NextActivityStart: 22 process.secPropertyUserWaiting ");
                                                        string keyBusinessObject = businessObject.BusinessObjectKey;
                                                        if (businessObject.secParent != null)
                                                            keyBusinessObject = businessObject.secParent.BusinessObjectKey;

                                                        item.GetType().GetProperty(process.secPropertyUserWaiting.Name).SetValue(item, activityUser.GuidUser);
                                                        Integration.UpdateItemFromApp(keyBusinessObject, businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, item, process.secPropertyUserWaiting.Name);

                                                        existWaiting = true;
                                                    }

                                                    processResult.Activities.Add(activityResult);

                                                }

                                                // Stops at the first user without a completed log,
                                                // so users are handled one at a time in
                                                // OrderDecision order. A user who has already
                                                // decided lets the loop move on to the next one.
                                                if (activityUserLog == null)
                                                    break;
                                                actUserOrder += 1;
                                            }

                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // No state, even after the AutoStart or forceStart fallback, means
                            // this process has nothing to notify for this item.
                            if (currentState == null)
                            {
                                sb.AppendLine("NextActivityStart: 23 currentState == null ");
                                preventSendNotifications = true;
                            }
                        }

                        if (!preventSendNotifications)
                        {
                            sb.AppendLine("NextActivityStart: 24 preventSendNotifications = false");
                            // Notifications are built per process, after that process's activities
                            // have been collected.
                            SendNotifications(processResult, businessObject, item, contextRequest);
                        }
                    }
                }


                // A run that finishes normally logs its whole trace as one Info entry.
                EventLog.Action(EventLog.Actions.Info, sb.ToString(), contextRequest);
            }
            catch (Exception ex)
            {
                // Any failure is logged with the trace and not rethrown, for example a missing
                // business object or state property, or a non-Guid value.
                EventLog.Error(ex.ToString() + "---/---" + sb.ToString(), contextRequest);
            }
        }

        /// <summary>
        /// Builds the message for one recipient of one activity and records each step in a trace,
        /// which is logged as Info at the end. The body comes from a Spanish HTML template and
        /// includes the detail-page link and a subject. activityType picks the template; any other
        /// value only logs the recipient lines. Both template branches read activityUser.User
        /// fields directly, and SendNotifications calls this method only after User is set.
        /// </summary>
        public static void SendNotificationsSpecificUser(string activityType, WFProcess process, WFActivity activity, WFActivityUser activityUser, secBusinessObject businessObject, object item, ContextRequest contextRequest)
        {
            StringBuilder sb = new StringBuilder();

            // The key property name from EntityInfo is used to build the link to the item.
            var entInfo = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());


            // These first lines only describe the recipient in the trace; a null User is logged as
            // dynamic recipients.
            if (activityUser != null)
            {
                if (activityUser.User != null)
                {
                    if (activityUser.User.UserName != null && activityUser.User.Email != null)
                    {
                        sb.AppendLine("SendNotificationsSpecificUser: 1 Sending notification of activity " + activity.Title + " for user " + activityUser.User.UserName + "(" + activityUser.User.Email + ")");
                    }
                    else
                    {
                        sb.AppendLine("SendNotificationsSpecificUser: 2 The user data is not complete (username or email)");
                    }


                }
                else
                {
                    sb.AppendLine("SendNotificationsSpecificUser:  3 The users are dynamic");
                }
            }

            // Decision request: asks the user to decide on the activity for this record.
            if (activityType == "user-decision")
            {
                sb.AppendLine("SendNotificationsSpecificUser:  4 user decision");

                var html = @"Estimado(a) {USER_ACTIVITY},
                                   <br /><br />
                                    Es necesario que emita su decisión para la actividad {ACTIVITY}  del proceso {PROCESS} para el siguiente registro:
                                   <br /><br />
                                    {DESCRIPTION}
                                   <br /><br />
                                    Haga <a href=""{URL}"">click aquí</a> para ver el detalle y procesar.

                                    ";

                // The greeting name is "First Last" only when both parts are set; otherwise it
                // falls back to FirstName, then to Email.
                string nameUserActivity = null;
                if (!string.IsNullOrEmpty(activityUser.User.FirstName) && !string.IsNullOrEmpty(activityUser.User.LastName))
                {
                    nameUserActivity = activityUser.User.FirstName + " " + activityUser.User.LastName;
                }
                if (string.IsNullOrEmpty(nameUserActivity))
                {
                    nameUserActivity = activityUser.User.FirstName;
                }

                if (string.IsNullOrEmpty(nameUserActivity))
                {
                    nameUserActivity = activityUser.User.Email;
                }


                string descriptionItem = "";
                // ToStringDescription is found by reflection. An entity without that method, or
                // one that returns null, gets an empty description.
                var infoDescriptionItem = item.GetType().GetMethod("ToStringDescription");
                if (infoDescriptionItem != null)
                {
                    var descriptionItemObj = infoDescriptionItem.Invoke(item, null);
                    if (descriptionItemObj != null)
                    {
                        descriptionItem = descriptionItemObj.ToString();
                    }
                }

                sb.AppendLine("SendNotificationsSpecificUser:  4.1 item  " + descriptionItem);

                html = html.Replace("{USER_ACTIVITY}", nameUserActivity);
                // When the activity user has its own title, the message names the step by that
                // title instead of the activity title.
                if (!string.IsNullOrEmpty(activityUser.Title))
                {
                    html = html.Replace("{ACTIVITY}", activityUser.Title);
                }
                else
                {
                    html = html.Replace("{ACTIVITY}", activity.Title);
                }


                html = html.Replace("{PROCESS}", process.Title);


                html = html.Replace("{DESCRIPTION}", descriptionItem);

                // The link gets a "usemode/<Usemode>/" segment only when the business object has a
                // use mode and its module has a key.
                string modeModule = "";
                if (businessObject != null && !string.IsNullOrEmpty(businessObject.Usemode))
                {
                    if (businessObject.secModule != null && !string.IsNullOrEmpty(businessObject.secModule.ModuleKey))
                    {
                        modeModule = "usemode/" + businessObject.Usemode + "/";
                    }
                }

                // The link is the home URL, module key, entity set, optional use-mode segment,
                // "DetailsGen/", then the item key with every "/" turned into "-". For example, a
                // key "a/b" becomes "a-b".
                html = html.Replace("{URL}", Urls.GetHome(contextRequest) + "/" + businessObject.secModule.ModuleKey + "/" + businessObject.EntitySetName + "/" + modeModule + "DetailsGen/" + Entities.Utils.GetKey(item, entInfo.PropertyKeyName).Replace("/", "-"));

                // The subject has the form "<process>: <activity>".
                string subject = string.Format("{0}: {1}", process.Title, activity.Title);


                // The trace names the recipient by UserName, or by the user Guid when there is no
                // user name.
                string userEmail = activityUser.User.GuidUser.ToString();
                if (activityUser.User != null && activityUser.User.UserName != null)
                {
                    userEmail = activityUser.User.UserName;
                }
                sb.AppendLine("SendNotificationsSpecificUser:  5 Sending message to " + userEmail);


            }
            else
            if (activityType == "user-notification")
            {
                sb.AppendLine("SendNotificationsSpecificUser:  6 user notification ");
                var html = @"Estimado(a) {USER_ACTIVITY},
                                   <br /><br />
                                    El siguiente elemento se encuentra en estado {STATE}
                                   <br /><br />
                                    {DESCRIPTION}
                                   <br /><br />
                                    Haga <a href=""{URL}"">click aquí</a> para ir al detalle del elemento.

                                    ";

                // Uses the same greeting-name fallback as the decision branch.
                string nameUserActivity = null;
                if (!string.IsNullOrEmpty(activityUser.User.FirstName) && !string.IsNullOrEmpty(activityUser.User.LastName))
                {
                    nameUserActivity = activityUser.User.FirstName + " " + activityUser.User.LastName;
                }
                if (string.IsNullOrEmpty(nameUserActivity))
                {
                    nameUserActivity = activityUser.User.FirstName;
                }

                if (string.IsNullOrEmpty(nameUserActivity))
                {
                    nameUserActivity = activityUser.User.Email;
                }


                string descriptionItem = "";
                var infoDescriptionItem = item.GetType().GetMethod("ToStringDescription");
                if (infoDescriptionItem != null)
                {
                    var descriptionItemObj = infoDescriptionItem.Invoke(item, null);
                    if (descriptionItemObj != null)
                    {
                        descriptionItem = descriptionItemObj.ToString();
                    }
                }

                sb.AppendLine("SendNotificationsSpecificUser:  6.1 item  " + descriptionItem);

                html = html.Replace("{USER_ACTIVITY}", nameUserActivity);


                html = html.Replace("{PROCESS}", process.Title);

                // The {STATE} placeholder is filled only when the process result carries a current
                // state.
                if (process.CurrentState != null)
                {
                    html = html.Replace("{STATE}", process.CurrentState.Title);
                }

                html = html.Replace("{DESCRIPTION}", descriptionItem);

                string modeModule = "";
                if (businessObject != null && !string.IsNullOrEmpty(businessObject.Usemode))
                {
                    if (businessObject.secModule != null && !string.IsNullOrEmpty(businessObject.secModule.ModuleKey))
                    {
                        modeModule = "usemode/" + businessObject.Usemode + "/";
                    }
                }


                // Same link layout as the decision branch, but the home URL is taken without the
                // context request.
                html = html.Replace("{URL}", Urls.GetHome() + "/" + businessObject.secModule.ModuleKey + "/" + businessObject.EntitySetName + "/" + modeModule + "DetailsGen/" + Entities.Utils.GetKey(item, entInfo.PropertyKeyName).Replace("/", "-"));



                // The subject has the form "<state>: <item description>".
                string subject = string.Format("{0}: {1}", process.CurrentState.Title, descriptionItem);

                string userEmail = activityUser.User.GuidUser.ToString();
                if (activityUser.User != null && activityUser.User.UserName != null)
                {
                    userEmail = activityUser.User.UserName;
                }
                sb.AppendLine("SendNotificationsSpecificUser:  7 user send message to  " + userEmail);
            }
            EventLog.Action(EventLog.Actions.Info, sb.ToString(), contextRequest);
        }

        /// <summary>
        /// Walks the activities collected by NextActivityStart and passes each recipient to
        /// SendNotificationsSpecificUser. Only "user-decision" and "user-notification" activities
        /// are handled, both with the same fan-out; activities of other types are passed over.
        /// </summary>
        public static void SendNotifications(WFProcess process, secBusinessObject businessObject, object item, ContextRequest contextRequest)
        {


            var entInfo = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());

            StringBuilder sb = new StringBuilder("SendNotifications: 1 start method");

            foreach (var activity in process.Activities)
            {
                sb.AppendLine("SendNotifications: 2 activity " + activity.Title);


                if (activity.ActivityType == "user-decision")
                {
                    sb.AppendLine("SendNotifications: 3 activity type " + activity.ActivityType);
                    foreach (var activityUser in activity.ActivityUsers)
                    {
                        sb.AppendLine("SendNotifications: 4 activity User " + activityUser.Title);

                        // A fixed user is sent on directly. Otherwise each dynamic user is placed
                        // in activityUser.User in turn and sent separately, so after the loop User
                        // holds the last dynamic user. An entry with neither gets nothing.
                        if (activityUser.User != null)
                        {
                            sb.AppendLine("SendNotifications: 5 activity User " + activityUser.User.UserName);

                            SendNotificationsSpecificUser(activity.ActivityType, process, activity, activityUser, businessObject, item, contextRequest);
                        }
                        else
                        {

                            if (activityUser.DynamicUsers.Count > 0)
                            {
                                sb.AppendLine("SendNotifications: 6 dynamic users " + activityUser.DynamicUsers.Count);
                                foreach (var userDynamic in activityUser.DynamicUsers)
                                {
                                    sb.AppendLine("SendNotifications: 7 dynamic user: " + userDynamic.UserName);
                                    activityUser.User = userDynamic;
                                    SendNotificationsSpecificUser(activity.ActivityType, process, activity, activityUser, businessObject, item, contextRequest);
                                }
                            }
                        }
                    }
                }
                else if (activity.ActivityType == "user-notification")
                {
                    sb.AppendLine("SendNotifications: 8 activity type " + activity.ActivityType);
                    foreach (var activityUser in activity.ActivityUsers)
                    {
                        sb.AppendLine("SendNotifications: 9 activity  " + activityUser.Title);
                        if (activityUser.User != null)
                        {
                            sb.AppendLine("SendNotifications: 10 activity User " + activityUser.User.UserName);
                            SendNotificationsSpecificUser(activity.ActivityType, process, activity, activityUser, businessObject, item, contextRequest);
                        }
                        else
                        {

                            if (activityUser.DynamicUsers.Count > 0)
                            {
                                sb.AppendLine("SendNotifications: 11 dynamic users " + activityUser.DynamicUsers.Count);
                                foreach (var userDynamic in activityUser.DynamicUsers)
                                {
                                    sb.AppendLine("SendNotifications: 12 dynamic user " + userDynamic.UserName);
                                    activityUser.User = userDynamic;
                                    SendNotificationsSpecificUser(activity.ActivityType, process, activity, activityUser, businessObject, item, contextRequest);
                                }
                            }
                        }
                    }
                }
            }
            // The fan-out trace is logged as one Info entry.
            EventLog.Action(EventLog.Actions.Info, sb.ToString(), contextRequest);
        }

        /// <summary>
        /// Starts NextActivityStart on a thread-pool task and returns at once. The caller gets no
        /// completion signal, and errors reach only the event log. The task uses the same
        /// contextRequest object, whose UseMode and CustomQuery it assigns while running.
        /// </summary>
        public static void SetInProcess(string moduleKey, string entityKey, string usemode, object item, ContextRequest contextRequest)
        {
            Task.Run(() =>
            {
                NextActivityStart(
                    moduleKey,
                    entityKey,
                    usemode,
                    item,
                    null,
                    null,
                    contextRequest);
            });
        }

        /// <summary>
        /// Same as the other overload, but passes forceStart through; true lets an item with no
        /// state be placed in the process's start state.
        /// </summary>
        public static void SetInProcess(string moduleKey, string entityKey, string usemode, object item, bool? forceStart, ContextRequest contextRequest)
        {
            Task.Run(() =>
            {
                NextActivityStart(
                    moduleKey,
                    entityKey,
                    usemode,
                    item,
                    null,
                    null,
                    forceStart,
                    contextRequest);
            });
        }

        public static List<secWFActivity> GetActivityActions(string entityKey, string moduleKey)
        {
            List<secWFActivity> lstResult = new List<secWFActivity>();
            Guid guidCurrentUser = Context.CurrentContext.User.GuidUser;
            secWFActivitiesBR.Instance.GetBy(p => p.secWFActivityUsers.Any(x => x.GuidUser == guidCurrentUser));
            return lstResult;
        }


        /// <summary>
        /// Overload for a user decision on an activity user. No state is forced, and the business
        /// object is found from the activity user's process, so guidActivityUser must identify an
        /// existing activity user.
        /// </summary>
        public static void SetActivityState(bool? decision, string comments, Guid? guidActivityUser, Guid itemId, ContextRequest contextRequest)
        {
            SetActivityState(decision, comments, guidActivityUser, itemId, null, null, contextRequest);
        }

        /// <summary>
        /// Records one workflow step for an item and moves the item on. With a decision, the
        /// activity user named by guidActivityUser decides, and the item goes to the activity's yes
        /// or no state. With stateForSet, which NextActivityStart passes on a first start, that
        /// state is written with a waiting log. Multi-approver activities keep the item in its
        /// state until the highest OrderDecision approves. The method ends by calling
        /// NextActivityStart synchronously for whatever comes next.
        /// </summary>
        public static void SetActivityState(bool? decision, string comments, Guid? guidActivityUser, Guid itemId, secWFState stateForSet, secBusinessObject businessObject, ContextRequest contextRequest)
        {
            int? orderDecisionNew = null;
            secWFActivityUser activityUser = null;
            if (guidActivityUser != null)
            {
                // Loads the activity user together with its process, the process's state property,
                // waiting-user object and start state, and the activity's yes, no and from states,
                // all of which are used below.
                activityUser = secWFActivityUsersBR.Instance.GetBy(p => p.GuidWFActivityUser == guidActivityUser,
                    contextRequest,
                        i => i.secWFActivity.secWFProcess.secBusinessObject.secModule,
                        i => i.secWFActivity.secWFProcess.secBizObjProperty,
                        i => i.secWFActivity.secWFProcess.secBizObjUsersWaiting,
                        i => i.secWFActivity.secWFProcess.secWFState,
                        i => i.secWFActivity.secDecisionNo_WFState.secBizObjProperty,
                        i => i.secWFActivity.secDecisionYes_WFState.secBizObjProperty,
                        i => i.secWFActivity.secFromState_WFState).FirstOrDefault();
            }


            // When no business object is passed in, it is taken from the activity user's process.
            // A use-mode variant is replaced by its parent's key, entity set and module, so the
            // item is read and updated on the base entity.
            if (businessObject == null)
            {
                businessObject = secBusinessObjectsBR.Instance.GetBy(p => p.GuidBusinessObject == activityUser.secWFActivity.secWFProcess.secBusinessObject.GuidBusinessObject,
                    contextRequest,
                        i => i.secParent.secModule).FirstOrDefault();

                if (businessObject.secParent != null)
                {
                    businessObject.EntitySetName = businessObject.secParent.EntitySetName;
                    businessObject.secModule = businessObject.secParent.secModule;
                    businessObject.BusinessObjectKey = businessObject.secParent.BusinessObjectKey;
                }
            }


            // Reads the stored item in the "wf" use mode; these settings stay on the shared
            // contextRequest.
            contextRequest.UseMode = "wf";
            contextRequest.CustomQuery = new CustomQuery();


            var item = Integration.GetItemFromApp(businessObject.BusinessObjectKey, businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, itemId, contextRequest.UseMode, contextRequest);

            secWFState currentState = null;
            // The before-state comes from the item's state property. When only stateForSet is
            // given there is no activity user yet, so the before-state stays null.
            if (activityUser != null)
            {
                currentState = WorkFlow.GetCurrentState(null, item, activityUser.secWFActivity.secWFProcess);
            }


            bool breakAct = false;
            if (activityUser != null)
            {
                // Sequential approval: when an approver with an OrderDecision says yes and the
                // same activity has a user with a higher order, the step is not finished. For
                // example, with orders 1, 2 and 3: order 1 approves, users rank higher, so
                // breakAct is true and orderDecisionNew is 2. When order 3 approves, nobody ranks
                // higher and the yes state applies. A no decision never sets breakAct.
                if (activityUser.OrderDecision != null && decision == true)
                {
                    if (secWFActivityUsersBR.Instance.GetCount(p => p.secWFActivity.GuidWFActivity == activityUser.secWFActivity.GuidWFActivity && p.OrderDecision > activityUser.OrderDecision) > 0)
                    {
                        breakAct = true;
                        orderDecisionNew = activityUser.OrderDecision.Value + 1;
                    }
                }
            }


            //Buscando estado de la actividad
            secWFState stateNext = null;
            // A yes with breakAct set falls into the else branch and picks the no state, but that
            // value is never applied, because breakAct keeps the item in its current state.
            if (decision != null && stateForSet == null)
            {
                //si la actividad del actor no tiene siguiente orden, entonces ejecute el siguiente estado autorizado

                if (decision == true && !breakAct)
                {
                    stateNext = activityUser.secWFActivity.secDecisionYes_WFState;

                }
                else
                {
                    stateNext = activityUser.secWFActivity.secDecisionNo_WFState;

                }
            }
            else if (stateForSet != null)
            {
                // Forcing a state: the log needs an activity user, so this takes the first
                // activity user by ascending OrderDecision among the activities leaving that
                // state. The query runs on a context built by BuildContextRequestCopySafe and
                // limited to a one-row page.
                stateNext = stateForSet;
                var contextRequestPagging = Context.BuildContextRequestCopySafe(contextRequest);
                contextRequestPagging.CustomQuery.Page = 1;
                contextRequestPagging.CustomQuery.PageSize = 1;
                contextRequestPagging.CustomQuery.OrderBy = secWFActivityUser.PropertyNames.OrderDecision;
                contextRequestPagging.CustomQuery.SortDirection = Data.SortDirection.Ascending;


                activityUser = secWFActivityUsersBR.Instance.GetBy(p => p.secWFActivity.secFromState_WFState.GuidWFState == stateForSet.GuidWFState, contextRequestPagging,
                        i => i.secWFActivity.secWFProcess.secBusinessObject,
                        i => i.secWFActivity.secWFProcess.secBizObjProperty,
                        i => i.secWFActivity.secWFProcess.secBusinessObject.secModule).FirstOrDefault();

            }



            //guardar log
            secWFActivityUserLog endLog = new secWFActivityUserLog();
            // The log ties the step to the activity user and its activity.
            endLog.secWFActivityUser = activityUser;
            endLog.secWFActivity = activityUser.secWFActivity;


            // In a web request the log user is the signed-in user of the current context.
            // Otherwise, for example on the background task of SetInProcess, the user on
            // contextRequest is used.
            if (contextRequest.HttpContext != null && Context.CurrentContext != null && Context.CurrentContext.User != null)
            {
                endLog.secUser = Context.CurrentContext.User;
            }
            else
            {
                endLog.secUser = contextRequest.User;
            }


            endLog.OrigId = itemId;
            if (decision != null)
            {
                endLog.Decision = decision.Value;
            }

            endLog.Comments = comments;
            endLog.secState_Before_WFState = currentState;
            // While a sequential approval continues, the after-state equals the before-state, so
            // the log records an approval that did not move the item.
            if (breakAct)
            {
                endLog.secState_After_WFState = currentState;
            }
            else
            {
                endLog.secState_After_WFState = stateNext;
            }


            endLog.secBusinessObject = activityUser.secWFActivity.secWFProcess.secBusinessObject;

            // A decision gives a completed log, which NextActivityStart checks to skip users who
            // have acted. A forced state gives a waiting, incomplete log, which
            // GetMyActivityActions reads as the open step.
            if (decision != null)
            {
                endLog.Waiting = false;
                endLog.Completed = true;
            }
            else
            {
                endLog.Waiting = true;
                endLog.Completed = false;
            }

            // The stored log replaces endLog, so the created record is what SendNotificationDone
            // receives.
            endLog = secWFActivityUserLogsBR.Instance.Create(endLog, contextRequest);
            //quitar usuario generico
            if (decision != null && activityUser.GetUsersFromBizObj == true && activityUser.secWFActivity.secWFProcess.secBizObjUsersWaiting != null)
            {
                // After a decision on an activity whose users came from the item, the waiting rows
                // NextActivityStart created for this activity user and item are removed. They are
                // found by a filter on GuidWFActivityUser and the item key and deleted one at a
                // time. The filter compares the key as quoted text, which matches how those rows
                // store it.
                string keyPropertyNameBizObjWaiting = Integration.GetPropertyKeyName(item);
                object keyPublicPropertyValue = Integration.GetPropertyKeyValue(item);
                var secBOWaitingUser = activityUser.secWFActivity.secWFProcess.secBizObjUsersWaiting;
                if (keyPublicPropertyValue != null)
                {
                    StringBuilder filter = new StringBuilder();
                    filter.Append("GuidWFActivityUser = Guid(\"" + activityUser.GuidWFActivityUser.ToString() + "\")");
                    filter.Append(" AND ");
                    filter.Append(keyPropertyNameBizObjWaiting + " = \"" + keyPublicPropertyValue.ToString() + "\"");

                    List<object> lstItemsWaiting = Integration.GetItemsFromApp(secBOWaitingUser.BusinessObjectKey, secBOWaitingUser.EntitySetName, businessObject.secModule.ModuleNamespace, filter.ToString(), contextRequest);

                    foreach (var id in lstItemsWaiting)
                    {
                        Integration.DeleteItemFromApp(secBOWaitingUser.BusinessObjectKey, secBOWaitingUser.EntitySetName, businessObject.secModule.ModuleNamespace, id);
                    }
                }
            }

            // Unless an ordered approval is still running, the next state's Guid is written to the
            // process's state property and only that property is saved.
            if (!breakAct)
            {
                item.GetType().GetProperty(activityUser.secWFActivity.secWFProcess.secBizObjProperty.Name).SetValue(item, stateNext.GuidWFState);

                Integration.UpdateItemFromApp(businessObject.BusinessObjectKey, businessObject.EntitySetName, activityUser.secWFActivity.secWFProcess.secBusinessObject.secModule.ModuleNamespace, item, contextRequest, activityUser.secWFActivity.secWFProcess.secBizObjProperty.Name);

                //validar for flow of next state

                var processCurrentAndDone = new WFProcess();
                // Wraps the next state's process for the done notifications below.
                processCurrentAndDone.Title = stateNext.secWFProcess.Title;
                processCurrentAndDone.GuidProcess = stateNext.secWFProcess.GuidProcess;
                processCurrentAndDone.ObjProcess = stateNext.secWFProcess;

                // Opens the activities of the new state synchronously, before the flag properties
                // below are set.
                NextActivityStart(businessObject.secModule.ModuleKey, businessObject.BusinessObjectKey, businessObject.Usemode, item, null, orderDecisionNew, contextRequest);


                // A state that arrived without its flag property is reloaded by Guid. The reloaded
                // state replaces stateNext, and a null result leads to the error branch.
                if (stateNext.secBizObjProperty == null)
                {
                    stateNext = secWFStatesBR.Instance.GetBy(p => p.GuidWFState == stateNext.GuidWFState, contextRequest).FirstOrDefault();
                }

                if (stateNext != null)
                {
                    try
                    {
                        // A state can name one property to set to true and one to set to false
                        // when the item arrives. Each is saved on its own and triggers the
                        // matching done mail to the item's author in the background. Failures here
                        // are logged and do not undo the state change.
                        if (stateNext.secBizObjProperty != null)
                        {
                            item.GetType().GetProperty(stateNext.secBizObjProperty.Name).SetValue(item, true);
                            Integration.UpdateItemFromApp(businessObject.BusinessObjectKey, businessObject.EntitySetName, activityUser.secWFActivity.secWFProcess.secBusinessObject.secModule.ModuleNamespace, item, contextRequest, stateNext.secBizObjProperty.Name);

                            SendNotificationDoneAsync(true, item, endLog, processCurrentAndDone.ObjProcess, contextRequest);
                        }
                        if (stateNext.secBizObjPropertySetFalse != null)
                        {
                            item.GetType().GetProperty(stateNext.secBizObjPropertySetFalse.Name).SetValue(item, false);
                            Integration.UpdateItemFromApp(businessObject.BusinessObjectKey, businessObject.EntitySetName, activityUser.secWFActivity.secWFProcess.secBusinessObject.secModule.ModuleNamespace, item, contextRequest, stateNext.secBizObjPropertySetFalse.Name);

                            SendNotificationDoneAsync(false, item, endLog, processCurrentAndDone.ObjProcess, contextRequest);
                        }
                    }
                    catch (Exception ex)
                    {
                        EventLog.Error(ex.ToString(), contextRequest);
                    }
                }
                else
                {
                    EventLog.Error("No viene la propiedad para setear en autorizado", contextRequest);
                }



            }
            else
            {
                // While an ordered approval continues, the state is kept and NextActivityStart
                // opens the next order given by orderDecisionNew.
                NextActivityStart(businessObject.secModule.ModuleKey, businessObject.BusinessObjectKey, businessObject.Usemode, item, null, orderDecisionNew, contextRequest);
            }

        }

        /// <summary>
        /// Runs SendNotificationDone on a thread-pool task, so the decision path does not wait for
        /// the mail.
        /// </summary>
        static void SendNotificationDoneAsync(bool decision, object item, secWFActivityUserLog endLog, secWFProcess process, ContextRequest contextRequest)
        {
            Task.Run(() =>
            {
                SendNotificationDone(decision, item, endLog, process, contextRequest);
            });
        }

        /// <summary>
        /// Emails the item's author the outcome of the process. The template is chosen by decision,
        /// and the author comes from the process's author property, or "CreatedBy" when none is
        /// set. Nothing is sent when no author Guid, no matching user or no email is found.
        /// </summary>
        static void SendNotificationDone(bool decision, object item, secWFActivityUserLog endLog, secWFProcess process, ContextRequest contextRequest)
        {
            var html = "";
            if (decision)
            {
                // Templates are read from the SOLLAVOCoreSecurity content; true picks the approved
                // version and false the rejected one.
                html = Resources.Content.GetContent("SOLLAVOCoreSecurity", "Views/Templates/WFCompleteTrue_ES.html", contextRequest);
            }
            else
            {
                html = Resources.Content.GetContent("SOLLAVOCoreSecurity", "Views/Templates/WFCompleteFalse_ES.html", contextRequest);
            }


            string descriptionItem = "";
            var infoDescriptionItem = item.GetType().GetMethod("ToStringDescription");
            if (infoDescriptionItem != null)
            {
                var descriptionItemObj = infoDescriptionItem.Invoke(item, null);
                if (descriptionItemObj != null)
                {
                    descriptionItem = descriptionItemObj.ToString();
                }
            }

            Guid? guidAuthor = null;

            // The author property defaults to "CreatedBy" when the process names none, and an item
            // without that property gets no mail. The value is parsed as a Guid, which throws on
            // other text.
            string propertyAuthorName = null;
            if (process.secAuthorProperty != null)
            {
                propertyAuthorName = process.secAuthorProperty.Name;
            }
            if (string.IsNullOrEmpty(propertyAuthorName))
            {
                propertyAuthorName = "CreatedBy";
            }

            PropertyInfo infoProperty = item.GetType().GetProperty(propertyAuthorName);
            if (infoProperty != null)
            {
                var valueInfoProperty = infoProperty.GetValue(item);
                if (valueInfoProperty != null)
                {
                    guidAuthor = Guid.Parse(valueInfoProperty.ToString());
                }
            }

            if (guidAuthor != null)
            {
                var authorObj = secUsersBR.Instance.GetBy(p => p.GuidUser == guidAuthor.Value, contextRequest).FirstOrDefault();
                if (authorObj != null)
                {
                    if (authorObj.Email != null)
                    {
                        // The name falls back from DisplayName to "First Last". When both parts
                        // are empty the concatenation is a single space of length 1, and UserName
                        // is used instead.
                        string nameUserActivity = authorObj.DisplayName;
                        if (string.IsNullOrEmpty(nameUserActivity))
                        {
                            nameUserActivity = authorObj.FirstName + " " + authorObj.LastName;
                        }

                        if (nameUserActivity.Length == 1)
                        {
                            nameUserActivity = authorObj.UserName;
                        }

                        // The {STATUS_DONE} text follows the decision.
                        string resulxt = decision ? "Aprobado" : "Rechazado";

                        string comments = endLog.Comments;

                        html = html.Replace("{USER_NAME}", nameUserActivity);
                        html = html.Replace("{DESCRIPTION}", descriptionItem);
                        html = html.Replace("{STATUS_DONE}", resulxt);
                        html = html.Replace("{COMMENTS}", comments);

                        // {ELEMENT_TITLE} is filled only when the business object has a name.
                        if (process.secBusinessObject != null && process.secBusinessObject.Name != null)
                        {
                            html = html.Replace("{ELEMENT_TITLE}", process.secBusinessObject.Name);
                        }


                        // The subject has the form "(<accepted or rejected>) <name>
                        // (<description>)". The description is cut to 30 characters plus "..." and
                        // stripped of parentheses, so a 45-character description keeps its first
                        // 30 characters. With no business object the subject stays empty.
                        string subject = "";
                        if (process.secBusinessObject != null)
                        {
                            var descriptionForSubject = descriptionItem;
                            if (descriptionForSubject.Length > 30)
                            {
                                descriptionForSubject = descriptionForSubject.Substring(0, 30) + "...";
                            }
                            subject = "(" + (decision ? GlobalMessages.ACCEPTED : GlobalMessages.REJECTED) + ") " + process.secBusinessObject.Name + " (" + descriptionForSubject.Replace("(", "").Replace(")", "") + ")";
                        }

                        if (process.secBusinessObject != null && process.secBusinessObject.EntitySetName != null)
                        {
                            // The link points at the item's detail page with "?dec=true". It is
                            // built from the application home, module key, entity set and optional
                            // use-mode segment, like the links in SendNotificationsSpecificUser.
                            Guid? idItem = (Guid)Integration.GetPropertyKeyValue(item);

                            if (idItem != null)
                            {
                                string modeModule = "";
                                if (process.secBusinessObject != null && !string.IsNullOrEmpty(process.secBusinessObject.Usemode))
                                {
                                    if (process.secBusinessObject.secModule != null && !string.IsNullOrEmpty(process.secBusinessObject.secModule.ModuleKey))
                                    {
                                        modeModule = "usemode/" + process.secBusinessObject.Usemode + "/";
                                    }
                                }
                                var urlWf = contextRequest.CurrentContext.ApplicationHome + "/" + process.secBusinessObject.secModule.ModuleKey + "/" + process.secBusinessObject.EntitySetName + "/" + modeModule + "DetailsGen/" + idItem.ToString() + "?dec=true";

                                html = html.Replace("{URL}", urlWf);
                            }
                        }

                        // The mail goes only to the author's address.
                        Mail.SendMail(authorObj.Email, subject, html, contextRequest);

                    }
                }
            }
        }


        /// <summary>
        /// Overload without forceStart: a missing or unknown state resolves to the start state only
        /// when the process has AutoStart.
        /// </summary>
        public static secWFState GetCurrentState(Guid? guidPropertyStateValue, object item, secWFProcess process)
        {
            return GetCurrentState(guidPropertyStateValue, item, process, null);
        }

        /// <summary>
        /// Resolves which process state an item is in. The Guid comes from the item's state
        /// property when an item is given, otherwise from guidPropertyStateValue. The state is
        /// searched among the process's loaded states, or queried by process when none were loaded.
        /// A missing value, or a Guid that matches no state, gives the start state when AutoStart
        /// or forceStart is true, and null otherwise. A value that is not a Guid makes Guid.Parse
        /// throw.
        /// </summary>
        public static secWFState GetCurrentState(Guid? guidPropertyStateValue, object item, secWFProcess process, bool? forceStart)
        {
            string stateAttributeName = process.secBizObjProperty.Name;

            secWFState currentState = null;

            object currentStateId = null;
            if (item != null)
                currentStateId = item.GetType().GetProperty(stateAttributeName).GetValue(item);
            else
            {
                currentStateId = guidPropertyStateValue;
            }


            if (currentStateId != null)
            {
                Guid guidCurrentState = Guid.Parse(currentStateId.ToString());
                var lstWfStates = new List<secWFState>();

                lstWfStates = process.secWFStates.ToList();

                // States come from the query only when the process arrived without them, for
                // example when GetProcesses ran without includeTasks.
                if (process.secWFStates.Count == 0)
                {
                    lstWfStates = secWFStatesBR.Instance.GetBy(p => p.secWFProcess.GuidProcess == process.GuidProcess);
                }


                currentState = lstWfStates.FirstOrDefault(p => p.GuidWFState == guidCurrentState);

                if (currentState == null)
                {
                    if (process.AutoStart || forceStart == true)
                        currentState = process.secWFState;
                }
            }
            else
            {
                if (process.AutoStart || forceStart == true)
                    currentState = process.secWFState;
            }
            return currentState;
        }

        /// <summary>
        /// Builds the workflow panel for one item and the current user. For each process on the
        /// item's business object it shows the current state, the steps already logged and the
        /// activities leaving the current state with the users expected to act. When no item is
        /// passed, the item is loaded by itemId. Processes whose state does not resolve are left
        /// out of the result, and so is every process when the item has no EntityInfo key.
        /// </summary>
        public static List<WFProcess> GetMyActivityActions(string entityKey, string usemode, string moduleKey, object item, string itemId, ContextRequest contextRequest, bool withHistory = true)
        {
            var result = new List<WFProcess>();

            Guid? ItemGuid;

            secBusinessObject businessObject = null;
            // A use mode selects the entityKey + "_" + usemode variant in this module, and the
            // variant takes the parent's entity set.
            if (!string.IsNullOrEmpty(usemode))
            {
                businessObject = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == entityKey + "_" + usemode && p.secModule.ModuleKey == moduleKey, contextRequest).FirstOrDefault();

                if (businessObject.secParent != null)
                {
                    businessObject.EntitySetName = businessObject.secParent.EntitySetName;
                }
            }
            else
            {
                businessObject = secBusinessObjectsBR.Instance.GetBy(p => p.BusinessObjectKey == entityKey && p.secModule.ModuleKey == moduleKey, contextRequest).FirstOrDefault();
            }

            // Without an item, itemId must be Guid text; the item is read in the "wf" use mode on
            // the shared context.
            if (item == null)
            {
                contextRequest.CustomQuery = new CustomQuery();
                contextRequest.UseMode = "wf";
                item = Integration.GetItemFromApp(entityKey, businessObject.EntitySetName, businessObject.secModule.ModuleNamespace, Guid.Parse(itemId), contextRequest.UseMode, contextRequest);
            }

            var entInfo = MetadataAttributes.GetMyAttribute<EntityInfoAttribute>(item.GetType());

            ItemGuid = null;
            if (entInfo != null)
            {
                ItemGuid = (Guid)item.GetType().GetProperty(entInfo.PropertyKeyName).GetValue(item);
            }

            var processes = new List<secWFProcess>();

            // Processes are found under the same key used for the business object, filtered by the
            // given module.
            if (!string.IsNullOrEmpty(usemode))
            {
                processes = GetProcesses(entityKey + "_" + usemode, moduleKey, contextRequest, true);
            }
            else
            {
                processes = GetProcesses(entityKey, moduleKey, contextRequest, true);
            }

            foreach (var process in processes)
            {
                var currentState = GetCurrentState(null, item, process);
#pragma warning disable
                WFProcess wfProcessResult = new WFProcess();
                wfProcessResult.Title = process.Title;
                wfProcessResult.GuidProcess = process.GuidProcess;

                if (currentState != null && ItemGuid != null)
                {
                    var stateProcess = new WFState();
                    stateProcess.ClassStyle = currentState.ColorClassName;
                    stateProcess.Title = currentState.Title;
                    stateProcess.GuidState = currentState.GuidWFState;
                    wfProcessResult.CurrentState = stateProcess;

                    // Logs for this item and process, split into finished steps (Waiting false)
                    // and open waiting entries that are not yet completed.
                    var logs = secWFActivityUserLogsBR.Instance.GetBy(p => p.OrigId == ItemGuid && p.secWFActivity.secWFProcess.GuidProcess == process.GuidProcess,
                                    contextRequest,
                                    i => i.secWFActivity.secReusable_ActivityType);

                    var logsWaited = logs.Where(p => p.Waiting == false).ToList();

                    var logWaitings = logs.Where(p => p.Waiting == true && (p.Completed == false || p.Completed == null)).ToList();

                    if (logsWaited.Count > 0)
                    {
                        logsWaited.OrderByDescending(p => p.UpdatedDate).Take(1).FirstOrDefault();
                    }


                    // History: each finished log becomes an entry under its activity, and an
                    // activity entry already added is reused, so several users of one activity are
                    // grouped. The log's user is re-read by Guid to get full user data, and the
                    // date is converted from UTC to the company's local time.
                    foreach (var activityLogItem in logsWaited)
                    {
                        var activityUser = new WFActivityUser();
                        if (activityLogItem.secUser != null)
                        {
                            activityLogItem.secUser = secUsersBR.Instance.GetBy(activityLogItem.secUser.GuidUser);
                        }
                        activityUser.User = activityLogItem.secUser;
                        activityUser.Comments = activityLogItem.Comments;
                        activityUser.GuidActivityUser = activityLogItem.GuidWFActivityUser;

                        if (activityLogItem.CreatedDate != null)
                        {
                            activityUser.CompletedDate = DateAndTime.ConvertUtcToLocal(activityLogItem.CreatedDate.Value, LocalContexts.Company, contextRequest);
                        }

                        activityUser.Decision = activityLogItem.Decision;


                        if (activityLogItem.Completed != null)
                        {
                            activityUser.Completed = activityLogItem.Completed.Value;
                        }

                        if (wfProcessResult.Activities.Exists(p => p.GuidActivity == activityLogItem.GuidWFActivity))
                        {
                            wfProcessResult.Activities.Find(p => p.GuidActivity == activityLogItem.GuidWFActivity).ActivityUsers.Add(activityUser);
                        }
                        else
                        {
                            var activityResult = new WFActivity();
                            activityResult.GuidActivity = activityLogItem.GuidWFActivity;
                            activityResult.Title = activityLogItem.secWFActivity.Title;
                            activityResult.ActivityType = activityLogItem.secWFActivity.secReusable_ActivityType.ValueString;
                            activityResult.ActivityUsers.Add(activityUser);

                            wfProcessResult.Activities.Add(activityResult);
                        }
                    }


                    // Next steps: every activity leaving the current state is listed, whether or
                    // not the current user takes part in it.
                    var activitiesNext = secWFActivitiesBR.Instance.GetBy(p => p.secFromState_WFState.GuidWFState == currentState.GuidWFState);
                    foreach (var nextActivity in activitiesNext)
                    {
                        var activityResult = new WFActivity();
                        // Notification activities are left without a Completed flag; every other
                        // type starts as not completed.
                        if (nextActivity.secReusable_ActivityType.ValueString != "user-notification") { activityResult.Completed = false; }
                        activityResult.Title = nextActivity.Title;
                        activityResult.GuidActivity = nextActivity.GuidWFActivity;
                        activityResult.ActivityType = nextActivity.secReusable_ActivityType.ValueString;
                        var currentUser = Context.CurrentContext.User.GuidUser;

                        var activityUsers = secWFActivityUsersBR.Instance.GetBy(p => p.secWFActivity.GuidWFActivity == nextActivity.GuidWFActivity);
                        var lstUsers = new List<string>();

                        if (activityUsers.Count > 0)
                        {
                            // Duplicate OrderDecision values among an activity's users are
                            // reported in the event log, and processing continues.
                            var lstOrders = new List<int>();
                            foreach (var itemOrder in activityUsers.Where(p => p.OrderDecision != null))
                            {
                                if (lstOrders.Contains(itemOrder.OrderDecision.Value))
                                {
                                    EventLog.Error("One o more activity user contains same Order value", contextRequest);
                                }
                                else
                                {
                                    lstOrders.Add(itemOrder.OrderDecision.Value);
                                }
                            }

                            // The order whose turn it is comes from the open waiting log. With
                            // none it is order 1; with more than one it is order 1 and an error is
                            // logged; with exactly one it is the order of that log's activity
                            // user.
                            int? orderDecisionWaiting = null;
                            if (logWaitings.Count > 1)
                            {
                                orderDecisionWaiting = 1;
                                EventLog.Error("The ActivityLogWaiting is > 1 result, id:" + (itemId != null ? itemId.ToString() : ""), contextRequest);
                            }
                            else if (logWaitings.Count == 0)
                            {
                                orderDecisionWaiting = 1;
                            }
                            else if (logWaitings[0].secWFActivityUser != null)
                            {
                                orderDecisionWaiting = logWaitings[0].secWFActivityUser.OrderDecision;
                            }

                            // The current user's own configured entry, taking the lowest
                            // OrderDecision first.
                            var activityUser = activityUsers.OrderBy(p => p.OrderDecision).FirstOrDefault(p => p.secUser != null && p.secUser.GuidUser == currentUser);

                            // Failing that, the item's WorkFlowUsersWaiting text is read as
                            // comma-separated "userGuid|activityUserGuid" entries. The entry that
                            // contains the current user's Guid yields an in-memory activity user
                            // for that user, provided it has exactly two parts and a non-empty
                            // second part.
                            if (activityUser == null && item.GetType().GetProperty("WorkFlowUsersWaiting") != null && item.GetType().GetProperty("WorkFlowUsersWaiting").GetValue(item) != null)
                            {
                                var usersWaitingText = item.GetType().GetProperty("WorkFlowUsersWaiting").GetValue(item).ToString();
                                var userWaiting = usersWaitingText.Split(char.Parse(","), StringSplitOptions.None).FirstOrDefault(p => p.Contains(currentUser.ToString()));
                                if (!string.IsNullOrEmpty(userWaiting))
                                {
                                    var userWaitingParts = userWaiting.Split(char.Parse("|"), StringSplitOptions.None);
                                    if (userWaitingParts.Length == 2)
                                    {
                                        Guid? guidActivityUserWaiting = null;
                                        if (userWaitingParts[1].Length > 0)
                                        {
                                            guidActivityUserWaiting = Guid.Parse(userWaitingParts[1]);
                                        }
                                        if (guidActivityUserWaiting != null)
                                        {
                                            activityUser = new secWFActivityUser()
                                            {
                                                GuidWFActivityUser = guidActivityUserWaiting.Value,
                                                secUser = new secUser() { GuidUser = currentUser }
                                            };
                                        }
                                    }
                                }
                                else
                                {
                                    // When the current user is not listed, the user Guids of all
                                    // entries are collected to show who is waiting. Entries whose
                                    // first part is not a Guid are skipped.
                                    foreach (var userWaitingItem in usersWaitingText.Split(char.Parse(","), StringSplitOptions.None))
                                    {
                                        Guid guidUserWaiting;
                                        if (Guid.TryParse(userWaitingItem.Split(char.Parse("|"), StringSplitOptions.None)[0], out guidUserWaiting))
                                        {
                                            lstUsers.Add(guidUserWaiting.ToString());
                                        }
                                    }
                                }
                            }

                            // For the current user, a completed log for this activity, activity
                            // user and item is shown as their decision. Without such a log the
                            // user gets an open entry to act on.
                            if (activityUser != null)
                            {
                                var activityLog = secWFActivityUserLogsBR.Instance.GetBy(p => p.secWFActivity.GuidWFActivity == nextActivity.GuidWFActivity &&
                                p.secWFActivityUser.GuidWFActivityUser == activityUser.GuidWFActivityUser &&
                                p.OrigId == ItemGuid && p.Completed == true && p.secUser.GuidUser == currentUser).FirstOrDefault();

                                if (activityLog != null)
                                {
                                    var activityUserResult = new WFActivityUser();
                                    activityUserResult.User = activityLog.secUser;
                                    if (activityLog.Completed != null)
                                    {
                                        activityUserResult.Completed = activityLog.Completed.Value;
                                    }
                                    activityUserResult.Comments = activityLog.Comments;
                                    activityUserResult.Decision = activityLog.Decision;
                                    activityUserResult.GuidActivityUser = activityUser.GuidWFActivityUser;
                                    activityUserResult.GuidActivityUserLog = activityLog.GuidWFActivityUserLog;


                                    activityResult.ActivityUsers.Add(activityUserResult);
                                }
                                else
                                {
                                    var activityUserNew = new WFActivityUser();
                                    activityUserNew.User = Context.CurrentContext.User;
                                    activityUserNew.GuidActivityUser = activityUser.GuidWFActivityUser;
                                    activityUserNew.Completed = false;
                                    activityResult.ActivityUsers.Add(activityUserNew);
                                }
                            }
                            else
                            {
                                // The current user does not take part, so the activity users at
                                // the waiting order are listed instead. A dynamic entry with
                                // collected Guids becomes one entry holding the users found for
                                // them. Every other entry at that order, including a dynamic one
                                // with nothing collected, is shown with its fixed secUser, which
                                // may be null.
                                var lstActivityResultAux = new List<WFActivityUser>();
                                foreach (var itemActivityUser in activityUsers)
                                {
                                    if (itemActivityUser.OrderDecision == orderDecisionWaiting)
                                    {
                                        if (itemActivityUser.secUser == null) //not the specific user
                                        {
                                            if (itemActivityUser.GetUsersFromBizObj == true)
                                            {

                                                if (itemActivityUser.GuidBizObjPropertyUsers != null)
                                                {
                                                    if (lstUsers.Count > 0)
                                                    {
                                                        StringBuilder filterSbUsers = new StringBuilder();
                                                        foreach (var filterGuidUser in lstUsers)
                                                        {
                                                            if (filterSbUsers.Length > 0)
                                                            {
                                                                filterSbUsers.Append(" OR ");
                                                            }
                                                            filterSbUsers.Append(" GuidUser == Guid(\"" + filterGuidUser + "\") ");
                                                        }

                                                        var secBRUsers = new secUsersBR(true);

                                                        // Switches the shared context to "globaluser" for
                                                        // the user lookup, and the setting stays for the
                                                        // rest of this method.
                                                        contextRequest.UseMode = "globaluser";
                                                        var usersDynamicToShow = secBRUsers.GetBy(filterSbUsers.ToString(), contextRequest, "Email,DisplayName,FirstName,");
                                                        var activityUserResult = new WFActivityUser();
                                                        activityUserResult.Completed = false;
                                                        foreach (var itemUserDynamic in usersDynamicToShow)
                                                        {
                                                            activityUserResult.DynamicUsers.Add(itemUserDynamic);
                                                        }
                                                        lstActivityResultAux.Add(activityUserResult);
                                                        // continue skips the generic entry below, so a
                                                        // dynamic activity user is listed once, through its
                                                        // found users.
                                                        continue;
                                                    }
                                                }
                                            }

                                        }
                                        lstActivityResultAux.Add(new WFActivityUser()
                                        {
                                            Completed = false,
                                            User = itemActivityUser.secUser
                                        });

                                    }
                                }

                                if (lstActivityResultAux.Count > 0)
                                {
                                    activityResult.ActivityUsers.AddRange(lstActivityResultAux);
                                }
                            }
                        }

                        // Each next activity is added even when no user entry was produced for it.
                        wfProcessResult.Activities.Add(activityResult);

                    }

                    // Only processes with a resolved state and an item key reach the result.
                    result.Add(wfProcessResult);
                }
#pragma warning restore
            }

            return result;
        }

    }
}

/*
 * Drives the service's controllers over real HTTP, one test per job, through the single
 * RunningService fixture that xUnit builds for the class and shares among its tests. Each test
 * makes its own rows and gives their names, keys or codes a Unique suffix, so its filters match
 * only what it made, even though the shared database keeps rows from earlier tests. Rows are
 * created with Create, found with List by a filter and read back by key with Read, and the
 * answers' status, reason and data are checked. Requests go through the owner's SignedIn session
 * unless a test needs the anonymous client or a user signed in on a client of its own.
 */
using System;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SOLLAVO.Core.Security.Api.Tests.Http
{
    /// <summary>The jobs of the web service, each over HTTP against the started
    /// Program and its PostgreSQL database.</summary>
    public class JobsOverHttpTests : IClassFixture<RunningService>
    {
        /// <summary>
        /// One instance for every test of the class, so its database and session already hold other
        /// tests' rows; assertions rely only on rows carrying this test's unique text.
        /// </summary>
        private readonly RunningService service;

        /// <summary>
        /// xUnit passes the shared fixture in through IClassFixture and disposes it after the
        /// class's last test, which drops the database.
        /// </summary>
        public JobsOverHttpTests(RunningService service)
        {
            this.service = service;
        }

        /// <summary>
        /// The first 10 hex digits of a new Guid without dashes, e.g. "a3f09c1b2d"; short enough to
        /// go into names and keys, and distinct enough that a filter on it matches only this test's
        /// rows.
        /// </summary>
        private static string Unique()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        [Fact]
        public void Job01_Users_CreateReadListUpdateDelete_AndByEmail()
        {
            string name = "u" + Unique();
            var user = new JObject() { ["UserName"] = name, ["Email"] = name + "@example.org", ["FirstName"] = "Una", ["LastName"] = "Before" };
            // Create asserts success and returns the new key as text.
            string key = service.Create(service.SignedIn, "secUsers", user);
            Assert.Equal("Before", (string)service.Read("secUsers", key)["LastName"]);

            // Update needs the key in the item; Fields names LastName as the column to change.
            user["GuidUser"] = key;
            user["LastName"] = "After";
            Assert.Equal("success", (string)service.Send(service.SignedIn, "secUsers/Update", new { Item = user, Fields = "LastName" }).Body["status"]);
            Assert.Equal("After", (string)Assert.Single(service.List("secUsers", "UserName = \"" + name + "\""))["LastName"]);

            // The email is sent in a different case from the stored one, so the lookup is expected
            // to match regardless of case.
            var found = service.Send(service.SignedIn, "secUsers/GetUserByEmail", new { Params = new { email = name.ToUpper() + "@EXAMPLE.org" } }).Body;
            Assert.Equal(key, (string)found["data"]["GuidUser"]);

            // Delete takes the whole item, key included; afterwards the filtered list must be
            // empty.
            Assert.Equal("success", (string)service.Send(service.SignedIn, "secUsers/Delete", new { Item = user }).Body["status"]);
            Assert.Empty(service.List("secUsers", "UserName = \"" + name + "\""));
        }

        [Fact]
        public void Job01_Users_DeleteThatTheDatabaseRefuses_AnswersErrorAndKeepsTheRow()
        {
            string name = "u" + Unique();
            var user = new JObject() { ["UserName"] = name, ["Email"] = name + "@example.org", ["FirstName"] = "Una", ["LastName"] = "Linked" };
            user["GuidUser"] = service.Create(service.SignedIn, "secUsers", user);
            // This link row refers to the user, so the database refuses to delete the user; the
            // answer must be "error" and the user must still be listed.
            service.Create(service.SignedIn, "secUserCompanies", new { GuidUser = user["GuidUser"], GuidCompany = service.CompanyKey });

            Assert.Equal("error", (string)service.Send(service.SignedIn, "secUsers/Delete", new { Item = user }).Body["status"]);
            Assert.Single(service.List("secUsers", "UserName = \"" + name + "\""));
        }

        /// <summary>A "myaccount" list of user-company links (any company) leaves the plain lists
        /// after it to the signed-in company.</summary>
        [Fact]
        public void Job01_UserCompanies_ListAfterAMyAccountList_KeepsToTheCompany()
        {
            // A company other than the fixture's CompanyKey, made through the anonymous client.
            string other = service.Create(service.Anonymous, "secCompanies", new { Name = "Other " + Unique() });
            string name = "u" + Unique();
            string user = service.Create(service.Anonymous, "secUsers", new { UserName = name, Email = name + "@example.org", FirstName = "Una", LastName = "Elsewhere" });
            // The user's only link is to that other company, so a list kept to the signed-in
            // company finds nothing for this user.
            service.Create(service.Anonymous, "secUserCompanies", new { GuidUser = user, GuidCompany = other });
            string filter = "GuidUser = \"" + user + "\"";

            // usemode=myaccount lists links across companies; only its status is checked, since
            // what matters is the plain list that follows on the same session.
            Assert.Equal("success", (string)service.Send(service.SignedIn, "secUserCompanies/Get?usemode=myaccount&pageSize=20&page=1&filter=" + Uri.EscapeDataString(filter)).Body["status"]);
            // The plain list must not show the other company's link, so the myaccount mode must
            // not carry over to later requests.
            Assert.Empty(service.List("secUserCompanies", filter));
        }

        [Fact]
        public void Job02_Roles_NamesAvailable_AndModulePermissions()
        {
            string name = "r" + Unique();
            string role = service.Create(service.SignedIn, "secRoles", new { RoleName = name, NameKey = name + "-key", IsHeritable = false });
            // Posts one named value in Params and reads the answer's data as a bool.
            bool Available(string action, string param, string value) =>
                (bool)service.Send(service.SignedIn, "secRoles/" + action, new { Params = new JObject() { [param] = value } }).Body["data"];
            // Expected order: the taken name in upper case is not available, so the check ignores
            // case; the name plus "x" is available; the taken key is not; an unused key is.
            Assert.Equal(new[] { false, true, false, true }, new[] {
                Available("RoleNameAvailable", "roleName", name.ToUpper()), Available("RoleNameAvailable", "roleName", name + "x"),
                Available("RoleNameKeyAvailable", "nameKey", name + "-key"), Available("RoleNameKeyAvailable", "nameKey", name + "-free") });

            // A module and a permission, then the link that grants that permission on the module
            // to the new role.
            string module = service.Create(service.SignedIn, "secModules", new { ModuleKey = "m" + name, Name = "Module " + name, WithPublicPage = false });
            string permission = service.Create(service.SignedIn, "secPermissions", new { Name = "Read", PermissionKey = "read" + name });
            service.Create(service.SignedIn, "secRoleModulePermissions", new { GuidRole = role, GuidModule = module, GuidPermission = permission, IsAllowed = true });

            // The new role has exactly one grant; IsAllowed comes back as JSON true, which the
            // string cast turns into "True".
            var granted = Assert.Single(service.List("secRoleModulePermissions", "GuidRole = \"" + role + "\""));
            Assert.Equal(new[] { module, permission, "True" }, new[] { (string)granted["GuidModule"], (string)granted["GuidPermission"], (string)granted["IsAllowed"] });
        }

        /// <summary>A role that a user makes after a super admin's list of roles still records
        /// who made it.</summary>
        [Fact]
        public void Job02_Roles_MadeAfterASuperAdminsList_RecordTheirCreator()
        {
            // Fixed company key under which the user below is linked with the role named
            // superadmin.
            const string superAdmins = "59A9D643-C110-4247-9490-693CFD223F99";
            service.Create(service.Anonymous, "secCompanies", new { GuidCompany = superAdmins, Name = "Super admins" });
            string role = service.Create(service.Anonymous, "secRoles", new { RoleName = "superadmin", IsHeritable = false });
            string name = "s" + Unique();
            string admin = service.Create(service.Anonymous, "secUsers", new { UserName = name, Email = name + "@example.org", FirstName = "Sam", LastName = "Admin" });
            service.Create(service.Anonymous, "secUserCompanies", new { GuidUser = admin, GuidCompany = superAdmins, GuidRole = role });
            // Signs in on a client of its own, so SignedIn stays the owner's session.
            var superAdmin = service.SignIn(name);

            // The super admin's list runs first; the owner then makes a role on its own session.
            Assert.Equal("success", (string)service.Send(superAdmin, "secRoles/Get?pageSize=1&page=1").Body["status"]);
            string made = service.Create(service.SignedIn, "secRoles", new { RoleName = "r" + Unique(), IsHeritable = false });

            // The owner user the fixture made; the new role's CreatedBy must be its key, not the
            // super admin's.
            string owner = (string)Assert.Single(service.List("secUsers", "UserName = \"owner\""))["GuidUser"];
            Assert.Equal(owner, (string)service.Read("secRoles", made)["CreatedBy"]);
        }

        /// <summary>A link row is read by its key: its parts joined by "|" in the order of the
        /// business object's Key.</summary>
        [Fact]
        public void Job02_LinkRows_ReadByTheirKeyInParts()
        {
            string name = "k" + Unique();
            string role = service.Create(service.SignedIn, "secRoles", new { RoleName = name, IsHeritable = false });
            string module = service.Create(service.SignedIn, "secModules", new { ModuleKey = "m" + name, WithPublicPage = false });
            string permission = service.Create(service.SignedIn, "secPermissions", new { Name = "Read", PermissionKey = "read" + name });
            service.Create(service.SignedIn, "secRoleModulePermissions", new { GuidRole = role, GuidModule = module, GuidPermission = permission, IsAllowed = true });
            service.Create(service.SignedIn, "secModulePermissions", new { GuidModule = module, GuidPermission = permission });
            // Data columns and reusable catalogs are created with empty items; only their keys are
            // used below.
            string column = service.Create(service.SignedIn, "secDataColumns", new { });
            service.Create(service.SignedIn, "secRoleDataPermissions", new { GuidRole = role, GuidDataColumn = column, GuidPermission = permission });
            string business = service.Create(service.SignedIn, "secBusinessObjects", new { GuidModule = module, BusinessObjectKey = "b" + name });
            service.Create(service.SignedIn, "secModuleObjectPermissions", new { GuidModule = module, GuidBusinessObject = business, GuidPermission = permission });
            service.Create(service.SignedIn, "secRoleModuleObjectPermissions", new { GuidModule = module, GuidBusinessObject = business, GuidRole = role, GuidPermission = permission });
            string catalog = service.Create(service.SignedIn, "secReusableCatalogs", new { });
            service.Create(service.SignedIn, "secCompanyConfigurations", new { GuidCompany = service.CompanyKey, GuidReusableCatalog = catalog, ValueString = name });

            // Parts go in the business object's Key order, module|role|permission here, which is
            // not the order the fields were posted in.
            Assert.Equal(role, (string)service.Read("secRoleModulePermissions", module + "|" + role + "|" + permission)["GuidRole"]);
            Assert.Equal(permission, (string)service.Read("secModulePermissions", module + "|" + permission)["GuidPermission"]);
            Assert.Equal(column, (string)service.Read("secRoleDataPermissions", role + "|" + column + "|" + permission)["GuidDataColumn"]);
            Assert.Equal(business, (string)service.Read("secModuleObjectPermissions", module + "|" + business + "|" + permission)["GuidBusinessObject"]);
            Assert.Equal(role, (string)service.Read("secRoleModuleObjectPermissions", module + "|" + business + "|" + role + "|" + permission)["GuidRole"]);
            // A company configuration's key is company|catalog; ValueString holds the unique name
            // that proves the right row was read.
            Assert.Equal(name, (string)service.Read("secCompanyConfigurations", service.CompanyKey + "|" + catalog)["ValueString"]);
        }

        /// <summary>Groups 3 to 11: a create, a filtered list and a read through each group's
        /// controllers; "{secXxx}" in the item is the key of a row made first.</summary>
        [Theory]
        [InlineData(3, "secCompanyTypes", "Name", "{}")]
        [InlineData(3, "secCompanies", "Name", "{}")]
        [InlineData(4, "secModules", "ModuleKey", "{'WithPublicPage':false}")]
        [InlineData(4, "secBusinessObjects", "BusinessObjectKey", "{'GuidModule':'{secModules}'}")]
        [InlineData(5, "secMembershipLevels", "Name", "{}")]
        [InlineData(5, "secCoupons", "CouponCode", "{}")]
        [InlineData(5, "secInvoices", "CurrencyCode", "{}")]
        [InlineData(6, "secWFProcesses", "Title", "{'GuidBusinessObject':'{secBusinessObjects}'}")]
        [InlineData(6, "secWFStates", "Title", "{'GuidWFProcess':'{secWFProcesses}'}")]
        [InlineData(7, "secMessages", "TitleMessage", "{}")]
        [InlineData(7, "secNotifications", "GuidNotification", "{}")]
        [InlineData(8, "secContents", "Title", "{}")]
        [InlineData(8, "secIssues", "Title", "{}")]
        [InlineData(9, "secGeoCountries", "Name", "{}")]
        [InlineData(9, "secTimeZones", "Name", "{}")]
        [InlineData(10, "secEventLogs", "Message", "{}")]
        [InlineData(10, "secAudits", "actionkey", "{}")]
        [InlineData(11, "secSyncMatchDefs", "Name", "{}")]
        [InlineData(11, "secNoSQLLogs", "Message", "{}")]
        public void Job03to11_CreateListRead(int group, string controller, string field, string item)
        {
            // Items are written with single quotes in the attributes; swapping them for double
            // quotes makes valid JSON, e.g. {'GuidModule':'{secModules}'} becomes
            // {"GuidModule":"{secModules}"}.
            var row = JObject.Parse(item.Replace('\'', '"'));
            foreach (var parent in row.Properties())
            {
                string value = (string)parent.Value;
                // A value in braces names a controller: MadeFirst creates a row there and the
                // property takes its key, so the parent exists before the child is posted.
                if (value.StartsWith("{"))
                    parent.Value = MadeFirst(value.Trim('{', '}'));
            }
            // For example "g4-a3f09c1b2d" for group 4.
            string text = "g" + group + "-" + Unique();
            // A Guid field cannot take this text, so it is left for the server to fill.
            if (!field.StartsWith("Guid"))
                row[field] = text;

            string key = service.Create(service.SignedIn, controller, row);
            // For a Guid field, such as GuidNotification, the filter and the reads check the key
            // the create returned.
            if (field.StartsWith("Guid"))
                text = key;

            var listed = Assert.Single(service.List(controller, field + " = \"" + text + "\""));
            Assert.Equal(text, (string)listed[field]);
            Assert.Equal(text, (string)service.Read(controller, key)[field]);
        }

        /// <summary>
        /// Makes the parent row with the least each controller needs: a module needs ModuleKey and
        /// WithPublicPage, a workflow process needs a business object, and anything else is created
        /// from an empty item.
        /// </summary>
        private string MadeFirst(string controller)
        {
            switch (controller)
            {
                case "secModules": return service.Create(service.SignedIn, controller, new { ModuleKey = "m" + Unique(), WithPublicPage = false });
                // Recurses once: the business object comes from the default branch with an empty
                // item.
                case "secWFProcesses": return service.Create(service.SignedIn, controller, new { Title = "p", GuidBusinessObject = MadeFirst("secBusinessObjects") });
                default: return service.Create(service.SignedIn, controller, new { });
            }
        }

        [Fact]
        public void Job12_Files_UploadThenDownload()
        {
            byte[] content = Encoding.UTF8.GetBytes("stored file " + Unique());
            string key = service.Create(service.SignedIn, "secFiles", new { FileName = "notes.txt", FileType = "text/plain", FileData = content });

            // Download answers with the file itself rather than the JSON wrapper, so the raw
            // response is read instead of going through Send.
            var response = service.SignedIn.GetAsync("secFiles/Download/" + key).Result;

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("text/plain", response.Content.Headers.ContentType.MediaType);
            Assert.Equal("notes.txt", response.Content.Headers.ContentDisposition.FileName);
            // The bytes must come back unchanged, together with the type and file name given at
            // upload.
            Assert.Equal(content, response.Content.ReadAsByteArrayAsync().Result);
        }

        [Fact]
        public void Job13_BrokenRules_GetTheCodesOwnAnswer()
        {
            // The item lacks LastName; the answer is 400 with an entry for Item.LastName under
            // errors, not the wrapper's status.
            var missing = service.Send(service.SignedIn, "secUsers/Create", new { Item = new { UserName = "nolast" } });
            Assert.Equal(HttpStatusCode.BadRequest, missing.Code);
            Assert.NotNull(missing.Body["errors"]["Item.LastName"]);

            string name = "dup" + Unique();
            service.Create(service.SignedIn, "secRoles", new { RoleName = name, IsHeritable = false });
            // A second role with the same name is refused, and the reason names the broken rule.
            var duplicate = service.Send(service.SignedIn, "secRoles/Create", new { Item = new { RoleName = name, IsHeritable = false } }).Body;
            Assert.Equal(new[] { "error", "rolename-already-exists" }, new[] { (string)duplicate["status"], (string)duplicate["reason"] });

            // GetUserByEmail without a session must answer 401 with reason "unauthorized".
            var anonymous = service.Send(service.Anonymous, "secUsers/GetUserByEmail", new { Params = new { email = "owner@example.org" } });
            Assert.Equal(HttpStatusCode.Unauthorized, anonymous.Code);
            Assert.Equal("unauthorized", (string)anonymous.Body["reason"]);
        }

        /// <summary>A list that fails (its filter names no column) answers "error" with a plain
        /// message, not the exception's text.</summary>
        [Fact]
        public void Job13_FailedList_AnswersErrorWithAPlainMessage()
        {
            // The filter is escaped as a query value; since no table has NoSuchColumn, the list
            // fails on the server.
            var body = service.Send(service.SignedIn, "secUserConfigurations/Get?filter=" + Uri.EscapeDataString("NoSuchColumn = 1")).Body;
            Assert.Equal(new[] { "error", "An error occurred while processing the request." }, new[] { (string)body["status"], (string)body["data"] });
        }

        /// <summary>A new coupon posted as the model serializes it (an empty Id, as a new model
        /// gives) is created.</summary>
        [Fact]
        public void Job05_Coupons_NewModelWithItsEmptyId_IsCreated()
        {
            string code = "c" + Unique();
            // Create asserts success, so an empty Id that the server could not handle fails the
            // test here, before the read.
            string key = service.Create(service.SignedIn, "secCoupons", new { Id = "", CouponCode = code });
            Assert.Equal(code, (string)service.Read("secCoupons", key)["CouponCode"]);
        }

        /// <summary>The same for the other models whose Id setter parses the key; "{u}" in the
        /// item is a unique text.</summary>
        [Theory]
        [InlineData("secUsers", "{'UserName':'{u}','Email':'{u}@example.org','FirstName':'Ema','LastName':'Id'}")]
        [InlineData("secEventApps", "{}")]
        [InlineData("secEventNotifies", "{}")]
        [InlineData("secEventNotifyTos", "{}")]
        [InlineData("secProcessQueues", "{}")]
        [InlineData("secBizPartners", "{}")]
        [InlineData("secAudits", "{}")]
        public void NewModelWithItsEmptyId_IsCreated(string controller, string item)
        {
            var row = JObject.Parse(item.Replace('\'', '"').Replace("{u}", "e" + Unique()));
            // Set after parsing, so every item, even "{}", carries the empty Id.
            row["Id"] = "";
            // A read by the returned key must find the row.
            Assert.NotNull(service.Read(controller, service.Create(service.SignedIn, controller, row)));
        }
    }
}

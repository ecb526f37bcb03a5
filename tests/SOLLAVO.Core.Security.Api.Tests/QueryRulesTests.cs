/*
 * Checks the BR layer's query and write rules against the one in-memory database that WebTestBase
 * gives every context, so rows from other tests stay in the same store. Most tests tag their rows
 * with a fresh eight-character GUID prefix or give them new GUID keys, then filter by that tag or
 * key so that only their own rows count. Rows are made through each BR's Instance, the operation
 * under test runs, and the result is read back through the same BR. Calls that need the signed-in
 * user and company take NewRequest; the others pass a bare ContextRequest.
 */
using System;
using System.Linq;
using SOLLAVO.Core.My;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Security.BusinessObjects;
using Xunit;

namespace SOLLAVO.Core.Security.Api.Tests
{
    /// <summary>The rules that the generic actions rest on: the BR query engine (deleted rows,
    /// order, page), partial updates, composite keys and the filter's split.</summary>
    public class QueryRulesTests : WebTestBase
    {
        /// <summary>
        /// Three rows are tagged a, b and c, and b is flagged deleted. With b left out and the rest
        /// ordered by Name descending, the list is c, a. The single expected name, a, is what the
        /// second one-row page of that list holds.
        /// </summary>
        [Fact]
        public void GetBy_LeavesOutDeletedRows_ThenOrdersAndPages()
        {
            // The first eight hex digits of a new GUID make a prefix that no other row in the
            // shared database starts with, so the StartsWith filters below see only these three
            // rows.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (var (name, deleted) in new[] { ("a", false), ("b", true), ("c", false) })
                secCompaniesBR.Instance.Create(new secCompany() { Name = tag + name, IsDeleted = deleted }, new ContextRequest());

            // The filter is a string expression over the entity's properties, ordered by "Name"
            // with "desc". The deleted b row must not reach paging.
            var page2 = secCompaniesBR.Instance.GetBy("Name.StartsWith(\"" + tag + "\")", 1, 2, "Name", "desc", null, NewRequest());
            Assert.Equal(new[] { tag + "a" }, page2.Select(p => p.Name));

            // IncludeDeleted on the request's CustomQuery brings b back, so the count of tagged
            // rows is 3 instead of 2.
            var withDeleted = NewRequest();
            withDeleted.CustomQuery.IncludeDeleted = true;
            Assert.Equal(3, secCompaniesBR.Instance.GetCount("Name.StartsWith(\"" + tag + "\")", withDeleted));
        }

        /// <summary>
        /// The update object carries only the key and the new Title, so its Description is null.
        /// Naming "Title" as the only field means that null is not written, and "kept" survives.
        /// </summary>
        [Fact]
        public void UpdateAgile_WritesOnlyTheNamedFields()
        {
            // Create returns the stored entity, whose GuidAppTemplate is the key for the partial
            // update and the reload.
            var template = secAppTemplatesBR.Instance.Create(new secAppTemplate() { Title = "before", Description = "kept" }, new ContextRequest());

            secAppTemplatesBR.Instance.UpdateAgile(new secAppTemplate() { GuidAppTemplate = template.GuidAppTemplate, Title = "after" }, new ContextRequest(), "Title");

            var stored = secAppTemplatesBR.Instance.GetByKey(template.GuidAppTemplate);
            Assert.Equal("after", stored.Title);
            Assert.Equal("kept", stored.Description);
        }

        [Fact]
        public void GetByKey_FindsTheRowOfACompositeKey()
        {
            // Both rows share module and role and differ only in permission, so a lookup that
            // ignored the third key part could return the read row. The write row alone has
            // IsAllowed false, which tells the two apart.
            Guid module = Guid.NewGuid(), role = Guid.NewGuid(), read = Guid.NewGuid(), write = Guid.NewGuid();
            secRoleModulePermissionsBR.Instance.Create(new secRoleModulePermission() { GuidModule = module, GuidRole = role, GuidPermission = read, IsAllowed = true }, new ContextRequest());
            secRoleModulePermissionsBR.Instance.Create(new secRoleModulePermission() { GuidModule = module, GuidRole = role, GuidPermission = write, IsAllowed = false }, new ContextRequest());

            // The three key parts come first, in the order module, role, permission.
            var found = secRoleModulePermissionsBR.Instance.GetByKey(module, role, write, null, NewRequest(), null);

            Assert.Equal(write, found.GuidPermission);
            Assert.False(found.IsAllowed);
        }

        /// <summary>The same for an entity without a CompositeKey class, whose BR names the parts.</summary>
        [Fact]
        public void GetByKey_FindsTheRowOfAKeyInPartsThatTheBRNames()
        {
            // Each row gets its own GuidModulePermission, yet the lookup below goes by module and
            // permission alone.
            Guid module = Guid.NewGuid(), read = Guid.NewGuid(), write = Guid.NewGuid();
            foreach (var permission in new[] { read, write })
                secModulePermissionsBR.Instance.Create(new secModulePermission() { GuidModulePermission = Guid.NewGuid(), GuidModule = module, GuidPermission = permission }, new ContextRequest());

            Assert.Equal(write, secModulePermissionsBR.Instance.GetByKey(module, write, null, NewRequest(), null).GuidPermission);
        }

        /// <summary>
        /// The clause on ModuleComputed, a name in the bar-separated list given to CleanAndProcess,
        /// goes to the children part. The stored clauses and the "ft" part go to the other part,
        /// each wrapped in parentheses and joined by AND.
        /// </summary>
        [Fact]
        public void Filter_SplitsComputedClausesFromStoredOnes()
        {
            var filter = new SOLLAVO.Core.Linq.Filter();
            // The AND inside the quoted "x AND y" is not a split point, and the parenthesised OR
            // group stays whole, as the expected text shows.
            filter.ProcessText("Bytes > 1 AND (Name = \"x AND y\" OR Name = null) AND ModuleComputed = \"m\"");
            // This named part has no computed clause, so it joins the stored clauses rather than
            // the children.
            filter.SetFilterPart("ft", "Name.Contains(\"q\")");

            filter.CleanAndProcess("EntityComputed|ModuleComputed");

            Assert.Equal("ModuleComputed = \"m\"", filter.GetFilterChildren());
            Assert.Equal("((Bytes > 1) AND ((Name = \"x AND y\" OR Name = null))) AND (Name.Contains(\"q\"))", filter.GetFilterParentAndCoumputed());
        }

        /// <summary>
        /// Two rows with the same GuidPermission and different modules must both be stored. A count
        /// of 2 shows that the permission alone does not make a row unique.
        /// </summary>
        [Fact]
        public void ModulePermission_OnePermissionLinksToTwoModules()
        {
            Guid permission = Guid.NewGuid();
            foreach (var module in new[] { Guid.NewGuid(), Guid.NewGuid() })
                secModulePermissionsBR.Instance.Create(new secModulePermission() { GuidModule = module, GuidPermission = permission }, new ContextRequest());

            Assert.Equal(2, secModulePermissionsBR.Instance.GetCount(p => p.GuidPermission == permission));
        }

        [Fact]
        public void GetSecurityInfo_ForSeveralRolesKeepsToTheGivenModule()
        {
            // Both roles are passed in, but only roles[0] holds grants, one in each module. Asking
            // for modules[0] must yield that module alone, even though the same role also holds a
            // grant in modules[1].
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var modules = new[] { "m1", "m2" }.Select(m => secModulesBR.Instance.Create(new secModule() { ModuleKey = tag + m, Name = m }, new ContextRequest())).ToList();
            var read = secPermissionsBR.Instance.Create(new secPermission() { PermissionKey = tag + "r", Name = "r" }, new ContextRequest());
            // The roles are created with PreventInterceptors set on the request, unlike the other
            // rows here.
            var roles = new[] { "r1", "r2" }.Select(r => secRolesBR.Instance.Create(new secRole() { RoleName = tag + r }, new ContextRequest() { PreventInterceptors = true })).ToList();
            foreach (var module in modules)
                secRoleModulePermissionsBR.Instance.Create(new secRoleModulePermission() { GuidModule = module.GuidModule, GuidRole = roles[0].GuidRole, GuidPermission = read.GuidPermission, IsAllowed = true }, new ContextRequest());

            var info = Permissions.GetSecurityInfo(roles.Select(r => r.GuidRole).ToList(), modules[0].GuidModule, false);

            Assert.Equal(new[] { modules[0].GuidModule }, info.Modules.Select(m => m.IdModule));
        }

        /// <summary>
        /// The second identical call must find the form that the first call added under the same
        /// parent and module. A count of 1 for the key shows that no duplicate was written.
        /// </summary>
        [Fact]
        public void AddFormIfNotExist_UnderAParent_AddsTheFormOnce()
        {
            // A fresh GUID in the key keeps the module and forms apart from rows left by other
            // tests.
            string key = "form-" + Guid.NewGuid().ToString("N");
            var module = SiteMapBuilder.AddModuleIfNotExist("Forms", key, "Tests", null);
            SiteMapBuilder.AddFormIfNotExist(key + "-parent", "/parent", "Parent", null, module.GuidModule);

            SiteMapBuilder.AddFormIfNotExist(key, "/form", "Form", key + "-parent", module.GuidModule);
            SiteMapBuilder.AddFormIfNotExist(key, "/form", "Form", key + "-parent", module.GuidModule);

            Assert.Equal(1, secMenuFormsBR.Instance.GetCount(p => p.FormKey == key));
        }

        /// <summary>A menu form delete that the store refuses (the row is gone already) reaches
        /// the caller, which does not take it for done.</summary>
        [Fact]
        public void MenuFormDelete_OfARowNotStored_ReachesTheCaller()
        {
            // This form was never created, so the delete has no stored row to remove.
            var form = new secMenuForm() { GuidForm = Guid.NewGuid(), FormKey = "gone" };

            // ThrowsAny also accepts exception types derived from DbUpdateException. The test
            // needs only that the failure comes out of Delete and is not swallowed.
            Assert.ThrowsAny<Microsoft.EntityFrameworkCore.DbUpdateException>(() => secMenuFormsBR.Instance.Delete(new System.Collections.Generic.List<secMenuForm>() { form }, NewRequest()));
        }

        [Fact]
        public void SendMessage_OutsideAHubConnection_StoresTheMessageAndEnds()
        {
            // The unique subject lets the count find this one message. The count is taken on
            // TitleMessage, so Subject is expected to be stored there.
            string subject = "note-" + Guid.NewGuid().ToString("N");

            // The hub is built with new and not through a hub connection. Wait blocks until the
            // returned task ends, so the row is stored before the count runs.
            new SOLLAVO.Core.Messages.MessagesHub().SendMessage(new SOLLAVO.Core.Messages.MessageInfo() { Subject = subject, Body = "hello", ToGuidUser = Guid.NewGuid() }, NewRequest()).Wait();

            Assert.Equal(1, secMessagesBR.Instance.GetCount(p => p.TitleMessage == subject));
        }

        /// <summary>A free-text search of the messages to users that lists the title, content and sender finds
        /// a message by its sender's user name.</summary>
        [Fact]
        public void MessageToUsers_FreeTextWithFromTitleAndContentListed_FindsTheMessageBySender()
        {
            // The tag is placed after "from" and "to" in the user names, so the search text below
            // matches only this sender.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var users = new[] { "from", "to" }.Select(u => secUsersBR.Instance.Create(new secUser() { UserName = u + tag, Email = u + tag + "@example.org", FirstName = "T", LastName = "T" }, new ContextRequest())).ToList();
            // GuidUser on the message is the sender's key, and the message-to-user row carries the
            // recipient's key.
            var message = secMessagesBR.Instance.Create(new secMessage() { TitleMessage = "note", ContentMessage = "hello", GuidUser = users[0].GuidUser }, new ContextRequest());
            secMessageToUsersBR.Instance.Create(new secMessageToUser() { GuidMessage = message.GuidMessage, GuidUser = users[1].GuidUser }, new ContextRequest());
            var request = new ContextRequest() { CustomQuery = new CustomQuery() };
            // Title, Content and From are the properties listed for the search, and From is the
            // one that holds the sender's name.
            request.CustomQuery.SpecificProperties.AddRange(new[] { "Title", "Content", "From" });

            // The search text is a bar followed by the sender's user name. Exactly one recipient
            // row must come back, linked to this message.
            var found = secMessageToUsersBR.Instance.GetBy("|from" + tag, request, "");

            Assert.Equal(message.GuidMessage, Assert.Single(found).GuidMessage);
        }

        [Fact]
        public void SendMessage_ToTheRecipientList_StoresTheMessageForEachRecipient()
        {
            // Two new GUIDs that no user row holds. The count below filters on them, so only rows
            // from this send are counted.
            var recipients = new[] { Guid.NewGuid(), Guid.NewGuid() }.ToList();

            new SOLLAVO.Core.Messages.MessagesHub().SendMessage(new SOLLAVO.Core.Messages.MessageInfo() { Subject = "note", Body = "hello", ToGuidUsers = recipients }, NewRequest()).Wait();

            // One message-to-user row per entry in ToGuidUsers gives 2 here.
            Assert.Equal(2, secMessageToUsersBR.Instance.GetCount(p => recipients.Contains(p.GuidUser)));
        }

        [Fact]
        public void Authorization_UserWithNoRoleOrGrant_IsRefusedThePermission()
        {
            // The guard keeps a single "tester" row in the shared database when this test runs
            // more than once. The row takes the GuidUser of the signed-in context user, so the
            // check below finds a user with no roles or grants.
            if (secUsersBR.Instance.GetCount(p => p.UserName == "tester") == 0)
                secUsersBR.Instance.Create(new secUser() { GuidUser = Context.CurrentContext.User.GuidUser, UserName = "tester", Email = "tester@example.org", FirstName = "T", LastName = "T" }, new ContextRequest());

            Assert.False(Authorization.IsAllowed("r"));
        }

        /// <summary>
        /// Copies the context, user and company that WebTestBase's static constructor signed in.
        /// </summary>
        private static ContextRequest NewRequest()
        {
            return new ContextRequest() { CurrentContext = Context.CurrentContext, User = Context.CurrentContext.User, Company = Context.CurrentContext.Company };
        }

        /// <summary>
        /// Get returns a query. ToList forces it to run, so a query that can be built but not
        /// enumerated fails here.
        /// </summary>
        [Fact]
        public void Get_GivesAQueryThatCanStillBeEnumerated()
        {
            Assert.NotNull(secCompanyModulesBR.Instance.Get().ToList());
            Assert.NotNull(secRolesBR.Instance.Get().ToList());
            Assert.NotNull(secGeoCountriesBR.Instance.Get().ToList());
        }

        /// <summary>
        /// The update row sets only the key and Name, so its Capital is null. Passing "Name" as the
        /// field list keeps that null out of the store, and "kept" remains.
        /// </summary>
        [Fact]
        public void UpdateBulk_WithFieldNames_WritesOnlyThoseColumns()
        {
            var country = secGeoCountriesBR.Instance.Create(new secGeoCountry() { Name = "before", Capital = "kept", ISO_CODE = "ZZ" }, new ContextRequest());

            secGeoCountriesBR.Instance.UpdateBulk(new System.Collections.Generic.List<secGeoCountry>() { new secGeoCountry() { GuidCountry = country.GuidCountry, Name = "after" } }, "Name");

            var stored = secGeoCountriesBR.Instance.GetBy(p => p.GuidCountry == country.GuidCountry).Single();
            Assert.Equal("after", stored.Name);
            Assert.Equal("kept", stored.Capital);
        }

        /// <summary>A bulk write after a change made elsewhere writes over the stored row, not over
        /// what an earlier bulk call of the shared instance remembers of it.</summary>
        [Fact]
        public void CreateOrUpdateBulk_AfterAnUpdateElsewhere_WritesTheGivenValue()
        {
            // DiscountPrecent goes 1, then 2, then 1. A bulk write that compared against the 1
            // remembered from CreateBulk would see no change, and the stored 2 would stay.
            var feature = new secCompAppFeature() { GuidCompAppFeature = Guid.NewGuid(), DiscountPrecent = 1 };
            secCompAppFeaturesBR.Instance.CreateBulk(new System.Collections.Generic.List<secCompAppFeature>() { feature }, new ContextRequest());
            // This change goes through UpdateAgile, not through the bulk calls of the shared
            // instance.
            secCompAppFeaturesBR.Instance.UpdateAgile(new secCompAppFeature() { GuidCompAppFeature = feature.GuidCompAppFeature, DiscountPrecent = 2 }, new ContextRequest(), "DiscountPrecent");

            secCompAppFeaturesBR.Instance.CreateOrUpdateBulk(new System.Collections.Generic.List<secCompAppFeature>() { new secCompAppFeature() { GuidCompAppFeature = feature.GuidCompAppFeature, DiscountPrecent = 1 } }, new ContextRequest());

            Assert.Equal(1, secCompAppFeaturesBR.Instance.GetBy(p => p.GuidCompAppFeature == feature.GuidCompAppFeature, new ContextRequest()).Single().DiscountPrecent);
        }

        [Fact]
        public void EventLogDelete_ByFilter_RemovesOnlyTheMatchingRows()
        {
            // Two tagged log rows. Deleting by an exact Message filter must leave the b row alone.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            foreach (var name in new[] { "a", "b" })
                secEventLogsBR.Instance.Create(new secEventLog() { Message = tag + name }, NewRequest());

            // This Delete takes a string filter expression instead of entities.
            secEventLogsBR.Instance.Delete("Message = \"" + tag + "a\"", NewRequest());

            Assert.Equal(new[] { tag + "b" }, secEventLogsBR.Instance.GetBy("Message.StartsWith(\"" + tag + "\")", NewRequest()).Select(p => p.Message));
        }

        [Fact]
        public void Filter_ReplacesRelativeDateTokens()
        {
            // The expected date is taken from UTC, the same clock as the filter's result.
            var yesterday = DateTime.UtcNow.Date.AddDays(-1);
            var filter = new SOLLAVO.Core.Linq.Filter();
            // The asserted text shows the token with 1 turning into midnight of the UTC date one
            // day back, written as DateTime(y,m,d,0,0,0). The value of the second token is not
            // checked.
            filter.ProcessText("CreatedDate >= 1-crdndays-l- AND UpdatedDate <= 0-crdnow-p-");

            var text = filter.GetFilterComplete();
            // No "crd" left in the text means that both tokens were replaced.
            Assert.DoesNotContain("crd", text);
            Assert.Contains(string.Format("CreatedDate >= DateTime({0},{1},{2},0,0,0)", yesterday.Year, yesterday.Month, yesterday.Day), text);
        }
    }
}

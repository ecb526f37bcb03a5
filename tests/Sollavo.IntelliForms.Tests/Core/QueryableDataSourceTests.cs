/*
 * Stores Client objects in a MemoryDatabase through sessions and reads them back three ways:
 * through a filtered, sorted and paged DatabaseQueryableDataSource after Refresh, through Load by
 * an id the naming convention builds, and through Query after many overlapping asynchronous
 * stores.
 */
using System.ComponentModel;
using System.Linq;
using Sollavo.Core.Data;
using Sollavo.Core.Storage;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    public class QueryableDataSourceTests
    {
        public class Client
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public int Year { get; set; }
        }

        [Fact]
        public void FilteredSortedPageAndCountsComeFromTheDatabase()
        {
            var database = new MemoryDatabase();
            using (var session = database.OpenSession())
            {
                session.Store(new Client { Id = "c1", Name = "Cole", Year = 2020 });
                session.Store(new Client { Id = "c2", Name = "Abbot", Year = 2021 });
                session.Store(new Client { Id = "c3", Name = "Baker", Year = 2021 });
                session.Store(new Client { Id = "c4", Name = "Dunn", Year = 2022 });
            }

            // The filter keeps c2, c3 and c4; by Name descending they are Dunn, Baker, Abbot. With
            // two per page, page 0 holds Dunn and Baker, so Page = 1 holds only Abbot, which shows
            // pages count from zero.
            var source = new DatabaseQueryableDataSource<Client>(database)
            {
                FilterExpression = c => c.Year >= 2021,
                SortDescription = new SortDescription("Name", ListSortDirection.Descending),
                PageSize = 2,
                Page = 1
            };
            source.Refresh();

            // TotalCount counts all four stored clients regardless of the filter; FilteredCount
            // counts the three that pass it.
            Assert.Equal(4, source.TotalCount);
            Assert.Equal(3, source.FilteredCount);
            Assert.Equal(new[] { "Abbot" }, source.Items.Select(c => c.Name));
            // Dunn is not in Items, yet Any finds it, so a query over the source itself is not
            // confined to the current page.
            Assert.True(source.Any(c => c.Name == "Dunn"));
        }

        [Fact]
        public void AClientWithoutIdIsStoredAndDeletedUnderItsNamingConvention()
        {
            var database = new MemoryDatabase();
            database.DefineNamingConvention<Client>(c => "clients/" + c.Name);
            using (var session = database.OpenSession())
            {
                var client = new Client { Name = "Cole", Year = 2020 };
                session.Store(client);
                // Same, not just Equal: within one session, loading the id the convention built
                // returns the very instance that was stored.
                Assert.Same(client, session.Load<Client>("clients/Cole"));

                session.Delete(client);
                Assert.Null(session.Load<Client>("clients/Cole"));
            }
        }

        [Fact]
        public void OverlappingAsyncStoresAreAllKept()
        {
            var database = new MemoryDatabase();
            using (var session = database.OpenAsyncSession())
            {
                // ToArray starts all 20000 stores before any is awaited, so they overlap; the
                // count below shows none was lost.
                var stores = Enumerable.Range(0, 20000).Select(i => session.StoreAsync(new Client { Id = "c" + i, Year = i })).ToArray();
                System.Threading.Tasks.Task.WaitAll(stores);

                Assert.Equal(20000, session.Query<Client>().Count());
            }
        }
    }
}

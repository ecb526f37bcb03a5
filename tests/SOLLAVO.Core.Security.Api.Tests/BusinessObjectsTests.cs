using System;
using System.IO;
using System.Runtime.Serialization;
using SOLLAVO.Core.Security.BusinessObjects;
using Xunit;

namespace SOLLAVO.Core.Security.Api.Tests
{
    /// <summary>The business objects as their data contracts carry them.</summary>
    public class BusinessObjectsTests
    {
        /// <summary>A row whose navigations are not loaded keeps its foreign keys through a
        /// data-contract round trip, where the nil navigations are read after the keys.</summary>
        [Fact]
        public void DataContractRoundTrip_KeepsTheKeysOfUnloadedNavigations()
        {
            var row = new secCompanyRole() { GuidCompanyRole = Guid.NewGuid(), GuidCompany = Guid.NewGuid(), GuidRole = Guid.NewGuid() };
            var serializer = new DataContractSerializer(typeof(secCompanyRole));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, row);
            stream.Position = 0;

            var read = (secCompanyRole)serializer.ReadObject(stream);

            Assert.Equal(new[] { row.GuidCompany, row.GuidRole }, new[] { read.GuidCompany, read.GuidRole });
        }
    }
}

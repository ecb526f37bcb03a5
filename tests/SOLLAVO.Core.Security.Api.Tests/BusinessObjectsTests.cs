using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using SOLLAVO.Core.Security.BusinessObjects;
using Xunit;

namespace SOLLAVO.Core.Security.Api.Tests
{
    /// <summary>The business objects as their data contracts carry them.</summary>
    public class BusinessObjectsTests
    {
        public static IEnumerable<object[]> Entities()
        {
            return typeof(secCompanyRole).Assembly.GetTypes()
                .Where(t => t.Namespace == typeof(secCompanyRole).Namespace && t.IsClass && !t.IsAbstract && t.GetCustomAttribute<DataContractAttribute>() != null && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => new object[] { t });
        }

        /// <summary>A row whose navigations are not loaded keeps its foreign keys through a
        /// data-contract round trip, where the nil navigations are read after the keys.</summary>
        [Theory]
        [MemberData(nameof(Entities))]
        public void DataContractRoundTrip_KeepsTheKeysOfUnloadedNavigations(Type type)
        {
            var keys = type.GetProperties().Where(p => p.CanWrite && p.GetCustomAttribute<DataMemberAttribute>() != null && (p.PropertyType == typeof(Guid) || p.PropertyType == typeof(Guid?))).ToList();
            object row = Activator.CreateInstance(type);
            foreach (var key in keys)
                key.SetValue(row, Guid.NewGuid());
            var serializer = new DataContractSerializer(type);
            var stream = new MemoryStream();
            serializer.WriteObject(stream, row);
            stream.Position = 0;

            object read = serializer.ReadObject(stream);

            Assert.Equal(keys.Select(p => p.Name + "=" + p.GetValue(row)), keys.Select(p => p.Name + "=" + p.GetValue(read)));
        }
    }
}

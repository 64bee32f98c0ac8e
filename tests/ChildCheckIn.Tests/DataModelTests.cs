/*
 * Checks the Entity Framework model embedded beside IXVOTRAEntities in three ways: its three
 * metadata files against each other and against the context's DbSet properties, the SQL its
 * queries produce, and the tables in CreateDatabase.sql. Metadata is read through ReadResource.
 * Query SQL is read with ToString, which gives the command text without running the query.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using ChildCheckIn.Data;
using Xunit;

namespace ChildCheckIn.Tests
{
    /// <summary>
    /// Checks the embedded model metadata of ChildCheckIn.Data and the SQL it produces offline,
    /// against the tables and columns of CreateDatabase.sql.
    /// </summary>
    public class DataModelTests
    {
        #region Fields

        private const string ConnectionString =
            "Data Source=.;Initial Catalog=ChildCheckIn;Integrated Security=True;MultipleActiveResultSets=True";

        #endregion

        #region Tests

        [Fact]
        public void Mapping_ValidatesAndNamesEntitySetsAsTheDbSets()
        {
            var edm = new EdmItemCollection(new[] { ReadResource("ChildCheckIn.csdl") });
            var store = new StoreItemCollection(new[] { ReadResource("ChildCheckIn.ssdl") });
            var mapping = new StorageMappingItemCollection(edm, store, new[] { ReadResource("ChildCheckIn.msl") });

            var errors = new List<EdmSchemaError>();
            // GenerateViews puts mapping problems into errors instead of throwing them; comparing
            // their messages makes a failing run print what went wrong.
            mapping.GenerateViews(errors);
            Assert.Empty(errors.Select(error => error.Message));

            // Both name lists are sorted, so declaration order does not matter; only a DbSet
            // without an entity set, or an entity set without a DbSet, makes them differ.
            var dbSetNames = typeof(IXVOTRAEntities).GetProperties()
                .Where(property => property.PropertyType.IsGenericType
                    && property.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                .Select(property => property.Name).OrderBy(name => name);
            var entitySetNames = edm.GetItems<EntityContainer>().Single(container => container.Name == "IXVOTRAEntities")
                .BaseEntitySets.OfType<EntitySet>().Select(entitySet => entitySet.Name).OrderBy(name => name);
            Assert.Equal(dbSetNames, entitySetNames);
        }

        [Fact]
        public void EveryDbSet_QueriesItsTable()
        {
            using (var context = new IXVOTRAEntities(ConnectionString))
            {
                // Every generic property is taken to be a DbSet, and its entity type's name must
                // also be its table's name, so a class mapped to a table of another name fails
                // here.
                foreach (var property in typeof(IXVOTRAEntities).GetProperties().Where(property => property.PropertyType.IsGenericType))
                {
                    var table = property.PropertyType.GetGenericArguments()[0].Name;
                    Assert.Contains("FROM [dbo].[" + table + "]", property.GetValue(context).ToString());
                }
            }
        }

        [Fact]
        public void NavigationAndRenamedColumns_GiveSqlOverTheScriptsTables()
        {
            using (var context = new IXVOTRAEntities(ConnectionString))
            {
                // This query is only turned into text. It passes through Family, Child,
                // ChildCheckIn, Class and Program, so each of those tables must appear in its SQL.
                var checkInsSql = context.Families.Where(family => !family.InactiveCCI)
                    .SelectMany(family => family.Children)
                    .SelectMany(child => child.ChildCheckIns)
                    .Select(checkIn => new { checkIn.CheckInTime, checkIn.Class.ClassName, checkIn.Class.Program.ProgramName })
                    .ToString();
                foreach (var part in new[] { "[dbo].[Family]", "[InactiveCCI]", "[dbo].[Child]", "[FamilyNum]",
                    "[dbo].[ChildCheckIn]", "[ChildsNum]", "[dbo].[Class]", "[dbo].[Program]" })
                {
                    Assert.Contains(part, checkInsSql);
                }

                // A set's SQL selects each column AS the name of its property, so each of these
                // checks that a column is read into a property of the same name.
                Assert.Contains("[ZipCode] AS [ZipCode]", context.ZipCodes.ToString());
                Assert.Contains("[CheckInTime] AS [CheckInTime]", context.CheckInTimes.ToString());
                Assert.Contains("[version] AS [version]", context.Versions.ToString());
            }
        }

        [Fact]
        public void CreateDatabaseScript_CreatesEveryTableAndColumnOfTheStoreModel()
        {
            // CreateDatabase.sql must be copied to the test output folder. An entity set whose
            // Table is null uses its own name as the table name.
            var script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CreateDatabase.sql"));
            var store = new StoreItemCollection(new[] { ReadResource("ChildCheckIn.ssdl") });
            foreach (var entitySet in store.GetItems<EntityContainer>().Single().BaseEntitySets.OfType<EntitySet>())
            {
                var tableName = entitySet.Table ?? entitySet.Name;
                // The lazy group ends at the first line that starts with ");", which is taken as
                // the end of the table body; the \n is present with either line ending.
                var table = Regex.Match(script, @"CREATE TABLE \[dbo\]\.\[" + tableName + @"\]\s*\((.*?)\n\);", RegexOptions.Singleline);
                Assert.True(table.Success, tableName);
                foreach (var column in entitySet.ElementType.Properties)
                {
                    // Each column must begin a line of that body, bracketed and followed by a
                    // space, as in "[FamilyNum] int".
                    Assert.Matches(@"\n\s*\[" + column.Name + @"\] ", table.Groups[1].Value);
                }
            }
        }

        #endregion

        #region Helpers

        private static XmlReader ReadResource(string name)
        {
            // A name that is not embedded gives a null stream, which XmlReader.Create rejects with
            // an exception.
            return XmlReader.Create(typeof(IXVOTRAEntities).Assembly.GetManifestResourceStream(name));
        }

        #endregion
    }
}

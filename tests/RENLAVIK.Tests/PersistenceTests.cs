/*
 * Checks the persistence layer against the test database in three ways. It filters step positions
 * by actor type, queries every entity set the context maps, and binds raw-SQL parameters and
 * advances sequences. TestDatabase.Execute takes the SQL followed by pairs of parameter names and
 * values.
 */
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using RENLAVIK.WorkflowDefinition.StepPosition;
using TAP.Infrastructure.Dependency;
using TAP.Persistence;
using Xunit;

namespace RENLAVIK.Tests
{
    public class PersistenceTests : DatabaseTest
    {
        [Fact]
        public void J01_department_step_positions_are_the_roles_of_department_actor_steps()
        {
            // Per the test name, actor type 2 is the department kind that is kept; the row with 1
            // must be left out.
            TestDatabase.Execute("INSERT INTO STEPTOPOSITION (ROLEID, ACTORTYPE) VALUES (:role, :actor)", ":role", "j01-dept", ":actor", 2);
            TestDatabase.Execute("INSERT INTO STEPTOPOSITION (ROLEID, ACTORTYPE) VALUES (:role, :actor)", ":role", "j01-user", ":actor", 1);

            var ids = DependencyContainerFactory.Resolve<IStepToPositionService>().GetDepartmentStepPositionIds().ToList();

            Assert.Contains("j01-dept", ids);
            Assert.DoesNotContain("j01-user", ids);
        }

        [Fact]
        public void Every_mapped_entity_set_can_be_queried_against_the_schema()
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var db = (DbContext)context;
                var workspace = ((IObjectContextAdapter)db).ObjectContext.MetadataWorkspace;
                var items = (ObjectItemCollection)workspace.GetItemCollection(DataSpace.OSpace);
                // Maps each entity type in the object space to its CLR type, so the loop below
                // covers every mapped class.
                var types = workspace.GetItems<EntityType>(DataSpace.OSpace).Select(items.GetClrType).ToList();

                Assert.Contains(typeof(InfrastructureData.Entity.AccountInfo), types);
                Assert.Contains(typeof(InfrastructureData.Entity.ComponentInfo), types);
                foreach (var type in types)
                {
                    // FirstOrDefault runs one query per set, so a table or column missing from the
                    // schema fails the test; AsNoTracking keeps the rows out of the change
                    // tracker.
                    System.Linq.Enumerable.Cast<object>(db.Set(type).AsNoTracking()).FirstOrDefault();
                }
            }
        }

        [Fact]
        public void Raw_sql_binds_each_argument_to_its_distinct_name_and_sequences_advance()
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // The name :a, used three times, takes a single argument: with a = 1 and b = 1
                // this is 1 + 1 - 1 + 1 = 2.
                Assert.Equal(2, context.GetScalar<int>("SELECT :a + :b - :a + :a", 1, 1));
                var first = long.Parse(context.GetSeqNextVal("S_CODES"));
                // Each call takes the next value, one above the last.
                Assert.Equal(first + 1, long.Parse(context.GetSeqNextVal("S_CODES")));
                Assert.Throws<System.InvalidOperationException>(() => context.GetSeqNextVal("S_NONE"));
            }
        }
    }
}

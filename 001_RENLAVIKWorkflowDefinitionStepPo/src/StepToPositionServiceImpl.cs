/*
 * Returns the roleid values from steptoposition rows whose actortype is 2, using a raw SQL query.
 */
using System.Collections.Generic;
using System.Linq;
using TAP.Persistence;

namespace RENLAVIK.WorkflowDefinition.StepPosition
{
    public class StepToPositionServiceImpl : IStepToPositionService
    {


        
        public IEnumerable<string> GetDepartmentStepPositionIds()
        {
            // The query has no parameters, so actortype 2 is fixed in the text.
            string sql = @"select roleid from steptoposition where actortype=2";
            return DbFactory.Instance.GetDbContext().SqlQuery<string>(sql);
        }
    }
}

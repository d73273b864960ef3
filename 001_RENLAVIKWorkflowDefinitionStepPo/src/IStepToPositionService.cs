/*
 * Declares a single query that returns string ids, implemented by a database lookup.
 */
using System.Collections.Generic;

namespace RENLAVIK.WorkflowDefinition.StepPosition
{
    public interface IStepToPositionService
    {

        IEnumerable<string> GetDepartmentStepPositionIds();

    }
}

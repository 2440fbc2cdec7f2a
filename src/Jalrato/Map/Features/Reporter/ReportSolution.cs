using System;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// The answer to a check for a solution.
    /// </summary>
    public class ReportSolution
    {
        public bool SolutionExists { get; set; }
        public Uri SolutionURI { get; set; }
        public bool MoreDiagnostics { get; set; }
        public bool IsDefaultSolution { get; set; }
    }
}

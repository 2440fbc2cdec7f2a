namespace Intuit.Jalrato.Map.Core.ExceptionHandling
{
    /// <summary>
    /// <para>
    /// Classes and components providing means by which errors and exceptions are handled.
    /// This includes type for specifying context or providing additional information about an error.
    /// </para>
    /// <para>
    /// The module ID and Error ID properties for <see cref="MapArchitectureException"/> and its descendents
    /// are defined in the MapArchitecture configuration file and allow for applications
    /// to dynamically create and classify errors so that exceptions can be found quickly in a log file.
    /// </para>
    /// 
    /// <para>Depends: none</para>
    /// 
    /// <para>For more details on the design of this framework, reference the <c>BasicFrameworkDesign.doc</c> design document.</para>
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    class NamespaceDoc
    {

    }

}

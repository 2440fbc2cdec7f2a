namespace Intuit.Jalrato.Map.Core.Xml
{
    /// <summary>
    /// <para>
    /// Provides components for interacting with XML documents and data.
    /// This includes interpreting XML into custom formats and definitions and interacting with external web services.
    /// </para>
    /// <para>Depends: Intuit.Jalrato.Map.Core.ExceptionHandling.dll</para>
    /// 
    /// <para>For more details on the design of this framework, reference the <c>BasicFrameworkDesign.doc</c> design document.</para>
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    class NamespaceDoc
    {

    }

}

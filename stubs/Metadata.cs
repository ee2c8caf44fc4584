/*
 * Stand-in for the service-object server's API: a component's metadata, read from the sample
 * data file's templates.
 */
using System.Collections.Generic;

namespace SourceCode.ServiceObjectModel.Core.Metadata
{
    public class ComponentMetadata
    {
        public GeneratorInformation GeneratorInformation;
        public List<ReflectedModule> ReflectedModules = new List<ReflectedModule>();
    }

    public class GeneratorInformation
    {
        public string Name;
        public System.Guid Guid;
    }

    public class ReflectedModule
    {
        public GeneratorInformation GeneratorInformation;
        public List<ReflectedFunction> ReflectedFunctions = new List<ReflectedFunction>();
        // Stays null for a module without custom functions.
        public List<CustomFunction> CustomFunctions;
    }

    public class ReflectedFunction
    {
        public string FriendlyName;
    }

    public class CustomFunction
    {
        public string FriendlyName;
    }
}

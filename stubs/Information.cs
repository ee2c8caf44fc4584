/*
 * Stand-in for the service-object server's API: the repository's information classes, filled by
 * ServiceObjectModelComponentRepository from the sample data file and changed in memory by it.
 */
using System.Collections.Generic;
using SourceCode.ServiceObjectModel.Core.Metadata;

namespace SourceCode.ServiceObjectModel.Server.Repository.Information
{
    public class ServiceObjectModelServerInformation
    {
        public string Name;
        public List<ApplicationServer> ApplicationServers = new List<ApplicationServer>();
        public List<ComponentTemplate> ComponentTemplates = new List<ComponentTemplate>();
        public ComponentCollection Connectors = new ComponentCollection();
    }

    public class ComponentCollection : List<Component>
    {
    }

    public class Component
    {
        public string Guid;
    }

    public class ComponentTemplate : Component
    {
        public int SqlId;
        public ComponentMetadata Metadata;
    }

    public class ApplicationServer
    {
        public string Name;
        public List<ApplicationInstance> Instances = new List<ApplicationInstance>();
    }

    public class ApplicationInstance
    {
        public string Name;
        public ComponentCollection Components = new ComponentCollection();
    }

    public class ApplicationComponent : Component
    {
        public int Id;
        public int CodebaseId;
        public string Description;
        public int DestinationId;
        public ComponentMetadata Metadata;
        public List<ApplicationService> Services = new List<ApplicationService>();
    }

    public class ApplicationService
    {
        public string ModuleName;
        public string Description;
        public int DestinationId;
        public bool AccessEnabled;
    }

    public class Connector : Component
    {
        public List<Systemclass> DestinationClasses = new List<Systemclass>();
    }

    public class Systemclass
    {
        public string Name;
        public List<Destination> Destinations = new List<Destination>();
    }

    public class Destination
    {
        public int SqlId;
        public string Name;
    }

    public class Module
    {
    }
}

/*
 * Stand-in for the service-object server's API: its component repository. The state is read once
 * per process from the XML data file that the appSetting "RepositoryDataFile" names (relative to
 * the application's base folder) and then lives in memory, as a running server's would: every
 * change acts on it and the next GetComponentRepository shows it. The file is never written.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml.Linq;
using SourceCode.ServiceObjectModel.Core.Metadata;
using SourceCode.ServiceObjectModel.Server.Repository.Information;

namespace SourceCode.ServiceObjectModel.Server.Repository
{
    public enum RepositoryLoadTypes
    {
        All,
        Destinations
    }

    public class ServiceObjectModelComponentRepository
    {
        public const RepositoryLoadTypes LoadAllTypes = RepositoryLoadTypes.All;

        static readonly object gate = new object();
        static ServiceObjectModelServerInformation state;
        static Dictionary<string, string> accounts;
        static Dictionary<int, List<string>> logins;

        public ServiceObjectModelServerInformation GetComponentRepository(bool reload, string serverName, RepositoryLoadTypes loadTypes)
        {
            ServiceObjectModelServerInformation info = State;
            if (loadTypes == RepositoryLoadTypes.Destinations)
                return new ServiceObjectModelServerInformation { Name = info.Name, Connectors = info.Connectors };
            return info;
        }

        public bool Authenticate(string userName, string password)
        {
            string stored;
            return State != null && accounts.TryGetValue(userName, out stored) && stored == password;
        }

        public void ChangeAccess(ApplicationInstance instance, bool enabled)
        {
            lock (gate)
                foreach (ApplicationComponent component in instance.Components)
                    foreach (ApplicationService service in component.Services)
                        service.AccessEnabled = enabled;
        }

        public void ChangeAccess(ApplicationService service, bool enabled)
        {
            lock (gate) service.AccessEnabled = enabled;
        }

        public void ChangeDestination(ApplicationComponent component, int destinationId)
        {
            lock (gate) component.DestinationId = destinationId;
        }

        public void ChangeDestination(ApplicationService service, int destinationId)
        {
            lock (gate) service.DestinationId = destinationId;
        }

        public void ChangeDescription(ApplicationComponent component, string description)
        {
            lock (gate) component.Description = description;
        }

        public void ChangeDescription(ApplicationService service, string description)
        {
            lock (gate) service.Description = description;
        }

        // Removes, from the named server's instance of the given instance's name, each component
        // whose generator Guid the given instance lists.
        public void UnregisterAppInstance(string serverName, ApplicationInstance instance, string label)
        {
            lock (gate)
                foreach (ApplicationServer server in State.ApplicationServers)
                    if (server.Name == serverName)
                        foreach (ApplicationInstance registered in server.Instances)
                            if (registered.Name == instance.Name)
                                registered.Components.RemoveAll(c => instance.Components.Exists(
                                    g => g.Guid == ((ApplicationComponent)c).Metadata.GeneratorInformation.Guid.ToString()));
        }

        // The destination system's side of a test connection: true when the destination exists
        // and accepts the "USER=... PASSWD=..." token.
        internal static bool Accepts(int destinationId, string securityToken)
        {
            List<string> accepted;
            return State != null && logins.TryGetValue(destinationId, out accepted) && accepted.Contains(securityToken);
        }

        static ServiceObjectModelServerInformation State
        {
            get
            {
                lock (gate)
                {
                    if (state == null)
                        state = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["RepositoryDataFile"]));
                    return state;
                }
            }
        }

        static ServiceObjectModelServerInformation Load(string path)
        {
            XElement root = XElement.Load(path);
            var info = new ServiceObjectModelServerInformation { Name = (string)root.Attribute("name") };
            accounts = new Dictionary<string, string>();
            foreach (XElement account in root.Elements("account"))
                accounts[(string)account.Attribute("name")] = (string)account.Attribute("password");

            var templates = new Dictionary<int, ComponentMetadata>();
            foreach (XElement t in root.Elements("template"))
            {
                var metadata = new ComponentMetadata { GeneratorInformation = Generator(t) };
                metadata.GeneratorInformation.Guid = new Guid((string)t.Attribute("guid"));
                foreach (XElement m in t.Elements("module"))
                {
                    var module = new ReflectedModule { GeneratorInformation = Generator(m) };
                    foreach (XElement f in m.Elements("method"))
                        module.ReflectedFunctions.Add(new ReflectedFunction { FriendlyName = (string)f.Attribute("name") });
                    foreach (XElement f in m.Elements("custom"))
                    {
                        if (module.CustomFunctions == null)
                            module.CustomFunctions = new List<CustomFunction>();
                        module.CustomFunctions.Add(new CustomFunction { FriendlyName = (string)f.Attribute("name") });
                    }
                    metadata.ReflectedModules.Add(module);
                }
                templates[(int)t.Attribute("id")] = metadata;
                info.ComponentTemplates.Add(new ComponentTemplate { SqlId = (int)t.Attribute("id"), Guid = (string)t.Attribute("guid"), Metadata = metadata });
            }

            foreach (XElement s in root.Elements("server"))
            {
                var server = new ApplicationServer { Name = (string)s.Attribute("name") };
                foreach (XElement i in s.Elements("instance"))
                {
                    var instance = new ApplicationInstance { Name = (string)i.Attribute("name") };
                    foreach (XElement c in i.Elements("component"))
                    {
                        var component = new ApplicationComponent
                        {
                            Id = (int)c.Attribute("id"),
                            CodebaseId = (int)c.Attribute("template"),
                            Metadata = templates[(int)c.Attribute("template")],
                            Description = (string)c.Attribute("description"),
                            DestinationId = (int)c.Attribute("destination")
                        };
                        foreach (XElement v in c.Elements("service"))
                            component.Services.Add(new ApplicationService
                            {
                                ModuleName = (string)v.Attribute("module"),
                                Description = (string)v.Attribute("description"),
                                DestinationId = (int)v.Attribute("destination"),
                                AccessEnabled = (bool)v.Attribute("enabled")
                            });
                        instance.Components.Add(component);
                    }
                    server.Instances.Add(instance);
                }
                info.ApplicationServers.Add(server);
            }

            logins = new Dictionary<int, List<string>>();
            foreach (XElement n in root.Elements("connector"))
            {
                var connector = new Connector();
                foreach (XElement c in n.Elements("class"))
                {
                    var systemclass = new Systemclass { Name = (string)c.Attribute("name") };
                    foreach (XElement d in c.Elements("destination"))
                    {
                        var destination = new Destination { SqlId = (int)d.Attribute("id"), Name = (string)d.Attribute("name") };
                        logins[destination.SqlId] = new List<string>();
                        foreach (XElement l in d.Elements("login"))
                            logins[destination.SqlId].Add(string.Format("USER={0} PASSWD={1}", (string)l.Attribute("user"), (string)l.Attribute("password")));
                        systemclass.Destinations.Add(destination);
                    }
                    connector.DestinationClasses.Add(systemclass);
                }
                info.Connectors.Add(connector);
            }
            return info;
        }

        static GeneratorInformation Generator(XElement element)
        {
            return new GeneratorInformation { Name = (string)element.Attribute("name") };
        }
    }
}

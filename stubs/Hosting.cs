/*
 * Stand-in for the service-object server's API and its host: the logger, the security provider's
 * host interfaces, and the function API whose test connection plays the destination system by
 * checking the security token against the logins of the sample data file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SourceCode.ServiceObjectModel.Core.Remoting.Interfaces;
using SourceCode.ServiceObjectModel.Server.Repository;

namespace SourceCode.Logging
{
    public class Logger
    {
        public void LogDebugMessage(string source, string message)
        {
            Console.Error.WriteLine("DEBUG " + source + ": " + message);
        }

        public void LogErrorMessage(string source, string message)
        {
            Console.Error.WriteLine("ERROR " + source + ": " + message);
        }
    }
}

namespace SourceCode.Hosting.Server.Interfaces
{
    public interface IServiceMarshalling
    {
        object GetHostedService(string serviceType);
    }

    public interface IServerMarshaling
    {
    }

    public interface IGroupCollection
    {
    }

    public interface IUserCollection
    {
    }

    public interface IGroup
    {
    }

    public interface IUser
    {
    }

    public interface IHostableSecurityProvider
    {
        void Init(IServiceMarshalling serviceMarshalling, IServerMarshaling serverMarshaling);
        void Init(string label, string authInit);
        void Unload();
        bool AuthenticateUser(string userName, string password, string extraData);
        string Login(string connectionString);
        IGroupCollection FindGroups(string userName, IDictionary<string, object> properties);
        IGroupCollection FindGroups(string userName, IDictionary<string, object> properties, string extraData);
        IUserCollection FindUsers(string groupName, IDictionary<string, object> properties);
        IUserCollection FindUsers(string groupName, IDictionary<string, object> properties, string extraData);
        string FormatItemName(string name);
        IGroup GetGroup(string name);
        IGroup GetGroup(string name, string extraData);
        IUser GetUser(string name);
        IUser GetUser(string name, string extraData);
        Dictionary<string, string> QueryGroupProperties();
        Dictionary<string, string> QueryUserProperties();
        ArrayList ResolveQueue(string data);
    }
}

namespace SourceCode.ServiceObjectModel.Core.Remoting.Interfaces
{
    public class RemotingConnection
    {
        public bool isLocalRunning;
        public int tmpDestinationId;
    }
}

namespace SourceCode.ServiceObjectModel.Server.Runtime.Generics
{
    public class ServiceItem
    {
        protected RemotingConnection connection;
        protected string securityToken;

        public void SetConnection(RemotingConnection connection, string securityToken)
        {
            this.connection = connection;
            this.securityToken = securityToken;
        }

        public void ReleaseConnection()
        {
            connection = null;
        }
    }

    public class ServiceObjectModelFunctionApi : ServiceItem
    {
        public bool TestConnection()
        {
            return connection != null && securityToken != "" && ServiceObjectModelComponentRepository.Accepts(connection.tmpDestinationId, securityToken);
        }
    }
}

/*
 * Checks a user's name and password by resolving a destination display name, passed in as extra
 * data, to its numeric ID across the component repository, then opening a local test connection to
 * that destination with a token built from the credentials. The test result becomes the answer,
 * and any failure along the way gives false. The server must call Init with its marshalling
 * services first so a logger is available. Every directory-style lookup returns an empty result,
 * so the user is known only through that test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SourceCode.Logging;
using SourceCode.ServiceObjectModel.Server.Repository.Information;
using SourceCode.ServiceObjectModel.Server.Runtime.Generics;
using SourceCode.ServiceObjectModel.Core.Remoting.Interfaces;
using SourceCode.Hosting.Server.Interfaces;
using SourceCode.ServiceObjectModel.Server.Repository;

namespace SourceCode.Security.Providers.ConnectProvider
{
    public class ConnectProvider: IHostableSecurityProvider
    {
        /// <summary>
        /// Set only by the two-argument Init and may still be null, so every log call checks it
        /// first.
        /// </summary>
        private Logger _logger;
        
        //To tell the Hostserver that we require authentication when configuring us
        public bool RequiresAuthentication()
        {
            return true;
        }
        #region IHostableSecurityProvider Members

        public void Init(IServiceMarshalling ServiceMarshalling, IServerMarshaling ServerMarshaling)
        {
            // The logger is fetched by the full name of its type, and an explicit cast is used, so
            // a hosted service of another type throws here.
            this._logger = (Logger)ServiceMarshalling.GetHostedService(typeof(Logger).ToString());
        }
        public void Unload()
        {
        }

        /// <summary>
        /// extraData carries the destination display name. The result is true only when the test
        /// connection succeeds; an empty name, a thrown exception or a failed test all give false.
        /// </summary>
        public bool AuthenticateUser(string userName, string password, string extraData)
        {
            bool userAuthenticationValid = false;
            if (_logger != null)
            {
                _logger.LogDebugMessage("ConnectProvider", "Authenticating against CALRELIO connect Destination : " + extraData);
            }
            try
            {
                // A null extraData throws here and lands in the catch below, which logs the
                // message and returns false.
                if (extraData.Length < 1)
                {
                    if (_logger != null)
                    {
                        _logger.LogDebugMessage(this.GetType().ToString() + ".AuthenticateUser", "Extra data not found");
                    }
                    userAuthenticationValid = false;
                }
                else
                {
                    userAuthenticationValid = CheckCredentials(extraData, userName, password);
                }
            }
            catch (Exception ex)
            {
                if (_logger != null)
                {
                    _logger.LogErrorMessage("ConnectProvider", ex.Message);
                }
                userAuthenticationValid = false;
            }
            return userAuthenticationValid;
        }
        /// <summary>
        /// Takes the destination ID directly and skips the name lookup. Any exception is swallowed
        /// without logging and reported as false.
        /// </summary>
        private bool CheckCredentials(int DestinationID, string UserName, string Password)
        {

            try
            {
                ServiceObjectModelFunctionApi SOMFunctionAPI = new ServiceObjectModelFunctionApi();
                RemotingConnection cnn = new RemotingConnection();
                cnn.isLocalRunning = true;
                cnn.tmpDestinationId = DestinationID;
                // With both values empty the token is empty; otherwise, for example, admin and
                // secret give "USER=admin PASSWD=secret". If only one is empty, its field stays
                // blank, as in "USER=admin PASSWD=".
                string securityToken = UserName == "" && Password == "" ? "" : string.Format("USER={0} PASSWD={1}", UserName, Password);

                SOMFunctionAPI.SetConnection(cnn, securityToken);

                return SOMFunctionAPI.TestConnection();
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// Scans the connectors, destination classes and destinations for the first matching name,
        /// takes its SqlId, then runs the same test connection as the ID overload.
        /// </summary>
        private bool CheckCredentials(string DestinationDisplayName, string UserName, string Password)
        {
            bool connected = false;
            ServiceObjectModelFunctionApi SOMFunctionAPI = null;
            try
            {
                // Stays 0 when no destination name matches, and the test connection is then made
                // with ID 0.
                int DestinationID = 0;
                ComponentCollection collConnectors = new ServiceObjectModelComponentRepository().GetComponentRepository(true, null, RepositoryLoadTypes.Destinations).Connectors;
                foreach (Connector sp in collConnectors)
                {
                    foreach (Systemclass dc in sp.DestinationClasses)
                    {
                        foreach (Destination d in dc.Destinations)
                        {
                            // Lower-casing both sides makes the match case-insensitive, so "Sales"
                            // matches "sales".
                            if (DestinationDisplayName.ToLower() == d.Name.ToLower())
                            {
                                DestinationID = d.SqlId;
                                goto DestinationFound;
                            }
                        }
                    }
                }
            DestinationFound:
                SOMFunctionAPI = new ServiceObjectModelFunctionApi();
                RemotingConnection cnn = new RemotingConnection();
                cnn.isLocalRunning = true;
                cnn.tmpDestinationId = DestinationID;
                string securityToken = UserName == "" && Password == "" ? "" : string.Format("USER={0} PASSWD={1}", UserName, Password);

                SOMFunctionAPI.SetConnection(cnn, securityToken);

                connected = SOMFunctionAPI.TestConnection();
            }
            catch (Exception ex)
            {
                if (_logger != null)
                {
                    _logger.LogErrorMessage("ConnectProvider", ex.Message);
                }
                connected = false;
            }
            finally
            {
                // A test connection that throws is released too.
                if (SOMFunctionAPI != null)
                {
                    ((ServiceItem)SOMFunctionAPI).ReleaseConnection();
                }
            }
            return connected;
        }

        /// <summary>
        /// The label and authInit settings are ignored; only the other Init sets up state.
        /// </summary>
        public void Init(string label, string authInit)
        {
        }
        #endregion
        #region IRoleProvider
        #region IAuthenticationProvider Members

        /// <summary>
        /// Returns an empty string whatever the connection string holds.
        /// </summary>
        public string Login(string connectionString)
        {
            return "";
        }



        /// <summary>
        /// Group and user lookups find nothing, because the provider keeps no directory of its own.
        /// </summary>
        public IGroupCollection FindGroups(string userName, IDictionary<string, object> properties)
        {
            return new ArrayList() as IGroupCollection;
        }

        public IGroupCollection FindGroups(string userName, IDictionary<string, object> properties, string extraData)
        {
            return new ArrayList() as IGroupCollection;
        }

        public IUserCollection FindUsers(string groupName, IDictionary<string, object> properties)
        {
            return new ArrayList() as IUserCollection;
        }

        public IUserCollection FindUsers(string groupName, IDictionary<string, object> properties, string extraData)
        {
            return new ArrayList() as IUserCollection;
        }

        /// <summary>
        /// Names are returned unchanged, with no domain or label added.
        /// </summary>
        public string FormatItemName(string name)
        {
            return name;
        }

        /// <summary>
        /// Both GetGroup overloads and both GetUser overloads return null for any name.
        /// </summary>
        public IGroup GetGroup(string name)
        {
            return null;
        }

        public IGroup GetGroup(string name, string extraData)
        {
            return null;
        }

        public IUser GetUser(string name)
        {
            return null;
        }

        public IUser GetUser(string name, string extraData)
        {
            return null;
        }

        /// <summary>
        /// Each call builds a new empty dictionary, so callers see no queryable properties.
        /// </summary>
        public Dictionary<string, string> QueryGroupProperties()
        {
            return new Dictionary<string, string>();
        }

        public Dictionary<string, string> QueryUserProperties()
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns a new empty list whatever data names, so no queue members are resolved.
        /// </summary>
        public ArrayList ResolveQueue(string data)
        {
            return new ArrayList();
        }
        #endregion
        #endregion
    }
}

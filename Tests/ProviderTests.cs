/*
 * Tests the ConnectProvider security provider through the same steps that HostExample's Host
 * takes. Every test gets a provider initialised with a new Host, whose GetHostedService hands out
 * the logger. Authentication is checked against the sample's destinations and logins. The error
 * stream is captured to read what the provider logs, and the directory methods are checked for
 * their empty or pass-through answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HostExample;
using SourceCode.Hosting.Server.Interfaces;
using SourceCode.Security.Providers.ConnectProvider;
using Xunit;

namespace Tests
{
    // The provider as the host joins it: Init with the host's services, then the host's calls.
    public class ProviderTests
    {
        /// <summary>
        /// The Host serves as the service marshalling, and no server marshalling is given. Each
        /// test calls the provider only after this Init.
        /// </summary>
        static IHostableSecurityProvider Hosted()
        {
            IHostableSecurityProvider provider = new ConnectProvider();
            provider.Init(new Host(), null);
            return provider;
        }

        [Fact]
        public void The_right_password_for_a_destination_named_in_another_case_gives_true()
        {
            // The destination name is given as qUALITY, while the other tests use Quality, so this
            // success shows the provider matches destination names without regard to case.
            Assert.True(Hosted().AuthenticateUser("tester", "test-pass", "qUALITY"));
        }

        [Fact]
        public void A_wrong_password_or_a_login_of_another_destination_gives_false()
        {
            Assert.False(Hosted().AuthenticateUser("tester", "wrong", "Quality"));
            // The second call uses a login that belongs to another destination. The third call
            // names a destination that does not exist.
            Assert.False(Hosted().AuthenticateUser("sapuser", "sap-pass", "Quality"));
            Assert.False(Hosted().AuthenticateUser("tester", "test-pass", "Nowhere"));
        }

        [Fact]
        public void An_empty_or_missing_destination_gives_false_with_a_logged_message()
        {
            // The provider logs through the stub Logger, which writes to the standard error
            // stream, so redirecting Console.Error lets the test read the messages. The finally
            // block puts the real stream back even when an assertion fails.
            TextWriter error = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            try
            {
                Assert.False(Hosted().AuthenticateUser("tester", "test-pass", ""));
                Assert.Contains("Extra data not found", log.ToString());
                // A null destination must also give false. The check only looks for an ERROR line
                // from the provider, whatever its text.
                Assert.False(Hosted().AuthenticateUser("tester", "test-pass", null));
                Assert.Contains("ERROR ConnectProvider", log.ToString());
            }
            finally
            {
                Console.SetError(error);
            }
        }

        [Fact]
        public void Directory_look_ups_answer_nothing_or_the_name_unchanged()
        {
            IHostableSecurityProvider provider = Hosted();
            var properties = new Dictionary<string, object>();
            Assert.Null(provider.FindGroups("tester", properties));
            Assert.Null(provider.FindGroups("tester", properties, "Quality"));
            Assert.Null(provider.FindUsers("group", properties));
            Assert.Null(provider.FindUsers("group", properties, "Quality"));
            Assert.Null(provider.GetGroup("group"));
            Assert.Null(provider.GetGroup("group", "Quality"));
            Assert.Null(provider.GetUser("tester"));
            Assert.Null(provider.GetUser("tester", "Quality"));
            Assert.Empty(provider.QueryGroupProperties());
            Assert.Empty(provider.QueryUserProperties());
            Assert.Empty(provider.ResolveQueue("queue"));
            Assert.Equal("", provider.Login("connection"));
            Assert.Equal("tester", provider.FormatItemName("tester"));
        }
    }
}

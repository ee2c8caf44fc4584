/*
 * Drives the admin site's main page against the class's own Site: a failed login, signing in
 * through the login link, signing out, and the stop-all link with and without a signed-in session.
 * Each test makes its own Browser, so each has its own cookie and session. SignIn returns the page
 * the server sends after the login postback, which the tests use as the main page. EnabledServices
 * reads the Information page's counter in that Browser's session.
 */
using Xunit;

namespace Tests
{
    public class MainPageTests : IClassFixture<Site>
    {
        readonly Site site;

        public MainPageTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// Posts the login page back with LinkButton1 as the event target rather than the image
        /// button, reusing the hidden fields of the page it has just fetched.
        /// </summary>
        static string SignIn(Browser browser)
        {
            return browser.Post("", browser.Get(""), "tbUsername", "admin", "tbPassword", "secret", "__EVENTTARGET", "LinkButton1");
        }

        static string EnabledServices(Browser browser)
        {
            return Browser.Text(browser.Get("Controls/Information.aspx"), "lblModules");
        }

        [Fact]
        public void A_wrong_password_shows_the_error_and_no_main_content()
        {
            var browser = new Browser(site);
            // The image button is submitted the way a browser does, with click coordinates,
            // instead of through __EVENTTARGET.
            string page = browser.Post("", browser.Get(""), "tbUsername", "admin", "tbPassword", "wrong", "ImageButton1.x", "3", "ImageButton1.y", "3");
            Assert.Contains("id=\"lblError\"", page);
            Assert.DoesNotContain("id=\"tblMainContent\"", page);
        }

        [Fact]
        public void Signing_in_shows_the_main_content_with_its_frames()
        {
            string page = SignIn(new Browser(site));
            Assert.DoesNotContain("id=\"tblLoginPanel\"", page);
            Assert.DoesNotContain("id=\"lblError\"", page);
            foreach (string frame in new[] { "Controls/Information.aspx", "Controls/ComponentRepository.aspx", "Controls/RunningComponents.aspx", "monitoring/CPU.aspx" })
                Assert.Contains("src=\"" + frame + "\"", page);
            Assert.Contains("name=\"iframeDetails\" src=\"Controls/Empty.aspx\"", page);
        }

        [Fact]
        public void Signing_out_shows_the_login_again()
        {
            var browser = new Browser(site);
            string page = browser.Post("", SignIn(browser), "__EVENTTARGET", "lbExit");
            Assert.Contains("id=\"tblLoginPanel\"", page);
            Assert.DoesNotContain("id=\"tblMainContent\"", page);
            // A new Get in the same session still shows the login, so signing out ends the
            // session's sign-in and not just the one response.
            Assert.Contains("id=\"tblLoginPanel\"", browser.Get(""));
        }

        [Fact]
        public void Stop_all_turns_off_every_service_and_does_nothing_without_a_signed_in_session()
        {
            var admin = new Browser(site);
            string main = SignIn(admin);
            var stranger = new Browser(site);
            // The stranger posts the admin's page with all its hidden fields, but its own session
            // has no sign-in. The count staying at 4, the sample's number of enabled services,
            // shows the click was ignored.
            stranger.Post("", main, "__EVENTTARGET", "lbStopAll");
            Assert.Equal("4", EnabledServices(stranger));

            admin.Post("", main, "__EVENTTARGET", "lbStopAll");
            // Only the signed-in session turns every service off. Other classes that count enabled
            // services are not affected, because IClassFixture gives each test class its own Site
            // and so its own server.
            Assert.Equal("0", EnabledServices(admin));
        }
    }
}

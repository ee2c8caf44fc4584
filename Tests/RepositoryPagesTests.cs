/*
 * Exercises the admin site's repository pages against the sample data. These are the component
 * tree, template usage, the component and module detail pages with their save, start/stop and
 * delete actions, and the information and running-components summaries. All tests use one Browser
 * on the class's own Site, so they share one in-memory repository and, through its cookie, one
 * session. Pages are read by matching strings and regular expressions instead of parsing the HTML.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Each changing test takes a component of the sample that no other test reads, or puts the
    // state back, so that the tests share one site in any order.
    public class RepositoryPagesTests : IClassFixture<Site>
    {
        /// <summary>
        /// In Component, {0} is the component id and {1} the instance. In Module, {1} is the module
        /// name and {2} the instance. Both always name server APPSRV1.
        /// </summary>
        const string Component = "Controls/InstanceComponentDetails.aspx?id={0}&server=APPSRV1&app={1}";
        const string Module = "Controls/InstanceModuleDetails.aspx?id={0}&module={1}&server=APPSRV1&app={2}";
        readonly Browser browser;

        public RepositoryPagesTests(Site site)
        {
            browser = new Browser(site);
        }

        /// <summary>
        /// Returns the value of the first option rendered as selected. When no option is selected
        /// the match fails and the group's Value is an empty string.
        /// </summary>
        static string Selected(string page)
        {
            return Regex.Match(page, "<option selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value;
        }

        string EnabledServices()
        {
            return Browser.Text(browser.Get("Controls/Information.aspx"), "lblModules");
        }

        // Clicks ibRunningComponents twice: the icon and the count change, then come back to the sample's.
        void SwitchTwice(string url, string icon, string switchedIcon, string switchedCount)
        {
            string page = browser.Get(url);
            Assert.Contains(icon, page);
            // The image button is posted with click coordinates. The second post uses the page
            // returned by the first, so its hidden fields carry the switched state.
            page = browser.Post(url, page, "ibRunningComponents.x", "2", "ibRunningComponents.y", "2");
            Assert.Contains(switchedIcon, page);
            Assert.Equal(switchedCount, EnabledServices());
            page = browser.Post(url, page, "ibRunningComponents.x", "2", "ibRunningComponents.y", "2");
            Assert.Contains(icon, page);
            // Four is the sample's count of enabled services, so the test leaves the shared site
            // as it found it.
            Assert.Equal("4", EnabledServices());
        }

        [Fact]
        public void The_tree_shows_templates_with_modules_and_methods_and_the_servers_parts_with_their_links()
        {
            // Query strings in the tree's links are HTML-encoded in the markup, which is why the
            // expected links contain &amp;. The list covers the server, the templates, their
            // modules and methods, and the application server, its instances and the links that
            // open in the details frame.
            string page = browser.Get("Controls/ComponentRepository.aspx");
            foreach (string text in new[] { ">SOSERVER01<", ">Service Object Repository<", ">CustomerService<", ">ReportService<",
                ">GetCustomer<", ">MergeCustomers<", ">Application Server<", ">APPSRV1<", ">Sales<", ">Backoffice<",
                "href=\"ComponentDetails.aspx?id=e8a07b19-3c5d-4e2f-a6b4-90d1c2f3e4a5\" target=\"iframeDetails\"",
                "href=\"InstanceComponentDetails.aspx?id=4&amp;server=APPSRV1&amp;app=Backoffice\" target=\"iframeDetails\"",
                "href=\"InstanceModuleDetails.aspx?id=2&amp;module=Invoices&amp;server=APPSRV1&amp;app=Sales\" target=\"iframeDetails\"" })
                Assert.Contains(text, page);
            // Every module of the templates but Invoices, which has no methods, gets a Methods node.
            Assert.Equal(4, Regex.Matches(page, ">Methods<").Count);
        }

        [Fact]
        public void Template_usage_lists_the_servers_and_instances_or_no_dependencies()
        {
            // Three ids are checked: one template used by both instances, one used by none, and an
            // id that no template has. The last two both give the No dependencies text.
            string used = browser.Get("Controls/ComponentDetails.aspx?id=b2d94e07-5a63-4f1e-8d2c-7c0a1e6b4f58");
            foreach (string text in new[] { ">Used by Applications<", ">APPSRV1<", ">Sales<", ">Backoffice<" })
                Assert.Contains(text, used);
            string unused = browser.Get("Controls/ComponentDetails.aspx?id=e8a07b19-3c5d-4e2f-a6b4-90d1c2f3e4a5");
            Assert.Contains(">No dependencies<", unused);
            Assert.DoesNotContain(">APPSRV1<", unused);
            Assert.Contains(">No dependencies<", browser.Get("Controls/ComponentDetails.aspx?id=00000000-0000-0000-0000-000000000000"));
        }

        [Fact]
        public void Component_details_show_name_description_destination_and_state()
        {
            string page = browser.Get(string.Format(Component, 2, "Sales"));
            Assert.Equal("OrderService", Browser.Text(page, "lblName"));
            Assert.Contains("value=\"Orders of the shop\" name=\"tbDescription\"", page);
            Assert.Equal("Quality", Browser.Text(page, "lblSystem"));
            Assert.Equal("2", Selected(page));
            Assert.Contains("component_notall.gif", page);
            // An id that the instance does not have sends the browser on to the empty page. Url
            // holds the final address because HttpWebRequest follows redirects by default.
            browser.Get(string.Format(Component, 99, "Sales"));
            Assert.EndsWith("/Controls/Empty.aspx", browser.Url.AbsoluteUri);
        }

        [Fact]
        public void Saving_a_component_changes_its_description_and_destination()
        {
            string url = string.Format(Component, 4, "Backoffice");
            // The new description and destination id are posted together with the lbSave event.
            // The answer must show destination 3 selected and its name, Mailserver.
            string page = browser.Post(url, browser.Get(url), "__EVENTTARGET", "lbSave", "tbDescription", "Booked orders", "ddDestinations", "3");
            Assert.Contains("value=\"Booked orders\" name=\"tbDescription\"", page);
            Assert.Equal("Mailserver", Browser.Text(page, "lblSystem"));
            Assert.Equal("3", Selected(page));
        }

        [Fact]
        public void Start_and_stop_of_a_component_switch_all_its_modules()
        {
            // The first click lowers the enabled count from 4 to 2, so both of this component's
            // modules were on and go off together. The second click turns them back on.
            SwitchTwice(string.Format(Component, 1, "Sales"), "component_stop.gif", "component_run.gif", "2");
        }

        [Fact]
        public void Deleting_a_component_removes_it_and_shows_the_empty_page()
        {
            // Deletes component 3 of Backoffice. Component 4 of the same instance, which the save
            // test changes, must still be in the tree.
            string url = string.Format(Component, 3, "Backoffice");
            browser.Post(url, browser.Get(url), "__EVENTTARGET", "lbDelete");
            Assert.EndsWith("/Controls/Empty.aspx", browser.Url.AbsoluteUri);
            string tree = browser.Get("Controls/ComponentRepository.aspx");
            Assert.DoesNotContain("InstanceComponentDetails.aspx?id=3&amp;", tree);
            Assert.Contains("InstanceComponentDetails.aspx?id=4&amp;", tree);
        }

        [Fact]
        public void Module_details_show_name_description_destination_and_state()
        {
            string page = browser.Get(string.Format(Module, 2, "Orders", "Sales"));
            Assert.Equal("Orders", Browser.Text(page, "lblName"));
            Assert.Contains("value=\"Order entry\" name=\"tbDescription\"", page);
            Assert.Equal("Quality", Browser.Text(page, "lblSystem"));
            Assert.Equal("2", Selected(page));
            Assert.Contains("component_stop.gif", page);
            // Component 5 of the sample has no destination set.
            page = browser.Get(string.Format(Module, 5, "Orders", "Backoffice"));
            Assert.Equal("Orders", Browser.Text(page, "lblName"));
            // With no destination set, the system label is empty and no option is selected, which
            // Selected reports as an empty string.
            Assert.Equal("", Browser.Text(page, "lblSystem"));
            Assert.Equal("", Selected(page));
        }

        [Fact]
        public void Saving_a_module_changes_its_description_and_destination()
        {
            string url = string.Format(Module, 1, "Addresses", "Sales");
            string page = browser.Post(url, browser.Get(url), "__EVENTTARGET", "lbSave", "tbDescription", "Postal addresses", "ddDestinations", "2");
            Assert.Contains("value=\"Postal addresses\" name=\"tbDescription\"", page);
            Assert.Equal("Quality", Browser.Text(page, "lblSystem"));
            Assert.Equal("2", Selected(page));
        }

        [Fact]
        public void Start_and_stop_of_a_module_switch_it()
        {
            // Invoices starts with the run icon. The first click raises the count from 4 to 5, and
            // the second click brings it back to 4.
            SwitchTwice(string.Format(Module, 2, "Invoices", "Sales"), "component_run.gif", "component_stop.gif", "5");
        }

        [Fact]
        public void Information_counts_servers_instances_enabled_services_and_destinations()
        {
            // The four figures come from the sample: one application server, two instances, four
            // enabled services and three destinations.
            string page = browser.Get("Controls/Information.aspx");
            Assert.Equal("1", Browser.Text(page, "lblAppServer"));
            Assert.Equal("2", Browser.Text(page, "lblAppInstances"));
            Assert.Equal("4", Browser.Text(page, "lblModules"));
            Assert.Equal("3", Browser.Text(page, "lblBackend"));
        }

        [Fact]
        public void Running_components_lists_each_component_with_its_modules()
        {
            string page = browser.Get("Controls/RunningComponents.aspx");
            // Whitespace is collapsed first because the pattern's dot does not match line breaks.
            // The order checks each component followed by its modules, with OrderService once for
            // each of the two instances.
            Assert.Matches("CustomerService<.*Customers<.*Addresses<.*OrderService<.*Orders<.*Invoices<.*OrderService<.*Orders<.*Invoices<",
                Regex.Replace(page, "\\s+", " "));
        }

        [Fact]
        public void The_empty_details_page_opens()
        {
            Assert.Contains("id=\"Form1\"", browser.Get("Controls/Empty.aspx"));
        }

        [Fact]
        public void The_module_details_page_opens()
        {
            // Module_Details.aspx is at the site root, unlike the detail pages under Controls.
            Assert.Contains("id=\"Form1\"", browser.Get("Module_Details.aspx"));
        }
    }
}

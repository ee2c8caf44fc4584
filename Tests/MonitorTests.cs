/*
 * Checks that the monitor charts come back as JPEG data and that the monitor page's drop-down
 * changes which chart it embeds. It also checks that several charts asked for at the same moment
 * on a newly started site all answer with images. AssertJpeg is shared by both classes and reads
 * the raw bytes that the Browser keeps of its last response.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class MonitorTests : IClassFixture<Site>
    {
        readonly Browser browser;

        public MonitorTests(Site site)
        {
            browser = new Browser(site);
        }

        /// <summary>
        /// JPEG data starts with the bytes FF D8. The length check rules out a near-empty body that
        /// happens to begin the same way.
        /// </summary>
        internal static void AssertJpeg(Browser browser)
        {
            Assert.True(browser.Body.Length > 100);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { browser.Body[0], browser.Body[1] });
        }

        [Fact]
        public void The_cpu_chart_answers_with_an_image_each_time()
        {
            // The request with the reset query goes first and a plain request follows, so both
            // forms of the chart URL are checked in the same session.
            browser.Get("monitoring/CPUImage.aspx?reset=true");
            AssertJpeg(browser);
            browser.Get("monitoring/CPUImage.aspx");
            AssertJpeg(browser);
        }

        [Fact]
        public void Switching_the_monitor_to_memory_shows_the_memory_chart()
        {
            string page = browser.Get("monitoring/CPU.aspx");
            Assert.Contains("src=\"CPUImage.aspx\"", page);
            // The drop-down's change is sent as its own postback with value 1. The assertions show
            // that this value selects the memory chart.
            page = browser.Post("monitoring/CPU.aspx", page, "__EVENTTARGET", "ddSelect", "ddSelect", "1");
            Assert.Contains("src=\"MemoryImage.aspx\"", page);
            // The page's script also reloads the memory image with a t query, and no reference to
            // the CPU chart may remain anywhere in the page.
            Assert.Contains("'MemoryImage.aspx?t='", page);
            Assert.DoesNotContain("CPUImage.aspx", page);
            browser.Get("monitoring/MemoryImage.aspx");
            AssertJpeg(browser);
        }
    }

    // On a site of its own, so that its charts are the first that the site draws.
    public class MonitorAtStartTests : IClassFixture<Site>
    {
        readonly Site site;

        public MonitorAtStartTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public async Task Charts_asked_for_at_once_all_answer_with_an_image()
        {
            // Raises the client's limit on simultaneous connections to one host, so that all eight
            // requests can be open at the same time instead of queuing behind each other.
            ServicePointManager.DefaultConnectionLimit = 8;
            var requests = new List<Task>();
            // Four viewers for each of the two charts gives 4 × 2 = 8 requests, each from a
            // Browser with its own session.
            for (int i = 0; i < 4; i++)
                foreach (string chart in new[] { "CPUImage", "MemoryImage" })
                {
                    var viewer = new Browser(site);
                    requests.Add(Task.Run(() =>
                    {
                        viewer.Get("monitoring/" + chart + ".aspx");
                        MonitorTests.AssertJpeg(viewer);
                    }));
                }
            await Task.WhenAll(requests);
        }
    }
}

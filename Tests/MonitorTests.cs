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

        void AssertJpeg()
        {
            Assert.True(browser.Body.Length > 100);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { browser.Body[0], browser.Body[1] });
        }

        [Fact]
        public void The_cpu_chart_answers_with_an_image_each_time()
        {
            browser.Get("monitoring/CPUImage.aspx?reset=true");
            AssertJpeg();
            browser.Get("monitoring/CPUImage.aspx");
            AssertJpeg();
        }

        [Fact]
        public void Switching_the_monitor_to_memory_shows_the_memory_chart()
        {
            string page = browser.Get("monitoring/CPU.aspx");
            Assert.Contains("src=\"CPUImage.aspx\"", page);
            page = browser.Post("monitoring/CPU.aspx", page, "__EVENTTARGET", "ddSelect", "ddSelect", "1");
            Assert.Contains("src=\"MemoryImage.aspx\"", page);
            Assert.Contains("'MemoryImage.aspx?t='", page);
            Assert.DoesNotContain("CPUImage.aspx", page);
            browser.Get("monitoring/MemoryImage.aspx");
            AssertJpeg();
        }
    }
}

/*
 * Opens the add_cp_data form that Main shows when given no arguments, and checks it becomes
 * visible with caption add_cp_data.
 */
using Xunit;

namespace CRMSystem.Tests
{
    public class WindowTests
    {
        [Fact]
        public void ProductDataWindowOpens()
        {
            using (var window = new add_cp_data())
            {
                window.Show();
                Assert.True(window.Visible);
                Assert.Equal("add_cp_data", window.Text);
            }
        }
    }
}

/*
 * Checks that ShowConfirm answers true only when Yes is pressed, whatever default it is given.
 */
using BririLor;
using Xunit;

namespace SnapView.Tests
{
    public class MessageTests
    {
        [Fact]
        public void ShowConfirmIsTrueOnlyForYes()
        {
            AppSettings settings = new AppSettings();
            bool answer = false;
            string[] seen = Ui.Answer("Yes", () => answer = settings.ShowConfirm("Caption", "Go on?", false));
            Assert.True(answer);
            // Ui.Answer returns the box's title and label text, so this pins the caption and
            // message order.
            Assert.Equal(new[] { "Caption", "Go on?" }, seen);
            Ui.Answer("No", () => answer = settings.ShowConfirm("Caption", "Go on?", true));
            Assert.False(answer);
        }
    }
}

/*
 * Checks MsgBox queueing and answering. Boxes shown in separate frames are answered one after
 * another, and the button labels come from the button array. Several Show calls in the same frame
 * collapse into one view. Each test resets the MsgBox singleton and loads the shipped assets from
 * Dir first, so boxes left by earlier tests do not carry over. Clicks go through UICamera.Click on
 * paths under MsgBox(Clone)/RootTween, and each callback writes into a list for the assertions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The message boxes on the NGUI stand-in: a box clicked, and the boxes shown in one frame.
    /// </summary>
    public class EngineTests : WindowTest
    {
        [Fact]
        public void MessageBoxButtonAnswersTheBoxOnTopAndShowsTheNext()
        {
            // The reset drops any boxes queued by earlier tests.
            ResetSingleton<MsgBox>();
            Shipped.Load(Dir);
            var answers = new List<string>();
            MsgBox.Show("Mail", "Delete 3 mails?", new[] { "Yes", "No" }, e => answers.Add("delete " + e));
            // Five frames let the first box appear before the second Show, so the second waits
            // behind it instead of joining it.
            Player.RunFrames(5);
            MsgBox.Show("Mail", "Saved", new[] { "Fine" }, e => answers.Add("saved " + e));
            var root = "MsgBox(Clone)/RootTween/";
            Assert.Equal(("Mail", "Delete 3 mails?", "Yes", "No"), (Find<UILabel>(root + "Title").text, Find<UILabel>(root + "Message").text,
                Find<UILabel>(root + "#MsgOk_UIButton/Label").text, Find<UILabel>(root + "#MsgCancel_UIButton/Label").text));

            // Cancel answers the delete box with CANCEL_CLICK. The saved box then takes its place
            // and, having one button, hides its cancel button.
            UICamera.Click(Find<Transform>(root + "#MsgCancel_UIButton").gameObject);
            Assert.Equal(new[] { "delete CANCEL_CLICK" }, answers);
            Assert.Equal(("Saved", "Fine", false), (Find<UILabel>(root + "Message").text, Find<UILabel>(root + "#MsgOk_UIButton/Label").text,
                Find<Transform>(root + "#MsgCancel_UIButton").gameObject.activeSelf));

            UICamera.Click(Find<Transform>(root + "#MsgOk_UIButton").gameObject);
            Assert.Equal(new[] { "delete CANCEL_CLICK", "saved OK_CLICK" }, answers);
            // Once the last box is answered, the view is destroyed.
            Assert.Null(GameObject.Find("MsgBox(Clone)"));
        }

        [Fact]
        public void MessagesShownInOneFrameShareOneBoxAndRepeatsMerge()
        {
            ResetSingleton<MsgBox>();
            Shipped.Load(Dir);
            var answers = new List<string>();
            // Three Shows in one frame: the two identical Lost messages merge, so one OK runs both
            // callbacks a and b. A null callback is accepted.
            MsgBox.Show("Net", "Lost", new[] { "OK" }, e => answers.Add("a"));
            MsgBox.Show("Net", "Lost", new[] { "OK" }, e => answers.Add("b"));
            MsgBox.Show("Net", "Retry?", new[] { "OK" }, null);
            Player.RunFrames(5);
            Assert.Single(Object.FindObjectsOfType<AbstractView>(), v => v.name == "MsgBox(Clone)");
            var root = "MsgBox(Clone)/RootTween/";
            // Clicking the title answers nothing.
            UICamera.Click(Find<Transform>(root + "Title").gameObject);
            Assert.Empty(answers);
            UICamera.Click(Find<Transform>(root + "#MsgOk_UIButton").gameObject);
            Assert.Equal(new[] { "a", "b" }, answers);
            // After OK the different Retry? message is shown next in the same box.
            Assert.Equal("Retry?", Find<UILabel>(root + "Message").text);
        }
    }
}

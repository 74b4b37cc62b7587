/*
 * Drives the tab header and tab host controls through a shown form, pumping messages so their
 * timers and events run as they would in an application. Each header test waits until the header's
 * slide has ended, which it detects by the host's static mark becoming the header id followed by
 * "x". The host tests add two tabs, wait for both pages, then click headers or close boxes and
 * check which pages stay and which comes first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AldeNo;
using Xunit;

// Both controls share static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TabTests
{
    /// <summary>
    /// Showing the form creates the window handles that the controls need. Disposing the returned
    /// form also disposes the control added to it.
    /// </summary>
    static Form Shown(Control control)
    {
        Form form = new Form();
        form.Controls.Add(control);
        form.Show();
        return form;
    }

    // A Windows Forms timer ticks only while messages are pumped on the thread that made it.
    static void PumpUntil(Func<bool> done)
    {
        // The loop ends at the deadline even if the condition never becomes true, so a stuck
        // control fails the assertions that follow rather than hanging the run.
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(5);
        }
    }

    static void Click(Control control)
    {
        // OnClick is protected, so it is called by reflection to raise Click without real mouse
        // input.
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(control, new object[] { EventArgs.Empty });
    }

    [Fact]
    public void HeaderSlidesOutAndBackThenMarksItsId()
    {
        // The mark is static and may hold a value from an earlier test, so it is cleared before
        // waiting on it.
        TabWebBrowserControlT._itemsId = string.Empty;
        TabToolBar tab = new TabToolBar("hello", 10, 6, 2);
        using (Shown(tab))
        {
            PumpUntil(() => TabWebBrowserControlT._itemsId == "2x");
            Assert.Equal("2x", TabWebBrowserControlT._itemsId);
            // After sliding, the header sits at an x that depends on the id passed in: with id 2
            // it is 2 times its width plus 8.
            Assert.Equal(new Point(2 * tab.Width + 8, 0), tab.Location);
            Assert.Equal("hello", tab.Controls["tabContent"].Text);
        }
    }

    [Fact]
    public void HeaderClickReachesEachSubscriberUntilRemoved()
    {
        List<string> first = new List<string>(), second = new List<string>();
        TabToolBar.AddTabItemsIndexHandler a = id => first.Add(id), b = id => second.Add(id);
        // Both events are static, so every handler added here must be removed before the test
        // ends.
        TabToolBar.EventArgsIndex += a;
        TabToolBar.EventArgsIndex += b;
        TabToolBar tab = new TabToolBar("t", 10, 6, 4);
        using (Shown(tab))
        {
            // Lets the slide end here, so its shared mark cannot land in a later test.
            PumpUntil(() => TabWebBrowserControlT._itemsId == "4x");
            Click(tab);
            TabToolBar.EventArgsIndex -= a;
            Click(tab);
            TabToolBar.EventArgsIndex -= b;
        }
        // Handler a is removed after the first click, so it sees one id, while b sees both clicks.
        Assert.Equal(new[] { "4" }, first);
        Assert.Equal(new[] { "4", "4" }, second);
    }

    [Fact]
    public void CloseBoxDisposesHeaderAndReportsItsId()
    {
        List<string> closed = new List<string>();
        TabToolBar.AddTabItemsIndexHandler a = id => closed.Add(id);
        TabToolBar.EventArgsClose += a;
        TabToolBar tab = new TabToolBar("t", 10, 6, 5);
        using (Shown(tab))
        {
            // Lets the slide end here, so its shared mark cannot land in a later test.
            PumpUntil(() => TabWebBrowserControlT._itemsId == "5x");
            Click(tab.Controls["panelClose"]);
            TabToolBar.EventArgsClose -= a;
        }
        Assert.True(tab.IsDisposed);
        Assert.Equal(new[] { "5" }, closed);
    }

    // Returns the host's content panel once both pages of two tabs added in one go are there.
    static Control HostWithTwoPages(out Form form, out TabWebBrowserControlT host)
    {
        host = new TabWebBrowserControlT();
        form = Shown(host);
        // Pages appear some time after the calls return, so the helper pumps messages until both
        // are present.
        host.AddTabItems("a", "about:blank");
        host.AddTabItems("b", "about:blank");
        Control web = host.Controls["webDisplay"];
        PumpUntil(() => web.Controls.Count == 2);
        return web;
    }

    [Fact]
    public void AddedTabsGetHeadersAndPages()
    {
        Form form;
        TabWebBrowserControlT host;
        Control web = HostWithTwoPages(out form, out host);
        using (form)
        {
            Assert.Equal(2, host.Controls["tabToolBar"].Controls.Count);
            Assert.Equal(2, web.Controls.Count);
            Assert.All(web.Controls.Cast<Control>(), page => Assert.IsType<WebBrowser>(page));
        }
    }

    [Fact]
    public void HeaderClickBringsItsPageToFront()
    {
        Form form;
        TabWebBrowserControlT host;
        Control web = HostWithTwoPages(out form, out host);
        using (form)
        {
            // Index 0 of a control collection is the front of the z-order, so page "0" starts on
            // top.
            Assert.Equal("0", web.Controls[0].Name);
            Click(host.Controls["tabToolBar"].Controls[1]);
            Assert.Equal("1", web.Controls[0].Name);
        }
    }

    [Fact]
    public void CloseRemovesJustItsPage()
    {
        Form form;
        TabWebBrowserControlT host;
        Control web = HostWithTwoPages(out form, out host);
        using (form)
        {
            // Closing the first header removes only page "0" and that header, which leaves page
            // "1".
            Click(host.Controls["tabToolBar"].Controls[0].Controls["panelClose"]);
            Assert.Single(web.Controls);
            Assert.Equal("1", web.Controls[0].Name);
            Assert.Single(host.Controls["tabToolBar"].Controls);
        }
    }
}

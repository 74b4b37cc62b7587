/*
 * Combines a strip of tab headers with a panel of WebBrowser pages, pairing each page with its
 * header by name, the header's index as a string. AddTabItems adds a header and starts a
 * background thread that waits for the shared "<index>x" signal, then builds the missing pages on
 * the UI thread. Header clicks bring the matching page to the front, and close clicks dispose it,
 * through handlers attached to TabToolBar's static events.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace AldeNo
{
    public class TabWebBrowserControlT : UserControl
    {
        #region 变量参数容器
        #region 线程处理HTML加载
        private System.Threading.Thread tdWait;
        #endregion
        /// <summary>
        /// Written by a header when its slide ends and polled by the waiting threads; being static,
        /// it is shared by every host.
        /// </summary>
        public static string _itemsId = string.Empty;
        #region 委托
        /// <summary>
        /// 委托
        /// </summary>
        public delegate void AddWebItemsHandler();
        #endregion
        /// <summary>
        /// 组件
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// 容器
        /// </summary>
        System.Windows.Forms.Panel tabToolBar;
        /// <summary>
        /// 浏览容器
        /// </summary>
        private System.Windows.Forms.Panel webDisplay;
        #region 控件添加管理
        /// <summary>
        /// 最高索引
        /// </summary>
        int itemsId = -1;
        #endregion
        /// <summary>
        /// Holds headers in creation order; since itemsId starts at -1 and the first header gets 0,
        /// a header's position here equals its index and its page's name.
        /// </summary>
        List<TabToolBar> listTab = new List<TabToolBar>();
        #endregion


        #region 组件水平布局设计器支持方法 -  不要使用代码编辑器修改此方法的内容
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.tabToolBar = new System.Windows.Forms.Panel();
            this.webDisplay = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // tabToolBar
            // 
            this.tabToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabToolBar.Location = new System.Drawing.Point(0, 0);
            this.tabToolBar.Name = "tabToolBar";
            this.tabToolBar.Size = new System.Drawing.Size(457, 36);
            this.tabToolBar.TabIndex = 1;
            // 
            // webDisplay
            // 
            this.webDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.webDisplay.Location = new System.Drawing.Point(0, 34);
            this.webDisplay.Name = "webDisplay";
            this.webDisplay.Size = new System.Drawing.Size(456, 277);
            this.webDisplay.TabIndex = 2;
            // 
            // TabWebBrowserControlT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webDisplay);
            this.Controls.Add(this.tabToolBar);
            this.Name = "TabWebBrowserControlT";
            this.Size = new System.Drawing.Size(457, 312);
            this.ResumeLayout(false);

        }
        #endregion
        public TabWebBrowserControlT()
        {
            InitializeComponent();
            TabToolBar.AddTabItemsIndexHandler index = delegate (string id)
            {
                // Find with false searches only the direct children of webDisplay by Name; because
                // the events are static, this also runs for headers of other hosts.
                foreach (Control page in webDisplay.Controls.Find(id, false))
                    page.BringToFront();
            };
            TabToolBar.AddTabItemsIndexHandler close = delegate (string id)
            {
                foreach (Control page in webDisplay.Controls.Find(id, false))
                    page.Dispose();
            };
            TabToolBar.EventArgsIndex += index;
            TabToolBar.EventArgsClose += close;
            // Detaching on dispose stops the static events from holding this control and calling
            // its handlers after it is gone.
            this.Disposed += delegate (object sender, System.EventArgs e)
            {
                TabToolBar.EventArgsIndex -= index;
                TabToolBar.EventArgsClose -= close;
            };
        }
        /// <summary>
        /// Adds a header to the strip and, once the slide of the highest index has ended, a page
        /// for every header that has none yet.
        /// </summary>
        public void AddTabItems(string tabContent, string url)
        {
            itemsId++;
            // 10 and 6 are the outward and return slide distances handed to the header.
            TabToolBar tab = new TabToolBar(tabContent, 10, 6, itemsId);
            tab.Tag = url;
            listTab.Add(tab);
            tabToolBar.Controls.Add(tab);
            tdWait = new System.Threading.Thread(delegate ()
            {
                // _itemsId is shared and a later header may overwrite an earlier "<id>x", so the
                // highest index is read anew on each pass.
                while (_itemsId != itemsId + "x" && !this.IsDisposed)
                    System.Threading.Thread.Sleep(10);
                try
                {
                    // Invoke runs page creation on the UI thread that owns the controls, and
                    // blocks this thread until it finishes.
                    this.Invoke(new AddWebItemsHandler(delegate ()
                    {
                        for (int i = 0; i < listTab.Count; i++)
                        {
                            // Closed headers get no page, and a page built by an earlier pass is
                            // left in place rather than duplicated.
                            if (listTab[i].IsDisposed || webDisplay.Controls.ContainsKey(i.ToString()))
                                continue;
                            WebBrowser web = new WebBrowser();
                            web.Name = i.ToString();
                            web.Dock = DockStyle.Fill;
                            webDisplay.Controls.Add(web);
                            web.Navigate((string)listTab[i].Tag);
                        }
                    }));
                }
                catch (System.InvalidOperationException)
                {
                    // The host was disposed while the page was pending.
                }
            });
            // A background thread does not keep the process alive if the host closes while it is
            // still waiting.
            tdWait.IsBackground = true;
            tdWait.Start();
        }
    }
}

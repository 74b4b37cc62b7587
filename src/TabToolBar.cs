/*
 * Provides one tab header, a bordered control holding a caption label and a small close panel. It
 * is placed by its index along the strip, then a timer slides it right and back a few pixels. When
 * the slide ends, it writes "<index>x" into TabWebBrowserControlT._itemsId, which the host's
 * waiting thread watches before it builds pages. Clicks on the header and on its close panel are
 * reported through two static events that carry the index as a string, so every subscriber hears
 * every header.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace AldeNo
{
    public class TabToolBar : UserControl
    {
        #region 变量参数容器
        private System.ComponentModel.IContainer components;
        #region 面板
        private System.Windows.Forms.Panel panelClose;
        #endregion
        #region 标签
        private System.Windows.Forms.Label tabContent;
        #endregion
        #region 计时器
        private System.Windows.Forms.Timer timerSlide;
        #endregion
        #region 缩件计算
        /// <summary>
        /// Current horizontal offset from pt; it grows by 3 per tick on the way out and shrinks by
        /// 2 per tick on the way back.
        /// </summary>
        private int slideX;
        #endregion
        #region 动作状态
        /// <summary>
        /// False while sliding out, and true once slideX has reached the outward distance.
        /// </summary>
        private bool isMoveStyle;
        #endregion
        #region 缩件计算返回
        /// <summary>
        /// Distance covered on the way back, compared with the return distance to end the slide.
        /// </summary>
        private int slideBackX = 0;
        #endregion
        #region 初始化参数
        /// <summary>
        /// Resting location captured after placement; every slide position is an offset from it.
        /// </summary>
        private System.Drawing.Point pt;
        public delegate void AddTabItemsIndexHandler(string index);
        static AddTabItemsIndexHandler eventArgsIndex;
        /// <summary>
        /// Being static, one invocation list is shared by all headers and every host. Each accessor
        /// reads the list, builds the combined delegate and stores it only if the field still holds
        /// what was read, retrying otherwise, so concurrent subscribers do not lose each other.
        /// </summary>
        public static event AddTabItemsIndexHandler EventArgsIndex
        {
            add
            {
                AddTabItemsIndexHandler handler, curHandler;
                do
                {
                    handler = eventArgsIndex;
                    AddTabItemsIndexHandler newHandler = (AddTabItemsIndexHandler)Delegate.Combine(handler, value);
                    curHandler = Interlocked.CompareExchange(ref eventArgsIndex, newHandler, handler);
                } while (curHandler != handler);
            }
            remove
            {
                AddTabItemsIndexHandler handler, curHandler;

                do
                {
                    handler = eventArgsIndex;
                    AddTabItemsIndexHandler newHandler = (AddTabItemsIndexHandler)Delegate.Remove(handler, value);
                    curHandler = Interlocked.CompareExchange(ref eventArgsIndex, newHandler, handler);
                } while (curHandler != handler);
            }
        }
        static AddTabItemsIndexHandler eventArgsClose;
        /// <summary>
        /// Uses the same lock-free pattern as EventArgsIndex, and is raised when a header's close
        /// panel is clicked.
        /// </summary>
        public static event AddTabItemsIndexHandler EventArgsClose
        {
            add
            {
                AddTabItemsIndexHandler handler, curHandler;
                do
                {
                    handler = eventArgsClose;
                    AddTabItemsIndexHandler newHandler = (AddTabItemsIndexHandler)Delegate.Combine(handler, value);
                    curHandler = Interlocked.CompareExchange(ref eventArgsClose, newHandler, handler);
                } while (curHandler != handler);
            }
            remove
            {
                AddTabItemsIndexHandler handler, curHandler;

                do
                {
                    handler = eventArgsClose;
                    AddTabItemsIndexHandler newHandler = (AddTabItemsIndexHandler)Delegate.Remove(handler, value);
                    curHandler = Interlocked.CompareExchange(ref eventArgsClose, newHandler, handler);
                } while (curHandler != handler);
            }
        }
        #endregion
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
            this.panelClose = new System.Windows.Forms.Panel();
            this.tabContent = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // panelClose
            // 
            this.panelClose.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelClose.Location = new System.Drawing.Point(80, 7);
            this.panelClose.Name = "panelClose";
            this.panelClose.Size = new System.Drawing.Size(14, 15);
            this.panelClose.TabIndex = 0;
            // 
            // tabContent
            // 
            this.tabContent.AutoSize = true;
            this.tabContent.Location = new System.Drawing.Point(8, 9);
            this.tabContent.Name = "tabContent";
            this.tabContent.Size = new System.Drawing.Size(41, 12);
            this.tabContent.TabIndex = 1;
            this.tabContent.Text = "label1";
            // 
            // TabToolBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.tabContent);
            this.Controls.Add(this.panelClose);
            this.Name = "TabToolBar";
            this.Size = new System.Drawing.Size(103, 31);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        public TabToolBar(string tabContent, int pointXMoveCW, int pointXMoveAK, int itemsId)
        {
            timerSlide = new System.Windows.Forms.Timer();

            InitializeComponent();
            // Point(int) takes x from the low 16 bits and y from the high 16, so the header lands
            // at x = itemsId * Width, y 0; with the designer width of 103, header 2 starts at x
            // 206.
            this.Location = new Point(itemsId * this.Width);
            pt = this.Location;
            timerSlide.Interval = 1;
            timerSlide.Tick += delegate (object sender, EventArgs e)
             {
                 // Moves out 3 px per tick until slideX reaches pointXMoveCW, then back 2 px per
                 // tick until slideBackX reaches pointXMoveAK. With 10 and 6 it goes to offset 12, back
                 // to 8, and the last tick only stops the timer.
                 if (isMoveStyle == false)
                 {
                     slideX = slideX + 3;
                     if (slideX >= pointXMoveCW)
                     {
                         isMoveStyle = true;
                     }
                     this.Location = new Point(slideX + pt.X, pt.Y);
                 }
                 else
                 {
                     slideX = slideX - 2;
                     slideBackX = slideBackX + 2;
                     if (slideBackX >= pointXMoveAK)
                     {
                         timerSlide.Enabled = false;
                         // This is the signal the host's waiting thread polls for; the header's
                         // own index plus x marks its slide as finished.
                         TabWebBrowserControlT._itemsId = itemsId + "x";
                     }
                     else
                     {
                         this.Location = new Point(slideX + pt.X, pt.Y);
                     }
                 }
             };

            timerSlide.Enabled = true;
            this.Click += delegate (object sender, EventArgs e)
            {
                // The delegate is copied to a local before the null check, so a concurrent remove
                // cannot empty it between the test and the call.
                AddTabItemsIndexHandler indexHandler = eventArgsIndex;
                if (indexHandler != null)
                    indexHandler(itemsId.ToString());
            };
            panelClose.Click += delegate (object sender, EventArgs e)
             {
                 // The header is already disposed when subscribers run, which lets the host's page
                 // builder skip it.
                 this.Dispose();
                 AddTabItemsIndexHandler closeHandler = eventArgsClose;
                 if (closeHandler != null)
                     closeHandler(itemsId.ToString());
             };
            this.tabContent.Text = tabContent;
        }
    }
}

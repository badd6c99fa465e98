using System;

using System.Windows;
using System.Windows.Interop;

using System.Windows.Forms;


namespace RECentral
{
    /// <summary>
    /// A borderless child form that hosts two black panels, sink and src. Both dock to fill the
    /// whole client area, so whichever panel is visible covers the form, and the other sits hidden
    /// underneath.
    /// </summary>
    public class WinForm : Form
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Reading Panel.Handle creates the native window if it does not exist yet, so this getter
        /// always returns a usable handle.
        /// </summary>
        public IntPtr SinkHandle
        {
            get
            {
                return sinkPanel.Handle;
            }
        }

        public IntPtr SrcHandle
        {
            get
            {
                return srcPanel.Handle;
            }
        }
		
		string m_strDisplayName = string.Empty;
		
        public WinForm(string _strDisplayName)
        {
            InitializeComponent();
            // With TopLevel false, the form can be added as a child control inside another window
            // instead of opening as a separate window.
            TopLevel = false;
			m_strDisplayName = _strDisplayName;
        }

		public bool CursorShown
        {
            get { return m_bCursorShown; }
            set
            {
                // Cursor.Show and Cursor.Hide keep a system counter. This early return keeps the
                // calls balanced, so one Show undoes exactly one earlier Hide.
                if (value == m_bCursorShown)
                {
                    //It's already the same value. No need to proceed.
                    return;
                }

                //Use this kind of SW level hide cursor option instead of set CefSharp.BrowserSettings.Cursor = CefSharp.CefCursorType.None
                //because CefSharp.CefCursorType.None causes problems of flashing transparent borders on Windows 10 WebViews. Don't know why.
                if (value == true)
                {
                    //Just fulfil parameter's requirement when it's true
                    Cursor.Show();
                }
                else
                {
                    //Just fulfil parameter's requirement when it's false
                    Cursor.Hide();
                }

                m_bCursorShown = value;
            }
        }
        private bool m_bCursorShown = true;
		
		/// <summary>
		/// The order of these four lines matters: the last two set the final state. The result is
		/// src visible and sink hidden, the same as SwitchHandle(false).
		/// </summary>
		public void SinkWindowUpdate()
        {
            //enable the screen updating functionality. Without this, the screen won't update when you switch windows as well as the VU meter. 
            sinkPanel.Visible = true;
            srcPanel.Visible = false;

            srcPanel.Visible = true;
            sinkPanel.Visible = false;
        }

        /// <summary>
        /// Exactly one panel is visible after this call, whichever value is passed.
        /// </summary>
        public void SwitchHandle(bool bShowSink)
        {
            if (bShowSink == true)
            {
                sinkPanel.Visible = true;
                srcPanel.Visible = false;
            }
            else
            {
                srcPanel.Visible = true;
                sinkPanel.Visible = false;
            }
        }
		
		/// <summary>
        /// Add mouse double click event for the form, sinkPanel and srcPanel.
        /// </summary>
        public void AddMouseDoubleClickEvent(MouseEventHandler e)
        {
            // The handler goes on both panels and on the form, because a click lands on whichever
            // control is under the cursor. To remove it, pass the same delegate instance to the
            // matching Remove method.
            srcPanel.MouseDoubleClick += e;
            sinkPanel.MouseDoubleClick += e;
            this.MouseDoubleClick += e;
        }

        /// <summary>
        /// Remove mouse double click event from the form, sinkPanel and srcPanel.
        /// </summary>
        public void RemoveMouseDoubleClickEvent(MouseEventHandler e)
        {
            srcPanel.MouseDoubleClick -= e;
            sinkPanel.MouseDoubleClick -= e;
            this.MouseDoubleClick -= e;
        }

        /// <summary>
        /// Add mouse down event for the form, sinkPanel and srcPanel.
        /// </summary>
        public void AddMouseDownEvent(MouseEventHandler e)
        {
            srcPanel.MouseDown += e;
            sinkPanel.MouseDown += e;
            this.MouseDown += e;
        }

        /// <summary>
        /// Remove mouse down event from the form, sinkPanel and srcPanel.
        /// </summary>
        public void RemoveMouseDownEvent(MouseEventHandler e)
        {
            srcPanel.MouseDown -= e;
            sinkPanel.MouseDown -= e;
            this.MouseDown -= e;
        }

        /// <summary>
        /// Add mouse move event for the form, sinkPanel and srcPanel.
        /// </summary>
        public void AddMouseMoveEvent(MouseEventHandler e)
        {
            srcPanel.MouseMove += e;
            sinkPanel.MouseMove += e;
            this.MouseMove += e;
        }

        /// <summary>
        /// Remove mouse move event from the form, sinkPanel and srcPanel.
        /// </summary>
        public void RemoveMouseMoveEvent(MouseEventHandler e)
        {
            srcPanel.MouseMove -= e;
            sinkPanel.MouseMove -= e;
            this.MouseMove -= e;
        }
				
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch ((WM)m.Msg)
            {
                case WM.WM_PAINT:
                    // This uses break rather than return, so the default WM_PAINT handling still
                    // runs after the video repaint.
                    CRecMain.Singleton.RepaintEVRVideo(m_strDisplayName);
                    break;
                //when resizing the 'WinForm', artifacts appear because the panel (which is being filled) can not repaint while resizing.
                //Erasing the background may cause flashing.
                //'return' skips WM_ERASEBKGND to skip the painting. 
                //If some bugs appear in the player, this 'WM_ERASEBKGND' handling can be a suspect.
                case WM.WM_ERASEBKGND:
                    return;
                case WM.WM_LBUTTONDBLCLK:
                    {
                        // Cursor.Position gives screen coordinates, not client coordinates, so the
                        // X and Y in these arguments are screen-based. Returning without
                        // base.WndProc keeps the default double-click processing from also
                        // running.
                        MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 2, System.Windows.Forms.Cursor.Position.X,
                                                                               System.Windows.Forms.Cursor.Position.Y, 0);
                        this.OnMouseDoubleClick(e);
                    }
                    return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sinkPanel = new System.Windows.Forms.Panel();
            this.srcPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // sinkPanel
            // 
            this.sinkPanel.BackColor = System.Drawing.Color.Black;
            this.sinkPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sinkPanel.Location = new System.Drawing.Point(0, 0);
            this.sinkPanel.Margin = new System.Windows.Forms.Padding(0);
            this.sinkPanel.Name = "sinkPanel";
            this.sinkPanel.Size = new System.Drawing.Size(282, 255);
            this.sinkPanel.TabIndex = 0;
            // 
            // srcPanel
            // 
            this.srcPanel.BackColor = System.Drawing.Color.Black;
            this.srcPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.srcPanel.Location = new System.Drawing.Point(0, 0);
            this.srcPanel.Margin = new System.Windows.Forms.Padding(0);
            this.srcPanel.Name = "srcPanel";
            this.srcPanel.Size = new System.Drawing.Size(282, 255);
            this.srcPanel.TabIndex = 0;
            this.srcPanel.Visible = false;
            // 
            // WinForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(282, 255);
            this.Controls.Add(this.sinkPanel);
            this.Controls.Add(this.srcPanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WinForm";
            this.Text = "WinForm";
            this.ResumeLayout(false);

        }
        #endregion

        private Panel sinkPanel;
        private Panel srcPanel;
    }



}

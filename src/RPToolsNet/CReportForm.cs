/*
 * Hosts a Crystal Reports viewer in a Windows form: InitializeComponent docks the public viewer to
 * fill an 800x650 client area, and the Load handler refreshes it, so callers set ReportSource
 * before showing the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RPToolsNet
{
	public class CReportForm : System.Windows.Forms.Form
	{
		public CrystalDecisions.Windows.Forms.CrystalReportViewer m_CReportViewer;
		private System.ComponentModel.Container components;
		public CReportForm()
		{
			bool initialized = false;
			try 
			{
				InitializeComponent();
				initialized = true;
			}
			finally
			{
				// If InitializeComponent throws, the half-built form is disposed before the
				// exception leaves the constructor.
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try 
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}

		private void InitializeComponent()
		{
			m_CReportViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
			this.SuspendLayout();
			// 
			// m_CReportViewer
			// 
			this.m_CReportViewer.ActiveViewIndex = 0;
			this.m_CReportViewer.AutoSize = true;
			this.m_CReportViewer.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_CReportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_CReportViewer.Cursor = System.Windows.Forms.Cursors.Default;
			this.m_CReportViewer.Location = new System.Drawing.Point(0, 0);
			this.m_CReportViewer.Name = "m_CReportViewer";
			this.m_CReportViewer.ReuseParameterValuesOnRefresh = true;
			this.m_CReportViewer.Size = new System.Drawing.Size(800, 650);
			this.m_CReportViewer.MinimumSize = new System.Drawing.Size(800, 650);
			this.m_CReportViewer.TabIndex = 0;
			this.m_CReportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;
			// 
			// CReportForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(800, 650);
			this.Controls.Add(this.m_CReportViewer);
			this.Name = "CReportForm";
			this.Text = "Crystal Report";
			this.Load += new System.EventHandler(this.evLoadForm);
			this.ResumeLayout(false);

		}
		private void evLoadForm(object sender, EventArgs e)
		{
			m_CReportViewer.RefreshReport();
		}
	}
}

// Stand-in for the Crystal Reports runtime (CrystalDecisions.Windows.Forms): the viewer shows the
// report's title and its parameter values as text instead of rendering the report.
using System;
using System.Linq;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Windows.Forms
{
	public enum ToolPanelViewType
	{
		None
	}

	public class CrystalReportViewer : UserControl
	{
		public int ActiveViewIndex;
		public bool ReuseParameterValuesOnRefresh;
		public ToolPanelViewType ToolPanelView;
		public object ReportSource;
		public ParameterFields ParameterFieldInfo;
		private Label m_oText = new Label();

		public CrystalReportViewer()
		{
			m_oText.Dock = DockStyle.Fill;
			Controls.Add(m_oText);
		}

		public void RefreshReport()
		{
			string strText = ((ReportDocument)ReportSource).SummaryInfo.ReportTitle;
			foreach (ParameterFieldDefinition oField in ParameterFieldInfo)
			{
				strText += Environment.NewLine + oField.Name + " = " + String.Join(", ", oField.CurrentValues.Select(o => o.Value));
			}
			m_oText.Text = strText;
		}
	}
}

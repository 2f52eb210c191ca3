using System;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The data window service: a tool window hosting a DataViewControl.
	/// </summary>
	internal class DataViewService : IDataViewService
	{
		public const string DataWindowId = "DataWindow";

		private IToolWindow window;

		public DataViewService()
		{
			window = ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(CreateDataView),
				SR.DataViewCaption, ServiceManager.ImageRepository.GetImage(1302), DataWindowId);
		}

		private static Control CreateDataView()
		{
			return new DataWindowControl();
		}

		/// <summary>
		/// The tool window control of the data window, holding its data view.
		/// </summary>
		private class DataWindowControl : JallaRel.DbTools.Controls.ToolWindowControl
		{
			private DataViewControl dataView = new DataViewControl();

			public DataWindowControl()
			{
				dataView.Dock = DockStyle.Fill;
				Controls.Add(dataView);
			}

			public DataViewControl DataView
			{
				get { return dataView; }
			}
		}

		public IToolWindow Window
		{
			get { return window; }
		}

		/// <summary>
		/// The data view of the window (created with the window's control).
		/// </summary>
		public DataViewControl DataView
		{
			get
			{
				DataWindowControl control = window == null ? null : window.HostedControl as DataWindowControl;
				return control == null ? null : control.DataView;
			}
		}

		public void ShowData(DataSet dataSet, IDataConnectionSupport connectionSupport, bool activate)
		{
			if (activate)
				window.Activate();
			DataViewControl view = DataView;
			if (view != null)
				view.ShowData(dataSet, connectionSupport);
		}

		public void Clear()
		{
			if (window != null && window.IsControlCreated && DataView != null)
				DataView.Clear();
		}
	}
}

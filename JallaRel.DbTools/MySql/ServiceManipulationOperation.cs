/*
 * Runs a service action asynchronously. DoWork passes the stored service and target status to the
 * Manipulate delegate, so all three must be set before the base class runs it.
 */
namespace JallaRel.DbTools.MySql
{
	using System.ServiceProcess;
	using JallaRel.DbTools.Utils;

	internal class ServiceManipulationOperation: AsyncUIOperation
	{
		private ManipulateDelegate method;
		private	MySqlServiceInfo service;
		private ServiceControllerStatus status;

		public ServiceManipulationOperation()
		{
		}
		
		public ManipulateDelegate Manipulate
		{
			set
			{
				method = value;
			}
		}

		public MySqlServiceInfo Service
		{
			get
			{
				return service;
			}
			set
			{
				service = value;
			}
		}

		public ServiceControllerStatus Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}

		protected override void DoWork()
		{
			this.method(this.service, this.status);
		}
	}
}

namespace JallaRel.DbTools.MySql
{
	public partial class MySqlConnectForm : System.Windows.Forms.Form, JallaRel.DbTools.Utils.IDataConnectionPromptDialog
	{
		private System.Windows.Forms.Button btConnect;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.Label lbPassword;
		private System.Windows.Forms.TextBox edPassword;
		private System.Windows.Forms.TextBox edHost;
		private System.Windows.Forms.Label lbHost;
		private System.Windows.Forms.Label lbPort;
		private System.Windows.Forms.TextBox edUser;
		private System.Windows.Forms.Label lbUser;
		private DevExpress.XtraEditors.SpinEdit edPort;
		private System.Windows.Forms.TextBox edDatabase;
		private System.Windows.Forms.Label lbDatabase;
	}
}

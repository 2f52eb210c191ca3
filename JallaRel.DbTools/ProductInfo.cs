namespace JallaRel.DbTools
{
	/// <summary>
	/// Product name, addresses and licence state shown in the About dialog and used for the
	/// feedback and order links.
	/// </summary>
	public class ProductInfo
	{
		public string ProductName;
		public string WebAddressName;
		public string WebAddress;
		public string EmailName;
		public string Email;
		public string Forum;
		public string OrderName;
		public string Order;
		public string Feedback;
		public bool Beta;
		public bool Trial;

		public ProductInfo()
		{
		}
	}
}

namespace GalroMex.AT.ConnectOne.Data
{
	/// <summary>
	/// Host server end point representation (this is basically the host destination propery fields).
	/// </summary>
	public class iChipHostServerEndPoint
	{
		private string m_address = null;
		private int m_port = 0;

		public string Address
		{
			get
			{
				return this.m_address;
			}

			set
			{
				this.m_address = value;
			}
		}

		public int Port
		{
			get
			{
				return this.m_port;
			}

			set
			{
				this.m_port = value;
			}
		}

		/// <summary>
		/// Leaves the address null and the port 0 until both are set.
		/// </summary>
		public iChipHostServerEndPoint() : this( null, 0 )
		{
		}

		public iChipHostServerEndPoint( string address, int port )
		{
			m_address = address;
			m_port = port;
		}
	}
}

/*
 * Describes a user for log entries by id, login name and IP address; ToString condenses them into
 * the "User" text that AfwLogger attaches to each event.
 */
namespace LanriRen.AFW.Core.Logging
{
    using global::System;
    using global::System.Net;
    using global::System.Text;

    /// <summary>
    /// Holds particular user information. This data is indepent of the authentication mechanism used.
    /// Each log method of the AfwLogger class can take an instance of this class in order to correlate
    /// user data with log information.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Address that counts as unset; ToString omits the bracketed part when the IP prints as
        /// this value.
        /// </summary>
        private readonly string _NULL_IPADDRESS = "0.0.0.0";

        private Guid _id = Guid.Empty;

        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _loginName = @"NO LOGIN";

        public string LoginName
        {
            get { return _loginName; }
            set { _loginName = value; }
        }

        /// <summary>
        /// The default equals the unset sentinel, so a UserInfo built without an address prints
        /// none.
        /// </summary>
        private IPAddress _ipAddress = System.Net.IPAddress.Parse(@"0.0.0.0");

        public IPAddress IpAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        public UserInfo() { }

        public UserInfo(Guid id) 
        {
            this._id = id;
        }

        public UserInfo(string login) 
        {
            this._loginName = login;
        }

        public UserInfo(IPAddress ipAddress) 
        {
            this._ipAddress = ipAddress;
        }

        public UserInfo(string login, IPAddress ipAddress) 
        {
            this._loginName = login;
            this._ipAddress = ipAddress;
        }

        public UserInfo(Guid id, string login, IPAddress ipAddress) 
        {
            this._id = id;
            this._loginName = login;
            this._ipAddress = ipAddress;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (this.Id != Guid.Empty)
            {
                sb.Append(this.Id.ToString("B"));
                sb.Append(" ");
            }

            sb.Append(this.LoginName ?? @"NO LOGIN");

            if (this.IpAddress != null && this.IpAddress != IPAddress.None && this.IpAddress.ToString() != _NULL_IPADDRESS)
            {
                sb.Append(" [");
                sb.Append((this.IpAddress ?? IPAddress.Parse(_NULL_IPADDRESS)).ToString());
                sb.Append("]");
            }

            return sb.ToString();
        }
    }
}
